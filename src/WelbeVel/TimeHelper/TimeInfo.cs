using System;

namespace WelbeVel.TimeHelper
{
    /// <summary>
    /// A length of time set in the inspector.
    /// </summary>
    [Serializable]
    public class TimeInfo
    {
        public int Hours;
        public int Minutes;
        public int Seconds;

        public TimeSpan GetTimeSpan()
        {
            return new TimeSpan(Hours, Minutes, Seconds);
        }
    }
}
