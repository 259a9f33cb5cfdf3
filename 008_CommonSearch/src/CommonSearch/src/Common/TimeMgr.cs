/*
 * Provides time helpers: millisecond timestamps counted from 1970-01-01, a signed "HHMM" offset
 * string, parsing of fixed-layout date strings, and formatting with %-style tokens. The launch
 * time is shared static state, set when the type is initialized and overwritten by
 * UpdateLaunchTime. Every string formatter except GetCurUtcTimeMillisecond goes through
 * GetTimeStr, which replaces tokens one after another.
 */
using System;
using System.Globalization;

namespace Tizen.TV.Service.CommonSearch
{
    internal static class TimeMgr
    {
        public static void UpdateLaunchTime()
        {
            SearchLogger.Log("Updated Launch Time!");
            // Replaces the value from the static initializer, so GetLaunchedTime returns whichever
            // reading was stored last.
            launchedTime = GetCurUtcTimestamp();
            SearchLogger.Log("Time: " + launchedTime.ToString());
        }

        public static long GetLaunchedTime()
        {
            return launchedTime;
        }

        public static long GetCurUtcTimestamp()
        {
            DateTime UTCBaseTime = new DateTime(1970, 1, 1);
            // Subtracting the epoch from DateTime.Now counts milliseconds from the local clock
            // reading, and the cast drops any fractional millisecond.
            return (long)(DateTime.Now - UTCBaseTime).TotalMilliseconds;
        }

        public static string GetTimeOffset()
        {
            string timeOffset = "";
            DateTimeOffset localTimeZone = DateTimeOffset.Now;
            TimeSpan utcOffset = localTimeZone.Offset;
            int utcOffSetHour = utcOffset.Hours;
            int utcOffSetMinute = utcOffset.Minutes;

            // The sign comes from Hours before the magnitudes are taken. For example, an offset of
            // -05:30 gives Hours -5 and Minutes -30, which become "-" + "05" + "30" = "-0530".
            if (utcOffSetHour < 0)
            {
                timeOffset += "-";
            }
            else
            {
                timeOffset += "+";
            }

            utcOffSetHour = Math.Abs(utcOffSetHour);
            utcOffSetMinute = Math.Abs(utcOffSetMinute);
            if (utcOffSetHour < 10)
            {
                timeOffset += "0";
            }
            timeOffset += utcOffSetHour.ToString();

            if (utcOffSetMinute < 10)
            {
                timeOffset += "0";
            }
            timeOffset += utcOffSetMinute.ToString();

            return timeOffset;
        }

        public static string GetCurUtcTimeStr(string format)
        {
            return GetTimeStr(DateTime.UtcNow, format);
        }

        public static string GetCurLocalTimeStr(string format)
        {
            return GetTimeStr(DateTime.Now, format);
        }

        public static string ConvertUTCTimeToLocalStr(long timestamp, string format)
        {
            DateTime UTCBaseTime = new DateTime(1970, 1, 1);
            long utcTime = timestamp;
            // No zone offset is applied here. For example, 86400000 ms becomes 1970-01-02 00:00:00
            // before formatting.
            DateTime dt = UTCBaseTime.AddMilliseconds(utcTime);
            return GetTimeStr(dt, format);
        }

        public static long ConvertStringToUTCTime(string strTime)
        {
            long timestamp = 0;
            // Only strings of exactly 20 characters are parsed, and null or any other length
            // returns 0. Fields are read at positions 0-3, 5-6, 8-9, 11-12, 14-15 and 17-18, so
            // the characters between them are never checked.
            if (string.IsNullOrEmpty(strTime) || strTime.Length != 20)
            {
                SearchLogger.Log("strTime error");
                return timestamp;
            }

            int year = int.Parse(strTime.Substring(0, 4), CultureInfo.InvariantCulture);
            int month = int.Parse(strTime.Substring(5, 2), CultureInfo.InvariantCulture);
            int day = int.Parse(strTime.Substring(8, 2), CultureInfo.InvariantCulture);
            int hour = int.Parse(strTime.Substring(11, 2), CultureInfo.InvariantCulture);
            int minute = int.Parse(strTime.Substring(14, 2), CultureInfo.InvariantCulture);
            int second = int.Parse(strTime.Substring(17, 2), CultureInfo.InvariantCulture);
            // Non-numeric fields make int.Parse throw, and out-of-range values make this
            // constructor throw.
            DateTime tempdt = new DateTime(year, month, day, hour, minute, second);
            DateTimeOffset localTimeZone = DateTimeOffset.Now;
            TimeSpan utcOffset = localTimeZone.Offset;
            // For example, an offset of +09:00 gives (9*60+0)*60*1000 = 32,400,000 ms, which is
            // added to the parsed time.
            double milliseconds = (utcOffset.Hours * 60 + utcOffset.Minutes) * 60 * 1000;
            tempdt = tempdt.AddMilliseconds(milliseconds);
            DateTime UTCBaseTime = new DateTime(1970, 1, 1);
            timestamp = (long)(tempdt - UTCBaseTime).TotalMilliseconds;
            return timestamp;
        }

        /// <summary>
        /// Replaces %Y %m %d, then %I %p %H %M %S %a and %F, zero-padding numbers to two digits. %F
        /// is the first full-date pattern from the current culture. Tokens that are not listed stay
        /// in the output unchanged.
        /// </summary>
        private static string GetTimeStr(DateTime date, string format)
        {
            string[] abbrDayStrings = new string[] { "sun", "mon", "tue", "wed", "thu", "fri", "sat" };
            string[] amPmLowerCases = new string[] { "am", "pm" };

            int year = date.Year;
            int month = date.Month;
            int day = date.Day;
            DayOfWeek weekDay = date.DayOfWeek;
            int hour = date.Hour;
            int minute = date.Minute;
            int second = date.Second;

            string formatTime = format.Replace("%Y", year.ToString())
                .Replace("%m", (month < 10) ? ("0" + month.ToString()) : month.ToString())
                .Replace("%d", (day < 10) ? ("0" + day.ToString()) : day.ToString());

            // Converts to a 12-hour clock: hour 0 becomes 12, 13 becomes 1, and 12 stays 12. %p is
            // "pm" for hours 12 through 23.
            int temp = (hour > 12) ? (hour - 12) : ((hour == 0) ? 12 : hour);

            return formatTime.Replace("%I", (temp < 10) ? ("0" + temp.ToString()) : temp.ToString())
                .Replace("%p", (hour >= 12 && hour < 24) ? amPmLowerCases[1] : amPmLowerCases[0])
                .Replace("%H", (hour < 10) ? ("0" + hour.ToString()) : hour.ToString())
                .Replace("%M", (minute < 10) ? ("0" + minute.ToString()) : minute.ToString())
                .Replace("%S", (second < 10) ? ("0" + second.ToString()) : second.ToString())
                .Replace("%a", abbrDayStrings[(int)weekDay])
                .Replace("%F", date.GetDateTimeFormats('f')[0].ToString());
        }

        public static string GetCurUtcTimeMillisecond()
        {
            // Formats the local clock with millisecond precision, without going through
            // GetTimeStr.
            return DateTime.Now.ToString("HH:mm:ss.fff");
        }

        /// <summary>
        /// Set during type initialization, so GetLaunchedTime has a value even if UpdateLaunchTime
        /// is never called.
        /// </summary>
        private static long launchedTime = GetCurUtcTimestamp();
    }
}
