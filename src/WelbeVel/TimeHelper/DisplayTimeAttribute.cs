using UnityEngine;

namespace WelbeVel.TimeHelper
{
    /// <summary>
    /// Marks a TimeInfo field, naming which of its hours, minutes and seconds the inspector shows.
    /// </summary>
    public class DisplayTimeAttribute : PropertyAttribute
    {
        public readonly bool ShowHours;
        public readonly bool ShowMinutes;
        public readonly bool ShowSeconds;

        public DisplayTimeAttribute(bool showHours, bool showMinutes, bool showSeconds)
        {
            ShowHours = showHours;
            ShowMinutes = showMinutes;
            ShowSeconds = showSeconds;
        }
    }
}
