using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.Audio
{
    /// <summary>
    /// Plays one-shot sounds, each sound type on an AudioSource of its own.
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        private readonly Dictionary<SoundType, AudioSource> _sources = new Dictionary<SoundType, AudioSource>();

        /// <summary>
        /// A missing clip plays nothing.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volume, SoundType type, float pitch = 1f)
        {
            if (!clip)
            {
                return;
            }
            AudioSource source;
            if (!_sources.TryGetValue(type, out source))
            {
                source = gameObject.AddComponent<AudioSource>();
                _sources[type] = source;
            }
            source.pitch = pitch;
            source.PlayOneShot(clip, volume);
        }
    }
}
