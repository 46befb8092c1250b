/*
 * Formats second counts as clock strings and as two-unit durations. The unit labels are static, so
 * a setStrings call changes them for every later caller.
 */
namespace Engine
{
    public static class DateFormater
    {
        private static string _seconds = "s";
        private static string _minutes = "m";
        private static string _hours = "h";
        private static string _days = "d";
        private static string _years = "y";

        public static void setStrings(string seconds, string minutes, string hours, string days, string years)
        {
            _seconds = seconds;
            _minutes = minutes;
            _hours = hours;
            _days = days;
            _years = years;
        }

        /// <summary>
        /// seconds as "m:ss" or "h:mm:ss" with the given separator
        /// </summary>
        public static string secToTimeString(int seconds, string separator)
        {
            // For 3725 seconds this gives 1 hour, 62 % 60 = 2 minutes and 5 seconds, so ":" yields
            // "1:02:05"; 125 seconds yields "2:05", with unpadded minutes.
            int hours = seconds / 3600;
            int minutes = seconds / 60 % 60;
            int secs = seconds % 60;

            if (hours > 0)
                return hours + separator + minutes.ToString("00") + separator + secs.ToString("00");

            return minutes + separator + secs.ToString("00");
        }

        /// <summary>
        /// the two largest units of a duration in seconds: "value^unit^value^unit" with the given separator
        /// </summary>
        public static string getFormatedDuration(long seconds, string separator)
        {
            long[] values = { seconds / (365 * Utils.Day), seconds / Utils.Day % 365, seconds / 3600 % 24, seconds / 60 % 60, seconds % 60 };
            string[] units = { _years, _days, _hours, _minutes, _seconds };

            int first = 0;
            // Skips leading zero units but stops at minutes, so a pair always exists and zero
            // seconds gives minutes and seconds.
            while (first < values.Length - 2 && values[first] == 0)
                first++;

            // The second unit may be zero: 3600 seconds, with years and days zero and default
            // labels, gives "1^h^0^m" for "^".
            return values[first] + separator + units[first] + separator + values[first + 1] + separator + units[first + 1];
        }
    }
}
