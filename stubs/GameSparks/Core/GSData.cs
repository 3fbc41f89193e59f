// Replacement for the GameSparks SDK's GSData and GSRequestData: a JSON object held as a dictionary.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameSparks.Core
{
    public class GSData
    {
        readonly IDictionary<string, object> data;

        public GSData(IDictionary<string, object> data)
        {
            this.data = data ?? new Dictionary<string, object>();
        }

        public IDictionary<string, object> BaseData
        {
            get { return data; }
        }

        public string JSON
        {
            get { return GSJson.To(data); }
        }

        public override string ToString()
        {
            return JSON;
        }

        public bool ContainsKey(string key)
        {
            return data.ContainsKey(key);
        }

        object Get(string key)
        {
            object value;
            return key != null && data.TryGetValue(key, out value) ? value : null;
        }

        public string GetString(string key)
        {
            return AsString(Get(key));
        }

        public long? GetNumber(string key)
        {
            return GetLong(key);
        }

        public long? GetLong(string key)
        {
            object v = Get(key);
            return IsNumber(v) ? Convert.ToInt64(v, CultureInfo.InvariantCulture) : (long?)null;
        }

        public int? GetInt(string key)
        {
            object v = Get(key);
            return IsNumber(v) ? Convert.ToInt32(v, CultureInfo.InvariantCulture) : (int?)null;
        }

        public double? GetDouble(string key)
        {
            object v = Get(key);
            return IsNumber(v) ? Convert.ToDouble(v, CultureInfo.InvariantCulture) : (double?)null;
        }

        public float? GetFloat(string key)
        {
            object v = Get(key);
            return IsNumber(v) ? Convert.ToSingle(v, CultureInfo.InvariantCulture) : (float?)null;
        }

        public bool? GetBoolean(string key)
        {
            object v = Get(key);
            bool b;
            if (v is bool)
            {
                return (bool)v;
            }
            return v is string && bool.TryParse((string)v, out b) ? b : (bool?)null;
        }

        public DateTime? GetDate(string key)
        {
            object v = Get(key);
            DateTime d;
            if (v is DateTime)
            {
                return (DateTime)v;
            }
            if (IsNumber(v))
            {
                return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(Convert.ToDouble(v, CultureInfo.InvariantCulture));
            }
            return v is string && DateTime.TryParse((string)v, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out d) ? d : (DateTime?)null;
        }

        public GSData GetGSData(string key)
        {
            return AsGSData(Get(key));
        }

        public List<GSData> GetGSDataList(string key)
        {
            var list = AsList(Get(key));
            return list == null ? null : list.Select(AsGSData).ToList();
        }

        public List<string> GetStringList(string key)
        {
            var list = AsList(Get(key));
            return list == null ? null : list.Select(AsString).ToList();
        }

        public List<float> GetFloatList(string key)
        {
            var list = AsList(Get(key));
            return list == null ? null : list.Select(x => Convert.ToSingle(x, CultureInfo.InvariantCulture)).ToList();
        }

        internal static bool IsNumber(object v)
        {
            return v is long || v is int || v is double || v is float || v is short || v is byte || v is uint || v is ulong || v is decimal;
        }

        static string AsString(object v)
        {
            return v == null || v is string ? (string)v : v is IConvertible ? Convert.ToString(v, CultureInfo.InvariantCulture) : null;
        }

        static IEnumerable<object> AsList(object v)
        {
            return v is IEnumerable && !(v is string) && !(v is IDictionary) && !(v is GSData) ? ((IEnumerable)v).Cast<object>() : null;
        }

        internal static GSData AsGSData(object v)
        {
            if (v is GSData)
            {
                return (GSData)v;
            }
            if (v is IDictionary<string, object>)
            {
                return new GSData((IDictionary<string, object>)v);
            }
            if (v is IDictionary)
            {
                var copy = new Dictionary<string, object>();
                foreach (DictionaryEntry e in (IDictionary)v)
                {
                    copy[Convert.ToString(e.Key, CultureInfo.InvariantCulture)] = e.Value;
                }
                return new GSData(copy);
            }
            return null;
        }
    }

    /// <summary>
    /// This stub offers only string, number and object setters, while the SDK's GSRequestData also
    /// has others such as AddBoolean.
    /// </summary>
    public class GSRequestData : GSData
    {
        public GSRequestData() : base(new Dictionary<string, object>())
        {
        }

        public GSRequestData(IDictionary<string, object> data) : base(data)
        {
        }

        public GSRequestData(GSData data) : base(data == null ? null : data.BaseData)
        {
        }

        GSRequestData Add(string key, object value)
        {
            BaseData[key] = value;
            return this;
        }

        public GSRequestData AddString(string key, string value)
        {
            return Add(key, value);
        }

        public GSRequestData AddNumber(string key, long value)
        {
            return Add(key, value);
        }

        public GSRequestData AddNumber(string key, double value)
        {
            return Add(key, value);
        }

        public GSRequestData AddObject(string key, GSData value)
        {
            return Add(key, value == null ? null : value.BaseData);
        }

        public GSRequestData AddObjectList(string key, List<GSData> value)
        {
            return Add(key, value == null ? null : value.Select(x => x == null ? null : x.BaseData).ToList());
        }
    }
}
