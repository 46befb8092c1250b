using System;

namespace Server
{
    public static class Utilities
    {
        private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1);

        /// <summary>
        /// Seconds from 1970-01-01 to the given date, read as it is given.
        /// </summary>
        public static long TotalSeconds(DateTime date)
        {
            return (long)(date - UNIX_EPOCH).TotalSeconds;
        }
    }
}
