// Stand-in for SRDebugger (the in-game debug panel): the library is not available here. SRDebug.Init shows its entry
// trigger (a "Debug" button); the trigger opens the options panel, which lists the game's SROptions by category, as
// SRDebugger's panel does: a field or toggle for each settable property, a text for each read-only one, a button for each
// method. Typing into a field or clicking a toggle sets the property, a button invokes the method; shown values are read
// again when the panel opens, after each change and on SROptions.PropertyChanged.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace SRDebugger
{
    public delegate void SROptionsPropertyChanged(object sender, string propertyName);

    public class DebugService
    {
        internal readonly OptionsPanel panel;

        internal DebugService()
        {
            panel = OptionsPanel.Create(this);
        }

        public bool IsDebugPanelVisible { get; private set; }

        public void ShowDebugPanel()
        {
            IsDebugPanelVisible = true;
            panel.SetOpen(true);
        }

        public void HideDebugPanel()
        {
            IsDebugPanelVisible = false;
            panel.SetOpen(false);
        }
    }

    internal class OptionsPanel : MonoBehaviour
    {
        private DebugService service;
        private object options;
        private EventInfo changed;
        private SROptionsPropertyChanged onChanged;
        private GameObject trigger;
        private GameObject list;
        private bool refreshing;
        private readonly List<Action> refreshers = new List<Action>();

        internal static OptionsPanel Create(DebugService service)
        {
            var go = new GameObject("SRDebugger");
            DontDestroyOnLoad(go);
            OptionsPanel panel = go.AddComponent<OptionsPanel>();
            panel.service = service;
            panel.trigger = panel.MakeButton(go.transform, "SRTrigger", "Debug", service.ShowDebugPanel).gameObject;
            panel.list = new GameObject("SROptions");
            panel.list.transform.SetParent(go.transform, false);
            panel.list.SetActive(false);
            panel.Fill();
            panel.MakeButton(panel.list.transform, "SRClose", "Close", service.HideDebugPanel);
            return panel;
        }

        internal void SetOpen(bool open)
        {
            trigger.SetActive(!open);
            list.SetActive(open);
            if (open)
            {
                Refresh();
            }
        }

        private void OnDestroy()
        {
            if (changed != null)
            {
                changed.RemoveEventHandler(options, onChanged);
            }
        }

        private void Fill()
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("SROptions")).FirstOrDefault(t => t != null);
            options = type == null ? null : type.GetProperty("Current", BindingFlags.Public | BindingFlags.Static).GetValue(null);
            if (options == null)
            {
                return;
            }
            changed = type.GetEvent("PropertyChanged");
            onChanged = (sender, name) => Refresh();
            changed.AddEventHandler(options, onChanged);

            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            IEnumerable<MemberInfo> members = type.GetProperties(flags).Where(p => p.GetGetMethod() != null).Cast<MemberInfo>()
                .Concat(type.GetMethods(flags).Where(m => !m.IsSpecialName && m.ReturnType == typeof(void) && m.GetParameters().Length == 0 && m.Name != "OnPropertyChanged"))
                .OrderBy(m => m.MetadataToken);
            foreach (var category in members.GroupBy(m => m.GetCustomAttribute<CategoryAttribute>() != null ? m.GetCustomAttribute<CategoryAttribute>().Category : "Default"))
            {
                Text header = MakeText(list.transform, category.Key.Replace(" ", ""), category.Key);
                foreach (MemberInfo member in category.OrderBy(m => Number(Attribute(m, "SortAttribute"), "SortPriority", 0)))
                {
                    if (member is MethodInfo method)
                    {
                        MakeButton(header.transform, method.Name, "", () => method.Invoke(options, null));
                    }
                    else
                    {
                        MakeControl(header.transform, (PropertyInfo)member);
                    }
                }
            }
        }

        private void MakeControl(Transform parent, PropertyInfo property)
        {
            if (property.GetSetMethod() == null)
            {
                Text text = MakeText(parent, property.Name, "");
                refreshers.Add(() => text.text = property.Name + ": " + Show(property));
            }
            else if (property.PropertyType == typeof(bool))
            {
                Toggle toggle = NewChild<Toggle>(parent, property.Name);
                toggle.onValueChanged.AddListener(on => Set(property, on));
                refreshers.Add(() => toggle.isOn = (bool)Get(property, false));
            }
            else
            {
                InputField field = NewChild<InputField>(parent, property.Name);
                field.onEndEdit.AddListener(text => Set(property, Parse(property, text)));
                refreshers.Add(() => field.text = Show(property));
            }
        }

        private Button MakeButton(Transform parent, string name, string label, Action action)
        {
            Button button = NewChild<Button>(parent, name);
            MakeText(button.transform, "label", label);
            button.onClick.AddListener(() => Run(action));
            return button;
        }

        private static Text MakeText(Transform parent, string name, string value)
        {
            Text text = NewChild<Text>(parent, name);
            text.text = value;
            return text;
        }

        private static T NewChild<T>(Transform parent, string name) where T : UnityEngine.Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        private void Set(PropertyInfo property, object value)
        {
            if (!refreshing && value != null)
            {
                Run(() => property.SetValue(options, value));
            }
        }

        // An option's code may throw; as in Unity, the exception is logged and the panel goes on.
        private void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
            Refresh();
        }

        private void Refresh()
        {
            if (this == null || !list.activeSelf)
            {
                return;
            }
            refreshing = true;
            refreshers.ForEach(r => r());
            refreshing = false;
        }

        private object Get(PropertyInfo property, object fallback)
        {
            try
            {
                return property.GetValue(options) ?? fallback;
            }
            catch (Exception)
            {
                return fallback;
            }
        }

        private string Show(PropertyInfo property)
        {
            object value = Get(property, "");
            return value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        // The typed text as the property's type (an enum by name or number), kept within its NumberRange; null if it does not parse.
        private static object Parse(PropertyInfo property, string text)
        {
            Type type = property.PropertyType;
            try
            {
                if (type == typeof(string))
                {
                    return text;
                }
                if (type.IsEnum)
                {
                    return Enum.Parse(type, text.Trim(), true);
                }
                double value = double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                Attribute range = Attribute(property, "NumberRangeAttribute");
                value = Math.Min(Math.Max(value, Number(range, "Min", double.MinValue)), Number(range, "Max", double.MaxValue));
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static Attribute Attribute(MemberInfo member, string name)
        {
            return member.GetCustomAttributes().FirstOrDefault(a => a.GetType().Name == name);
        }

        private static double Number(Attribute attribute, string field, double fallback)
        {
            return attribute == null ? fallback : Convert.ToDouble(attribute.GetType().GetField(field).GetValue(attribute), CultureInfo.InvariantCulture);
        }
    }
}

public static class SRDebug
{
    // Null until Init(), as in SRDebugger.
    public static SRDebugger.DebugService Instance { get; private set; }

    public static void Init()
    {
        if (Instance == null || Instance.panel == null)
        {
            Instance = new SRDebugger.DebugService();
        }
    }
}
