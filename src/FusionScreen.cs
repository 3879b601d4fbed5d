/*
 * Screen for the fusion scene: entering posts a Wwise sound, shows FusionPlatform and subscribes
 * to fusion success and failure; exiting undoes each step. Every frame it writes the success and
 * failure percentages and the localized rarity of the success avatar. A result shows its message
 * root for two seconds, replacing any message on screen, and going back triggers the camera exit
 * transition.
 */
using UnityEngine;
using TaldeDex;
using UnityEngine.UI;
using System.Collections;

public class FusionScreen : SimpleScreenCanvas {
    private const string FUSE_SCREEN_ENTER_WWISE_EVENT = "sfx_ui_fuse_screen_enter";
    private const string FUSE_SCREEN_EXIT_WWISE_EVENT = "sfx_ui_fuse_screen_exit";

    private const string PROBS_FORMAT = "{0:0.##}%";
    private const float MESSAGE_DURATION = 2;

    #region Editor fields
    [SerializeField]
    Text fusionProbLabel;

    [SerializeField]
    Text fusionFailProbLabel;

    [SerializeField]
    Text fusionRarityLabel;

    [SerializeField]
    Text successAvNameLabel;

    [SerializeField]
    GameObject successRoot;

    [SerializeField]
    GameObject failRoot;
    #endregion

    Coroutine messageCoroutine = null;
    
    protected override void OnEnter(Vector2 transitionDir) {
        AkSoundEngine.PostEvent(FUSE_SCREEN_ENTER_WWISE_EVENT, GameManager.Instance.gameObject);

        base.OnEnter(transitionDir);

        FusionPlatform.Instance.Show();

        GameEventDispatcher.OnFusionSuccess += OnFusionSuccess;
        GameEventDispatcher.OnFusionFail += OnFusionFail;
    }

    protected override void OnHide(bool toExit) {
        base.OnHide(toExit);
    }

    protected override void OnExit(Vector2 transitionDir) {
        AkSoundEngine.PostEvent(FUSE_SCREEN_EXIT_WWISE_EVENT, GameManager.Instance.gameObject);

        base.OnExit(transitionDir);

        FusionPlatform.Instance.Hide();

        GameEventDispatcher.OnFusionSuccess -= OnFusionSuccess;
        GameEventDispatcher.OnFusionFail -= OnFusionFail;
    }

    protected override void Update() {
        base.Update();

        // Example: a probability of 0.736 becomes 74, so the labels read "74%" and "26%"; values
        // above 1 clamp to 100%.
        float successProb = Mathf.Clamp01(FusionPlatform.Instance.GetSuccessProb());
        successProb *= 100;
        successProb = Mathf.RoundToInt(successProb);

        fusionProbLabel.text = string.Format(PROBS_FORMAT, successProb);
        fusionFailProbLabel.text = string.Format(PROBS_FORMAT, 100 - successProb);

        fusionRarityLabel.text = Services.GetInstance().GetI18NSupport().LocalizeString(FusionPlatform.Instance.GetSuccessAvatarRarity().ToString());
    }

    protected override void OnGoingBack() {
        base.OnGoingBack();

        GenieUIPanel.CurrentPanel.ShowWelcomeTip();
        FusionSceneTransition.Instance.Out();
    }

    /// <summary>
    /// Also unsubscribes here in case the object dies without OnExit; removing a handler that was
    /// not added does nothing.
    /// </summary>
    void OnDestroy() {
        GameEventDispatcher.OnFusionSuccess -= OnFusionSuccess;
        GameEventDispatcher.OnFusionFail -= OnFusionFail;
    }

    void OnFusionSuccess(Avatar newAv) {
        successAvNameLabel.text = newAv.GetAvatarName();

        // Stopping the earlier message keeps its delayed hide from cutting the new message short.
        if (messageCoroutine != null) { StopCoroutine(messageCoroutine); }
        messageCoroutine = StartCoroutine(ShowMessage(successRoot));
    }

    void OnFusionFail() {
        if (messageCoroutine != null) { StopCoroutine(messageCoroutine); }
        messageCoroutine = StartCoroutine(ShowMessage(failRoot));
    }

    IEnumerator ShowMessage(GameObject messageRoot) {
        // Both roots are hidden first so only one message shows at a time.
        failRoot.SetActive(false);
        successRoot.SetActive(false);
        messageRoot.SetActive(true);

        yield return StartCoroutine(Utils.WaitUnscaledTime(MESSAGE_DURATION));

        messageRoot.SetActive(false);

        messageCoroutine = null;
    }
}
