/*
 * Holds a JSON-loaded string table keyed first by text key and then by locale, with a version
 * number and a default locale. GetString resolves a key to text and falls back to the key itself
 * when no translation is found.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Talnotor.DataTemplates.Localization
{
    [System.Serializable]
    public class LocalizationData
    {
        [SerializeField][JsonProperty("version")] private int version;
        [SerializeField][JsonProperty("defaultLocale")] private string defLoc;
        /// <summary>
        /// Outer key is the text key; the inner dictionary maps locale to translated text.
        /// </summary>
        [SerializeField] [JsonProperty("strings")]private Dictionary<string, Dictionary<string, string>> strings;
        
        public int Version { get { return version;} }
        public string DefaultLocale { get { return defLoc; } }

        public static LocalizationData Load(string json)
        {
            return JsonConvert.DeserializeObject<LocalizationData>(json);
        }

        /// <summary>
        /// Prefers the requested locale, then DefaultLocale, else returns the key; e.g. key "hi"
        /// with locale "fr" absent but "en" as default gives the "en" text.
        /// </summary>
        public string GetString(string key, string locale = null)
        {
            try
            {
                if(!string.IsNullOrEmpty(key) && strings.ContainsKey(key))
                {
                    var item = strings[key];
                    if(!string.IsNullOrEmpty(locale) && item.ContainsKey(locale))
                    {
                        return item[locale];
                    }
                    else if(!string.IsNullOrEmpty(DefaultLocale) && item.ContainsKey(DefaultLocale))
                    {
                        return item[DefaultLocale];
                    }
                }
            }
            catch(System.Exception ex)
            {
                // Any exception during lookup is only logged, and the method still returns the key
                // below.
                Debug.LogError(ex.Message);
            }
            // Reached for an empty key, an unknown key, or no usable locale entry.
            return key;
        }
    }
}
