using UnityEngine;

namespace WelbeVel.Effects.Api
{
    /// <summary>
    /// An effect that plays in the scene; it is alive from Play until it has finished or is stopped.
    /// </summary>
    public interface IEffect
    {
        bool IsAlive { get; }

        Transform Transform { get; }

        void Play();

        void Pause();

        void Stop();
    }
}
