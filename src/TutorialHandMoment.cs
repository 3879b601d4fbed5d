/*
 * Base for tutorial hand steps. These are plain serialized objects rather than components, so Init
 * hands them the manager, and they get Update and OnDestroy only when TutorialHandManager forwards
 * them.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class TutorialHandMoment
{
    protected TutorialHandManager tutorialHandManager;

    public virtual void Init(TutorialHandManager tutorialHandManager)
    {
        this.tutorialHandManager = tutorialHandManager;
    }

    public virtual void OnDestroy() { }

    public virtual void Update() { }
}
