/*
 * Tutorial hand step with a delay. Enable resets and starts a timer on unscaled time, and Update
 * calls Activate once the timer reaches waitTime. Activate shows root and stops counting, so it
 * fires once per Enable.
 */
using System;
using UnityEngine;

[Serializable]
public class THSimpleTuto : TutorialHandMoment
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
                Activate();
            }
        }
    }

    public virtual void Enable()
    {
        timer = 0f;
        counting = true;
    }

    /// <summary>
    /// Disable leaves the timer value as it is; only Enable resets it.
    /// </summary>
    public virtual void Disable()
    {
        root.SetActive(false);
        counting = false;
    }

    public virtual void Activate()
    {
        counting = false;
        root.SetActive(true);
    }
}
