/*
 * Keys AudioManager's sources, so each value gets its own AudioSource.
 */
namespace WelbeVel.Audio
{
    public enum SoundType
    {
        FX,
        UI
    }
}
