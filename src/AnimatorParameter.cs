using System;
using UnityEngine;

/// <summary>
/// Sets the Animator's triggers and calls back once the state a trigger starts has played to its
/// end.
/// </summary>
public class AnimatorParameter : MonoBehaviour
{
    private Animator animator;

    private string awaitedState;
    private bool awaitedStateEntered;
    private Action onAwaitedStateComplete;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        if (onAwaitedStateComplete == null)
            return;

        var state = animator.GetCurrentAnimatorStateInfo(0);
        if (!state.IsName(awaitedState))
            return;

        // The state counts only once it has started again, so an earlier run of it that has
        // already ended is not taken for this one.
        if (state.normalizedTime < 1.0f)
        {
            awaitedStateEntered = true;
        }
        else if (awaitedStateEntered)
        {
            var onComplete = onAwaitedStateComplete;
            onAwaitedStateComplete = null;
            onComplete();
        }
    }

    /// <summary>
    /// Clears the trigger, and with it the callback waiting for the state it starts.
    /// </summary>
    public void ResetTrigger(string name)
    {
        animator.ResetTrigger(name);
        if (name == awaitedState)
            onAwaitedStateComplete = null;
    }

    public void SetTrigger(string name, Action onComplete)
    {
        animator.SetTrigger(name);
        awaitedState = name;
        awaitedStateEntered = false;
        onAwaitedStateComplete = onComplete;
    }
}
