/*
 * Keeps a back button non-interactive until the services finish initializing, then hooks the
 * sibling transition controller so that, while this UI is shown, the device back key runs this
 * button's handler. On exit the handler that was active before is put back, or the default is
 * restored if there was none. Back presses reach GeneralUI only while the screen is not locked.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;

[RequireComponent(typeof(UIObjectTransitionController))]
public class BackButton : MonoBehaviour {

    private Button button;
    /// <summary>
    /// Captured on each show; null means no handler was set, so hiding falls back to
    /// ResetBackKeyAction.
    /// </summary>
    private System.Action previousAction = null;

    void Awake() {
        button = GetComponentInChildren<Button>();
        button.interactable = false;
    }

    void Start() {
        StartCoroutine(DelayedStart());
    }

    IEnumerator DelayedStart() {
        if (!Services.GetInstance().InitReady()) {
            yield return Services.WaitForInit();
        }

        button.interactable = true;

        // Subscription happens only after init, so enter or exit events raised before then are not
        // seen.
        var controller = GetComponent<UIObjectTransitionController>();
        if (controller) {
            controller.OnEnter += OnShow;
            controller.OnExit += OnHide;
        }
    }

    void OnShow(Vector2 nil) {
        previousAction = Services.GetInstance().GetBackKeyAction();
        Services.GetInstance().SetBackKeyAction(OnBackKey);
    }

    void OnHide(Vector2 nil) {
        if (previousAction != null) {
            Services.GetInstance().SetBackKeyAction(previousAction);
        } else {
            Services.GetInstance().ResetBackKeyAction();
        }
    }

    void OnBackKey() {
        // Installs this handler again before acting, so it stays the active back-key action.
        Services.GetInstance().SetBackKeyAction(OnBackKey);
        OnBack();
    }

    public void OnBack() {
        if (!UIWidgetMaker.Instance.IsScreenLocked()) {
            GeneralUI.Instance.Back();
        }
    }
}
