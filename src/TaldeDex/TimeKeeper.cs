namespace TaldeDex
{
    using System;

    /// <summary>
    /// Abstraction for current time.
    /// </summary>
    public class TimeKeeper
    {
        /// <summary>
        /// Returns the current time in UTC.
        /// </summary>
        public static DateTime Now()
        {
            return DateTime.Now.ToUniversalTime();
        }
    }
}
