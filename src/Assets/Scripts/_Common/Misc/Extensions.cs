/*
 * Extension helpers that convert DateTime values to and from Unix epoch seconds or milliseconds,
 * and that flatten a dictionary into one readable string.
 */
using System;
using System.Collections.Generic;

namespace Talnotor.Extensions
{
    public static class DateTimeHelpers
    {
        public static int GetEpochSeconds(this DateTime date)
        {
            // Truncated to whole seconds and cast to int.
            return (int)(date - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        /// <summary>
        /// The extended date is not read; the result is the UTC moment EpochSeconds after 1970,
        /// e.g. 90 gives 00:01:30 UTC on 1 Jan 1970.
        /// </summary>
        public static DateTime FromEpochSeconds(this DateTime date, long EpochSeconds)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(EpochSeconds);
        }

        public static long GetEpochMilliseconds(this DateTime date)
        {
            return (long)(date - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }

        public static DateTime FromEpochMilliseconds(this DateTime date, long EpochMilliseconds)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(EpochMilliseconds);
        }
    }


    public static class DictionaryHelpers
    {
        /// <summary>
        /// Appends each pair as " [key:value]", so {a:1, b:2} gives " [a:1] [b:2]" with a leading
        /// space; a null or empty dictionary gives an empty string.
        /// </summary>
        public static string ToFmtString<TKey, TValue>(this Dictionary<TKey, TValue> dict)
        {
            string result = string.Empty;
            const string fmt = "{0} [{1}:{2}]";

            if (dict != null)
            {
                foreach (var pair in dict)
                {
                    result = string.Format(fmt, result, pair.Key, pair.Value);
                }
            }
            return result;
        }
    }
}
