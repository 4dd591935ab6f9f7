using UnityEngine;

namespace WelbeVel.Effects.Impl
{
    /// <summary>
    /// Plays one kind of effect under an id; an EffectHandlerCollection keeps the handlers by id.
    /// </summary>
    public abstract class EffectHandlerBase : MonoBehaviour
    {
        protected int _id;

        public abstract int ID { get; }

        public abstract bool IsPlaying { get; }

        public abstract int CountAlive { get; }

        /// <summary>
        /// Sets the handler up under id; runs before any Play.
        /// </summary>
        public abstract void Instantiation(int id);

        public abstract void Play();

        public abstract void Play(Vector3 position);

        public abstract void Play(Vector3 position, Quaternion rotation);

        public abstract void Pause();

        public abstract void Stop();
    }
}
