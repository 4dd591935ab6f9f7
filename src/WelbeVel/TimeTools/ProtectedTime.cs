using System;

namespace WelbeVel.TimeTools
{
    /// <summary>
    /// The time that daily rewards and free spins are measured against.
    /// </summary>
    public static class ProtectedTime
    {
        public static DateTime GetUTCTime()
        {
            return DateTime.UtcNow;
        }
    }
}
