using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.Audio
{
    /// <summary>
    /// Plays one-shot sounds by type. Nothing is heard here, so every sound played is kept in
    /// Played, in order.
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        public class Sound
        {
            public AudioClip Clip;
            public float Volume;
            public SoundType Type;
            public float Pitch;
        }

        public readonly List<Sound> Played = new List<Sound>();

        /// <summary>
        /// A missing clip plays nothing.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volume, SoundType type, float pitch = 1f)
        {
            if (clip == null)
            {
                return;
            }
            Played.Add(new Sound { Clip = clip, Volume = volume, Type = type, Pitch = pitch });
        }
    }
}
