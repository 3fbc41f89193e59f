/*
 * Builds localized text from a dictionary: the "text" entry is a format key, and "arg0", "arg1"…
 * entries fill its placeholders. Each argument is rendered first, recursively for nested
 * dictionaries and GSData, or by a special handler such as "#date". It is then passed through
 * LocalizationManager, so arguments can be keys themselves.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GameSparks.Core;
using UnityEngine;

namespace Talnotor.Helpers.Localization
{
    public static class LocalizerHelpers
    {
        public const string TextKey = "text";
        public const string ArgFmt = "arg{0}";
        /// <summary>
        /// Handlers for a nested argument whose only key names a special form; its value is passed
        /// to the handler.
        /// </summary>
        public static Dictionary<string, Func<object, string>> specials = 
                new Dictionary<string, Func<object, string>>() { { "#date", DateSpecial }};

        /// <summary>
        /// Example: {text:"greet", arg0:"Bob"} localizes "Bob" and "greet", then fills {0} in the
        /// greeting with the result; without a "text" entry, defaultText is returned.
        /// </summary>
        public static string BuildText(IDictionary<string, object> data, string defaultText = "")
        {
            string result = string.Empty;
            if (data != null && data.ContainsKey(TextKey))
            {
                var args = new List<string>();
                // Stops at the first missing index, so with arg0 and arg2 only arg0 is used.
                for (int i = 0; data.ContainsKey(string.Format(ArgFmt, i)); i++)
                {
                    var argObj = data[string.Format(ArgFmt, i)];
                    string argText = string.Empty;
                    if (argObj is IDictionary<string, object>)
                        argText = ProceedDictArg(argObj as IDictionary<string, object>);
                    else if (argObj is GSData)
                        argText = ProceedDictArg((argObj as GSData).BaseData);
                    else
                        argText = argObj.ToString();
                    // Plain strings and built texts alike are looked up as keys.
                    argText = LocalizationManager.GetLocalizedString(argText);
                    args.Add(argText);
                }

                result = LocalizationManager.GetLocalizedString(data[TextKey] as string);
                // With no arguments the localized text is not passed through string.Format, so
                // literal braces stay as they are.
                if(args.Count > 0)
                    result = string.Format(result, args.ToArray());
            }
            else
            {
                result = defaultText;
            }
            return result;
        }

        /// <summary>
        /// Wraps a key and positional arguments into the dictionary form; the key itself is the
        /// fallback text.
        /// </summary>
        public static string BuildText(string key, params object[] args)
        {
            var argsD = new Dictionary<string, object>();
            argsD[TextKey] = key;
            for(int i = 0; i < args.Length; i++)
            {
                argsD.Add(string.Format(ArgFmt, i), args[i]);
            }
            return BuildText(argsD, key);
        }

        /// <summary>
        /// A single-key dictionary whose key is in specials goes to that handler; any other
        /// dictionary is built as nested text.
        /// </summary>
        static string ProceedDictArg(IDictionary<string, object> dict)
        {
            if(dict.Count == 1)
            {
                string key = dict.Keys.First();
                if (specials.ContainsKey(key))
                    return specials[dict.Keys.First()](dict[key]);
            }
            return BuildText(dict, string.Empty);
        }

        /// <summary>
        /// Accepts only a double holding milliseconds since 1970; any other value, or an error,
        /// yields an empty string.
        /// </summary>
        static string DateSpecial(object obj)
        {
            if(obj != null && obj is double)
            {
                try
                {
                    var culture = new CultureInfo(LocalizationManager.Instance.SelectedLanguage);
                    // The 1970 start has an unspecified kind, which ToLocalTime treats as UTC; "g"
                    // then gives a short date and time in the selected language's culture.
                    var dt = new DateTime(1970, 1, 1).AddMilliseconds((double)obj).ToLocalTime();
                    return dt.ToString("g", culture);
                }
                catch(Exception ex)
                {
                    Debug.LogError(ex.Message);
                }
            }
            return string.Empty;
        }
    }
}
