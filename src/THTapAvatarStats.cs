/*
 * Avatar-stats hand step whose Enable does nothing once the manager's memento records
 * shownStatsHand.
 */
using System;
using UnityEngine;

[Serializable]
public class THTapAvatarStats : THSimpleTuto
{
    public THTapAvatarStats()
    {

    }

    public override void Enable()
    {
        if (!tutorialHandManager.memento.shownStatsHand)
        {
            base.Enable();
        }
    }

    public override void Activate()
    {
        base.Activate();
    }
}
