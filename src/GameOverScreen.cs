/*
 * Game-over screen that shows the tower height and the distance to the next unlock, rewriting each
 * label in LateUpdate only when its rounded value changes, and exposes itself through Current
 * while alive. RewardAppear hides the currency, store and next-unlock buttons, fires its event and
 * slides the height readout to the reward position with a curve-driven sideways offset. Counter
 * taps and the awesome button forward to replaceable delegates.
 */
using UnityEngine;
using System.Collections;
using TaldeDex;
using UnityEngine.UI;

public class GameOverScreen : SimpleScreenCanvas {

    public GameObject towerHeightObject;

    [SerializeField]
    Text jarLabel;

    [SerializeField]
    Text towerHeight;

    [SerializeField]
    RectTransform towerHeightRewardPosition;

    [SerializeField]
    float towerHeightTransitionDuration;

    [SerializeField]
    AnimationCurve transitionCurve;

    [SerializeField]
    float transitionXOffset;

    [SerializeField]
    Text nextUnlockText;

    [SerializeField]
    Image nextUnlockImage;

    [SerializeField]
    GameObject nextUnlock;

    [SerializeField]
    GameObject counterObject;

    [SerializeField]
    GameObject awesomeBtn;

    [SerializeField]
    UnityEngine.Events.UnityEvent onRewardAppear;

    [SerializeField]
    UnityEngine.Events.UnityEvent OnRewardApperFinish;

    [SerializeField]
    Sprite[] unlockGemSprites;

    [SerializeField]
    string[] jarNames;

    public static GameOverScreen Current { get; private set; }
    /// <summary>
    /// Default to empty actions so they can be invoked without a null check.
    /// </summary>
    public System.Action counterTap = () => { };
    public System.Action awesomePress = () => { };

    private const string JAR_NAME_FORMAT = "JAR_NAME_FORMAT";
        
    public Text counter;

    [HideInInspector]
    public float currentHeight;

    /// <summary>
    /// -1 never matches a real value, so the first LateUpdate always writes the labels.
    /// </summary>
    int lastHeight = -1;
    int lastUnlockDistance = -1;

    void Start() {
        currentHeight = GameManager.Instance.tower.PartialHeight;
        towerHeight.text = string.Format("{0}", currentHeight);
        // The rarity enum value indexes the sprite array, which needs one entry per rarity.
        nextUnlockImage.sprite = unlockGemSprites[(int)UnlockManager.Instance.GetUnlockGem().avatarRarity];
        UpdateNextUnlockHeight();
        Current = this;
    }

    void OnDestroy() {
        // Cleared only if still this instance, so a newer screen's Current is not wiped.
        if (Current == this) {
            Current = null;
        }
    }

    void UpdateNextUnlockHeight() {
        float unlockAlt = UnlockManager.Instance.NextUnlock();

        // Infinity means no further unlock, so the whole next-unlock widget is hidden.
        if (unlockAlt != Mathf.Infinity) {
            nextUnlock.SetActive(true);
            // Example: unlock at 57.8 with height 50 gives 7; once passed, it clamps to 0.
            int d = Mathf.FloorToInt(unlockAlt) - GameManager.Instance.tower.Height;
            if (d < 0) { d = 0; }

            if (d != lastUnlockDistance) {
                lastUnlockDistance = d;
                nextUnlockText.text = string.Format("{0}", d);
            }
        } else {
            nextUnlock.SetActive(false);
        }
    }

    void UpdateHeight() {
        // Example: currentHeight 12.6 shows as 13, and the text is not rewritten until the rounded
        // value changes.
        if (lastHeight != Mathf.RoundToInt(currentHeight)) {
            lastHeight = Mathf.RoundToInt(currentHeight);
            towerHeight.text = string.Format("{0}", Mathf.RoundToInt(currentHeight));
        }
    }

    void LateUpdate() {
        UpdateNextUnlockHeight();
        UpdateHeight();
    }

    public void RewardAppearFinish() {
        OnRewardApperFinish.Invoke();
    }

    public void RewardAppear() {
        requiredButtons.currency = false;

        requiredButtons.store = false;
        requiredButtons.nextUnlock = false;

        UpdateGeneralUI();
        onRewardAppear.Invoke();
        StartCoroutine(TowerHeightTransition());
    }

    public void OnCounterTap() {
        counterTap();
    }

    public void HideTowerHeight() {
        towerHeightObject.SetActive(false);
    }

    public void AwesomeBtnPress() {
        Services.GetInstance().GetAnalytics().SendEvent("Jar", "GameOver", "Awesome");
        awesomePress();
        awesomeBtn.SetActive(false);
    }

    public void SetLabelJarLevel(int jarLevel, Color color) {
        // jarLevel indexes jarNames; the localized name is then placed into the localized format.
        string jarName = Services.GetInstance().GetI18NSupport().LocalizeString(jarNames[jarLevel]);
        string jarNameFormat = Services.GetInstance().GetI18NSupport().LocalizeString(JAR_NAME_FORMAT);
        jarLabel.text = string.Format(jarNameFormat, jarName);
        jarLabel.color = color;
    }

    IEnumerator TowerHeightTransition() {
        float timer = 0.0f;
        Vector3 originalPos = towerHeightObject.GetComponent<RectTransform>().anchoredPosition3D;
        // Uses scaled time, so the slide stops while the game is paused; the last step can
        // overshoot 1, which Vector3.Lerp clamps.
        while (timer <= towerHeightTransitionDuration) {
            timer += Time.deltaTime;
            float completition = timer / towerHeightTransitionDuration;
            towerHeightObject.GetComponent<RectTransform>().anchoredPosition3D = Vector3.Lerp(originalPos, towerHeightRewardPosition.anchoredPosition3D, completition) + new Vector3(transitionCurve.Evaluate(completition) * transitionXOffset, 0, 0);
            yield return new WaitForEndOfFrame();
        }
    }
}
