/*
 * Extension methods on GSData that read a typed field with a fallback. Each one calls the matching
 * GSData getter, which returns a nullable value, and returns defaultValue when the data object is
 * null or the field yields null. Callers get plain values and do not have to unwrap nullables.
 * GetBalance keys the field by a currency enum, and GetString also treats an empty string as
 * missing.
 */
using GameSparks.Core;
using Talnotor.DataTemplates;

namespace Talnotor.Extensions.GSHelpers
{
    public static class GSHelper
    {
        /// <summary>
        /// Helper extension shows how to get data field value of GSData
        /// safety and with control type of value and default value.
        /// </summary>
        /// <param name="data">"GSData" object</param>
        /// <param name="fieldName">"Name of field wthat contain required value."</param>
        /// <param name="defaultValue">"If required value type NULL than return value from this method"</param>
        /// <returns></returns>
        public static int GetInt(this GSData data, string fieldName, int defaultValue)
        {
            if (data != null)
            {
                var val = data.GetInt(fieldName);
                // A null from the getter means the field is absent or not readable as that type.
                return val == null ? defaultValue : val.Value;
            }
            return defaultValue;
        }


        public static bool GetBoolean(this GSData data, string fieldName, bool defaultValue)
        {
            if (data != null)
            {
                var val = data.GetBoolean(fieldName);
                return val == null ? defaultValue : val.Value;
            }
            return defaultValue;
        }


        public static long GetLong(this GSData data, string fieldName, long defaultValue)
        {
            if (data != null)
            {
                var val = data.GetLong(fieldName);
                return val == null ? defaultValue : val.Value;
            }
            return defaultValue;
        }

        /// <summary>
        /// The field name is the currency's integer value as text, so a type whose value is 2 reads
        /// field "2".
        /// </summary>
        public static long GetBalance(this GSData data, ECurrencyType type, long defaultValue)
        {
            if (data != null)
            {
                var val = data.GetLong(((int)type).ToString());
                return val == null ? defaultValue : val.Value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Reads through GSData.GetNumber, not GetLong, into a long result.
        /// </summary>
        public static long GetNumber(this GSData data, string fieldName, long defaultValue)
        {
            if (data != null)
            {
                var val = data.GetNumber(fieldName);
                return val == null ? defaultValue : val.Value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Same fallback rule, with the date returned by GSData.GetDate.
        /// </summary>
        public static System.DateTime GetDate(this GSData data, string fieldName, System.DateTime defaultValue)
        {
            if (data != null)
            {
                var val = data.GetDate(fieldName);
                return val == null ? defaultValue : val.Value;
            }
            return defaultValue;
        }

        public static double GetDouble(this GSData data, string fieldName, double defaultValue)
        {
            if (data != null)
            {
                var val = data.GetDouble(fieldName);
                return val == null ? defaultValue : val.Value;
            }
            return defaultValue;
        }

        public static float GetFloat(this GSData data, string fieldName, float defaultValue)
        {
            if (data != null)
            {
                var val = data.GetFloat(fieldName);
                return val == null ? defaultValue : val.Value;
            }
            return defaultValue;
        }

        public static string GetString(this GSData data, string fieldName, string defaultValue)
        {
            if (data != null)
            {
                var val = data.GetString(fieldName);
                // Empty and null strings both count as missing.
                return string.IsNullOrEmpty(val) ? defaultValue : val;
            }
            return defaultValue;
        }
    }
}
