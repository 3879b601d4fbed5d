/*
 * Button that opens the fusion scene once enough avatars are available; otherwise it plays a
 * locked sound and shows a localized genie message for two seconds. A persisted Memento records
 * whether the unlock was shown and whether the free fuse was used, loaded lazily and reloaded when
 * the storage instance changes. When the main screen finishes entering, the animator flags are
 * refreshed and, the first time fusion is available, an unlock flow locks the screen, plays the
 * unlock animation, arms a one-time gift of white stock and enables the tutorial hand. Clicks are
 * ignored while locked or while another screen is current or pending.
 */
using UnityEngine;
using TaldeDex;
using UnityEngine.UI;
using System.Collections;
using System.Runtime.Serialization;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class GoToFussionScreenButton : MonoBehaviour, IPointerDownHandler {
    /// <summary>
    /// Left at 0, the default sound index for a press.
    /// </summary>
    private int sfx_ButtonIndex;
    private int sfx_LockedIndex = 1;
    private int sfx_UnlockIndex = 2;

    private const string FUSION_LOCKED = "FUSION_LOCKED";

    /// <summary>
    /// These static defaults are overwritten by RemoteGameDesign in the static constructor.
    /// </summary>
    [GameDesignParam("FUSION")]
    static int fusionAvatarsRequired = 1;

    [GameDesignParam("FUSION")]
    static int fusionTutorialWhitesGift = 8;

    static int unlockIdleHash;
    static int unlockHash;
    static int unlockShownHash;
    static int availableHash;

    Button button;

    [SerializeField]
    bool pauseGame;

    [SerializeField]
    ScreenCanvas mainScreen;
    bool giveBunnies;

    /// <summary>
    /// Becomes false for good after the first open sets unlockedShown.
    /// </summary>
    public static bool requiredFusionTutorial { get { return fusionAvailable && !memento.unlockedShown; } }
    static bool fusionAvailable { get { return UnlockManager.Instance.GetAvailableAvatars().Count >= fusionAvatarsRequired; } }

    /// <summary>
    /// Stored inverted: freeFuse is true until freeFuseUsed is set.
    /// </summary>
    public static bool freeFuse { get { return !memento.freeFuseUsed; } set { memento.freeFuseUsed = !value; } }

    const int SAVE_VERSION = 1;
    const string SAVE_KEY = "TOFUSIONBTN";

    static Memento _memento = null;
    static IPersistentStorage loadedFrom;

    Animator btnAnimator;

    SoundEvent soundEvent;

    static GoToFussionScreenButton() {
        RemoteGameDesign.ProcessStaticParams(typeof(GoToFussionScreenButton));

        unlockIdleHash = Animator.StringToHash("UnlockedIdle");
        unlockHash = Animator.StringToHash("Unlock");
        unlockShownHash = Animator.StringToHash("UnlockShown");
        availableHash = Animator.StringToHash("Available");
    }

    [System.Serializable]
    public class Memento {
        public bool unlockedShown = false;

        /// <summary>
        /// Marked optional so serializers honouring OptionalField accept saved data lacking it,
        /// leaving false.
        /// </summary>
        [OptionalField]
        public bool freeFuseUsed = false;
    }

    void Awake() {
        btnAnimator = GetComponent<Animator>();
        button = GetComponent<Button>();
        soundEvent = GetComponent<SoundEvent>();
        button.onClick.AddListener(OnClick);

        GameEventDispatcher.OnEndEnterScreenCanvas += OnEndEnterScreenCanvas;
    }

    IEnumerator Start() {
        if (!TaldeDex.Services.GetInstance().InitReady()) {
            yield return TaldeDex.Services.WaitForInit();
        }

        // A returning player who already saw the unlock starts in the idle unlocked state.
        if (memento.unlockedShown && fusionAvailable) {
            btnAnimator.Play(unlockIdleHash, 0);
        }
    }

    void OnDestroy() {
        GameEventDispatcher.OnEndEnterScreenCanvas -= OnEndEnterScreenCanvas;
    }

    void OnEndEnterScreenCanvas(ScreenCanvas screen) {
        if (screen != null && screen.prefab == mainScreen) {
            CheckLock();
        }
    }

    void CheckLock() {
        btnAnimator.SetBool(availableHash, fusionAvailable);
        btnAnimator.SetBool(unlockShownHash, memento.unlockedShown);

        if (requiredFusionTutorial) {
            StartCoroutine(UnlockFlow());
        }
    }

    IEnumerator UnlockFlow() {

        soundEvent.Play(sfx_UnlockIndex);
        UIWidgetMaker.Instance.LockScreen(true);
        yield return new WaitForSeconds(1.0f);
        btnAnimator.SetTrigger(unlockHash);
        // Held only on this instance and not saved, so the gift is paid only if this button is
        // clicked later.
        giveBunnies = true;

        yield return new WaitForSeconds(2.0f);

        TutorialHandManager.Instance.EnableTapToFussion();

        UIWidgetMaker.Instance.LockScreen(false);
    }

    void OnClick() {
        if (UIWidgetMaker.Instance.IsScreenLocked() || ScreenCanvas.GetCurrentScreenCanvasPrefab() != mainScreen || ScreenCanvas.GetNextScreenCanvas() != null) {
            return;
        }

        GoToFusionScene();
    }

    public void OnPointerDown(PointerEventData eventData) {
        if (fusionAvailable) {
            soundEvent.Play(sfx_ButtonIndex);
        }
    }

    void GoToFusionScene() {
        // Run on UIWidgetMaker so the two-second lock ends even if this object is disabled,
        // blocking repeated taps meanwhile.
        UIWidgetMaker.Instance.StartCoroutine(DisableButton());

        if (fusionAvailable) {
            Services.GetInstance().GetAnalytics().SendEvent("Menu", "FuseOpen");
            FusionSceneTransition.Instance.In(pauseGame);
            TutorialHandManager.Instance.DisableTapToFussion();

            if (giveBunnies) {
                giveBunnies = false;
                GiftBunnies();
            }

            // After this, requiredFusionTutorial is false, so the unlock flow does not run again.
            if (requiredFusionTutorial) { memento.unlockedShown = true; }
        } else {
            GenieDialogMng genie = GenieDialogMng.Instance;

            soundEvent.Play(sfx_LockedIndex);
            genie.SiwtchTextOrShowDialog(GenieDialogMng.DialogTypes.Standard, Services.GetInstance().GetI18NSupport().LocalizeString(FUSION_LOCKED));

            StartCoroutine(Utils.DelayedExecute(genie.ResetToOriginalDialogText, 2));
        }
    }

    void GiftBunnies() {
        AvatarSettings settings = AvatarSettings.GetSettings("white");
        // Example: a white stock of 3 becomes 11 with the default gift of 8.
        settings.stock += fusionTutorialWhitesGift;
    }

    IEnumerator DisableButton() {
        UIWidgetMaker.Instance.LockScreen(true);
        yield return new WaitForSeconds(2.0f);
        UIWidgetMaker.Instance.LockScreen(false);
    }

    static Memento memento {
        get {
            // Loaded again when the services were built anew, as after an adopted cloud save.
            if (_memento == null || loadedFrom != Services.GetInstance().GetPersistentStorage()) {
                LoadMementoFromStorage();
            }
            return _memento;
        }
    }

    static void LoadMementoFromStorage() {
        var storage = Services.GetInstance().GetPersistentStorage();

        // A missing key or a version mismatch discards saved data and registers a fresh memento.
        if (storage.HasKey(SAVE_KEY) && storage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION) {
            _memento = storage.Load<Memento>(SAVE_KEY);
        } else {
            _memento = new Memento();
            storage.Register(SAVE_KEY, _memento, SAVE_VERSION);
        }
        loadedFrom = storage;
    }

    /// <summary>
    /// Replaces the memento in memory and registers it fresh in the current storage.
    /// </summary>
    public static void ResetMemento() {
        _memento = new Memento();
        IPersistentStorage storage = Services.GetInstance().GetPersistentStorage();
        storage.Register(SAVE_KEY, _memento, SAVE_VERSION);
        loadedFrom = storage;
    }
}
