/*
 * Tutorial hand step that shows root once waitTime seconds of unscaled time have passed after
 * Enable, and hides it again on Disable or as soon as an avatar swap is reported.
 */
using System;
using UnityEngine;

[Serializable]
public class THDragToFuse : TutorialHandMoment
{
    [SerializeField] GameObject root;

    [SerializeField] private float waitTime;

    private float timer;
    private bool counting;

    public override void Init(TutorialHandManager tutorialHandManager)
    {
        base.Init(tutorialHandManager);
    }

    public override void Update()
    {
        base.Update();

        if (counting)
        {
            timer += Time.unscaledDeltaTime;
            if (timer >= waitTime)
            {
                counting = false;
                root.SetActive(true);
            }
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        GameEventDispatcher.OnAvatarSwapped -= OnAvatarSwapped;
    }

    public void Enable()
    {
        timer = 0f;
        counting = true;
        // The swap subscription lasts only from Enable until Disable or OnDestroy; counting
        // unscaled time keeps the countdown independent of Time.timeScale.
        GameEventDispatcher.OnAvatarSwapped += OnAvatarSwapped;
    }

    public void Disable()
    {
        timer = 0f;
        counting = false;
        root.SetActive(false);
        GameEventDispatcher.OnAvatarSwapped -= OnAvatarSwapped;
    }

    private void OnAvatarSwapped(Avatar avatarIn, Avatar avatarOut)
    {
        Disable();
    }
}
