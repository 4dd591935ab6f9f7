using System;
using UnityEngine;

namespace WelbeVel.Pool.Api
{
    /// <summary>
    /// An item a pool lends out; it raises OnReady when it is done and may go back to the pool.
    /// </summary>
    public interface IPoolableItem
    {
        GameObject GameObject { get; }

        event Action OnReady;
    }
}
