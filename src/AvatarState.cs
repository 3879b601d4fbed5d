/*
 * Base for one avatar state: Initialize binds the Avatar and caches its Animator and Collider for
 * subclasses, whose Update, OnEnter and OnExit overrides use them; until Initialize runs, those
 * stay null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AvatarState
{
    protected Animator animator = null;
    protected Collider collider = null;

    public bool enabled
    {
        get;
        protected set;
    }

    public Avatar avatar {
        get;
        private set;
    }

    public AvatarState()
    {

    }

    public void Initialize(Avatar av)
    {
        avatar = av;

        animator = avatar.GetComponent<Animator>();
        collider = avatar.GetComponent<Collider>();
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// The default coroutine ends at once, so entering takes no frames unless a subclass overrides
    /// it.
    /// </summary>
    public virtual IEnumerator OnEnter()
    {
        yield break;
    }

    public virtual IEnumerator OnExit()
    {
        yield break;
    }
}
