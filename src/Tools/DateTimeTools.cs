using System;

namespace MeldaLin.Tools
{
    /// <summary>
    /// Conversions of dates for the REST API
    /// </summary>
    public static class DateTimeTools
    {
        private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Milliseconds since the Unix epoch of the given time, taken as UTC.
        /// </summary>
        public static long DateTimeToEpochMilliseconds(DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - _epoch).TotalMilliseconds;
        }
    }
}
