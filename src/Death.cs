/*
 * Runs an overridable death sequence, then invokes the callback given to DoDeath once, clearing it
 * so later completions don't repeat it.
 */
using System;
using UnityEngine;




public class Death : MonoBehaviour
{
    private Action callback;

    public void DoDeath(Action cb)
    {
        this.callback = cb;
        DoDeath();
    }

    protected virtual void DoDeath()
    {
        // With no sequence to play, the base version completes immediately.
        Complete();
    }

    protected virtual void Complete()
    {
        if (this.callback != null)
            this.callback();
        this.callback = null;
    }
}
