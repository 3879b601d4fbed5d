/*
 * Singleton that owns the eleven tutorial hand steps, ticks them every frame and exposes Enable
 * and Disable methods that gameplay uses to switch each one. It also hides all hands together by
 * fading its CanvasGroup while the game is paused or the store is open. It persists a small
 * Memento recording which one-time hands were shown.
 */
using System.Collections;
using UnityEngine;

using TaldeDex;

[RequireComponent(typeof(CanvasGroup))]
public class TutorialHandManager : Singleton<TutorialHandManager>
{
    private TutorialHandMoment[] tutoHands;

    private CanvasGroup canvasGroup;
    private const int SAVE_VERSION = 0;
    private const string SAVE_KEY = "TUTODATA";

    [HideInInspector] public Memento memento;
    [System.Serializable]
    public class Memento
    {
        public bool shownStatsHand;
    }

    [SerializeField] THSimpleTuto shootToVase = new THSimpleTuto();
    [SerializeField] THSimpleTuto tapToOpenIntroJar = new THSimpleTuto();
    [SerializeField] THSimpleTuto dragToTower = new THSimpleTuto();
    [SerializeField] THTapToBuild tapToBuild = new THTapToBuild();
    [SerializeField] THSimpleTuto tapToGetReward = new THSimpleTuto();
    [SerializeField] THSimpleTuto tapRewardJar = new THSimpleTuto();
    [SerializeField] THSimpleTuto tapTapCristal = new THSimpleTuto();
    [SerializeField] THSimpleTuto dragNewAvatar = new THSimpleTuto();
    [SerializeField] THTapAvatarStats tapAvatarStats = new THTapAvatarStats();
    [SerializeField] THDragToFuse dragToFuse = new THDragToFuse();
    [SerializeField] THSimpleTuto tapFussionBtn = new THSimpleTuto();

    /// <summary>
    /// Uses the stored memento only when its saved version equals SAVE_VERSION; otherwise a fresh
    /// one is created and registered under SAVE_KEY with that version, so raising SAVE_VERSION
    /// makes older saves be ignored.
    /// </summary>
    private void LoadMementoFromStorage()
    {
        var storage = Services.GetInstance().GetPersistentStorage();
        if (storage.HasKey(SAVE_KEY) && storage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION)
        {
            memento = storage.Load<Memento>(SAVE_KEY, false);
        }
        else
        {
            memento = new Memento();
            storage.Register(SAVE_KEY, memento, SAVE_VERSION, false);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        canvasGroup = GetComponent<CanvasGroup>();

        // The array order is the order in which the steps are ticked, initialised and destroyed;
        // its size must match the number of assignments below.
        tutoHands = new TutorialHandMoment[11];
        tutoHands[0] = shootToVase;
        tutoHands[1] = tapToOpenIntroJar;
        tutoHands[2] = dragToTower;
        tutoHands[3] = tapToBuild;
        tutoHands[4] = tapToGetReward;
        tutoHands[5] = tapRewardJar;
        tutoHands[6] = tapTapCristal;
        tutoHands[7] = dragNewAvatar;
        tutoHands[8] = tapAvatarStats;
        tutoHands[9] = dragToFuse;
        tutoHands[10] = tapFussionBtn;
    }

    private void Start()
    {
        StartCoroutine(DelayedStart());
    }

    /// <summary>
    /// Waits for service initialisation before touching persistent storage. The memento is loaded
    /// before the steps' Init, so steps that read it, like THTapAvatarStats, find it in place.
    /// Update already ticks the steps before this finishes.
    /// </summary>
    private IEnumerator DelayedStart()
    {
        if (!Services.GetInstance().InitReady())
        {
            yield return Services.WaitForInit();
        }

        LoadMementoFromStorage();

        GameEventDispatcher.OnGamePaused += HideTutorialHand;
        GameEventDispatcher.OnGameUnpaused += ShowTutorialHand;
        GameEventDispatcher.OnOpenStoreScreen += OnOpenStoreScreen;
        GameEventDispatcher.OnCloseStoreScreen += ShowTutorialHand;

        for (int i = 0; i < tutoHands.Length; i++)
        {
            tutoHands[i].Init(this);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameEventDispatcher.OnGamePaused -= HideTutorialHand;
        GameEventDispatcher.OnGameUnpaused -= ShowTutorialHand;
        GameEventDispatcher.OnOpenStoreScreen -= OnOpenStoreScreen;
        GameEventDispatcher.OnCloseStoreScreen -= ShowTutorialHand;

        for (int i = 0; i < tutoHands.Length; i++)
        {
            tutoHands[i].OnDestroy();
        }
    }

    private void Update()
    {
        for (int i = 0; i < tutoHands.Length; i++)
        {
            tutoHands[i].Update();
        }
    }

    /// <summary>
    /// The fromButton flag is ignored; every store opening counts as one hide, matched by the Show
    /// that OnCloseStoreScreen triggers.
    /// </summary>
    private void OnOpenStoreScreen(bool fromButton)
    {
        HideTutorialHand();
    }

    /// <summary>
    /// Counts outstanding hide requests so that overlapping causes nest: a pause gives 1, the store
    /// opening gives 2, unpausing gives 1 and keeps the hands hidden, and the store closing gives 0
    /// and shows them again.
    /// </summary>
    int hideCounter;
    public void HideTutorialHand()
    {
        hideCounter++;
        canvasGroup.alpha = hideCounter > 0 ? 0f : 1f;
    }

    /// <summary>
    /// A Show without a matching Hide leaves the counter at zero rather than going negative, so it
    /// can't cancel a later Hide.
    /// </summary>
    public void ShowTutorialHand()
    {
        hideCounter--;
        if (hideCounter <= 0) hideCounter = 0;
        canvasGroup.alpha = hideCounter > 0 ? 0f : 1f;
    }

    public void EnableShootToVase()
    {
        shootToVase.Enable();
    }

    public void DisableShootToVase()
    {
        shootToVase.Disable();
    }

    public void EnableOpenVase()
    {
        tapToOpenIntroJar.Enable();
    }

    public void DisableOpenVase()
    {
        tapToOpenIntroJar.Disable();
    }

    public void EnableDragToTower()
    {
        dragToTower.Enable();
    }

    public void DisableDragToTower()
    {
        dragToTower.Disable();
    }

    public void EnableTapHeightRewardJar()
    {
        tapRewardJar.Enable();
    }

    /// <summary>
    /// Hides the stats hand and records it as shown, which makes later THTapAvatarStats.Enable
    /// calls do nothing.
    /// </summary>
    public void EnterAvatarStatsScreen()
    {
        tapAvatarStats.Disable();
        memento.shownStatsHand = true;
    }

    public void EnableTapAvatarStats()
    {
        tapAvatarStats.Enable();
    }

    public void DisableTapAvatarStats()
    {
        tapAvatarStats.Disable();
    }

    public void DisableTapHeightRewardJar()
    {
        tapRewardJar.Disable();
    }

    public void EnableTapToGetReward()
    {
        tapToGetReward.Enable();
    }

    public void DisableTapToGetReward()
    {
        tapToGetReward.Disable();
    }

    public void EnableTapCristal()
    {
        tapTapCristal.Enable();
    }

    public void DisableTapCristal()
    {
        tapTapCristal.Disable();
    }

    public void EnableDragNewAvatar()
    {
        dragNewAvatar.Enable();
    }

    public void DisableDragNewAvatar()
    {
        dragNewAvatar.Disable();
    }

    public void EnableDragToFuse()
    {
        dragToFuse.Enable();
    }

    public void DisableDragToFuse()
    {
        dragToFuse.Disable();
    }

    public void EnableTapToFussion()
    {
        tapFussionBtn.Enable();
    }

    public void DisableTapToFussion()
    {
        tapFussionBtn.Disable();
    }
}
