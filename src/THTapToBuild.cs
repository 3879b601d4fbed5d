/*
 * Tutorial hand step that shows root whenever the game state changes to a BuildState and hides it
 * on any other change. It subscribes in Init and unsubscribes in OnDestroy, so it reacts only
 * after the manager has called Init.
 */
using System;
using UnityEngine;

[Serializable]
public class THTapToBuild : TutorialHandMoment
{
    [SerializeField] GameObject root;

    public override void Init(TutorialHandManager tutorialHandManager)
    {
        base.Init(tutorialHandManager);
        GameEventDispatcher.OnStateChanged += OnStateChanged;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        GameEventDispatcher.OnStateChanged -= OnStateChanged;
    }

    private void OnStateChanged(GameState previous, GameState current)
    {
        if (current is BuildState)
        {
            root.SetActive(true);
        }
        else
        {
            if (root.activeSelf) root.SetActive(false);
        }
    }
}
