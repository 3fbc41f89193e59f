// Host side of the UI stand-in: clicks and typing as a user would do them, and a text view of the active UI.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityHost
{
    public static class Ui
    {
        // Down, up and click go, as in Unity, to the nearest object from the target up that takes a click.
        public static bool Click(string path)
        {
            GameObject go = Resolve(path);
            // The game's sliders are on/off switches: a click moves the handle to the other end.
            Slider slider = go != null ? Shown<Slider>(go) : null;
            if (slider != null)
            {
                if (slider.IsInteractable())
                {
                    slider.value = slider.value < 0.5f ? 1f : 0f;
                }
                return slider.IsInteractable();
            }
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                List<IPointerClickHandler> clicks = Live<IPointerClickHandler>(t.gameObject);
                if (clicks.Count == 0)
                {
                    continue;
                }
                Selectable s = t.GetComponent<Selectable>();
                if (s != null && !s.IsInteractable())
                {
                    return false;
                }
                var data = new PointerEventData { position = t.position, pressPosition = t.position };
                // As Unity's event system does, an exception in a handler is logged and the game goes on.
                void Safe(System.Action call) { try { call(); } catch (System.Exception e) { Debug.LogException(e); } }
                Live<IPointerDownHandler>(t.gameObject).ForEach(h => Safe(() => h.OnPointerDown(data)));
                Live<IPointerUpHandler>(t.gameObject).ForEach(h => Safe(() => h.OnPointerUp(data)));
                clicks.ForEach(h => Safe(() => h.OnPointerClick(data)));
                return true;
            }
            return false;
        }

        // A long press: down, the given simulated time, then up, with no click.
        public static bool Hold(string path, float seconds)
        {
            GameObject go = Resolve(path);
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                List<IPointerDownHandler> downs = Live<IPointerDownHandler>(t.gameObject);
                if (downs.Count > 0)
                {
                    var data = new PointerEventData { position = t.position, pressPosition = t.position };
                    downs.ForEach(h => h.OnPointerDown(data));
                    Engine.Run(seconds);
                    Live<IPointerUpHandler>(t.gameObject).ForEach(h => h.OnPointerUp(data));
                    return true;
                }
            }
            return false;
        }

        // What Unity's inspector wires: a call of target's method, which Instantiate copies pointing into the copy.
        public static void Wire(UnityEventBase ev, Object target, string method)
        {
            ev.AddPersistent(target, method);
        }

        // Typing into a slider moves it to the typed value.
        public static bool Type(string path, string text)
        {
            GameObject go = Resolve(path);
            Slider slider = go != null ? go.GetComponent<Slider>() : null;
            if (slider != null && slider.isActiveAndEnabled && slider.IsInteractable() && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
            {
                slider.value = value;
                return true;
            }
            // Typing an option's text into a dropdown picks that option.
            Dropdown dropdown = go != null ? go.GetComponent<Dropdown>() : null;
            if (dropdown != null && dropdown.isActiveAndEnabled && dropdown.IsInteractable())
            {
                int option = dropdown.options.FindIndex(o => o.text.Trim() == text.Trim());
                if (option >= 0)
                {
                    dropdown.value = option;
                }
                return option >= 0;
            }
            InputField field = go != null ? go.GetComponent<InputField>() : null;
            if (field == null || !field.isActiveAndEnabled || !field.IsInteractable())
            {
                return false;
            }
            field.text = text;
            field.onEndEdit.Invoke(field.text);
            return true;
        }

        public static string Screen()
        {
            var sb = new StringBuilder();
            var labels = new HashSet<Text>();
            names.Clear();
            var byName = new Dictionary<string, List<GameObject>>();
            foreach (GameObject c in Controls())
            {
                if (!byName.TryGetValue(c.name, out List<GameObject> same))
                {
                    byName[c.name] = same = new List<GameObject>();
                }
                same.Add(c);
            }
            // How many active objects carry each name: a label's name names a tapped object only where it is unique.
            var counts = new Dictionary<string, int>();
            foreach (GameObject root in Engine.Roots)
            {
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                {
                    counts[t.name] = counts.TryGetValue(t.name, out int count) ? count + 1 : 1;
                }
            }
            foreach (List<GameObject> same in byName.Values)
            {
                for (int i = 0; i < same.Count; i++)
                {
                    GameObject go = same[i];
                    string withParent = go.transform.parent != null ? go.transform.parent.name + "/" + go.name : null;
                    names[go] = same.Count == 1 ? go.name
                        : TapName(go, counts) ?? (withParent != null && same.FindAll(x => x.transform.parent != null && x.transform.parent.name == go.transform.parent.name).Count == 1 ? withParent
                        : go.name + "[" + (i + 1) + "]");
                }
            }
            foreach (GameObject root in Engine.Roots)
            {
                Walk(root.transform, 0, sb, labels);
            }
            return sb.ToString();
        }

        private static readonly Dictionary<GameObject, string> names = new Dictionary<GameObject, string>();

        // A control's name as `click` and `type` take it: where the name alone is not unique, a tapped object's label name,
        // else with its parent's name, else with its place among the controls of that name ("name[2]").
        private static string Name(GameObject go)
        {
            return names.TryGetValue(go, out string name) ? name : go.name;
        }

        // A tapped object that is not a UI control (a map object's click catcher) goes by its label's name where the label
        // is named after what it shows, the name is unique and a click on it reaches the object: "RobotPart" for "Robot part".
        private static string TapName(GameObject go, Dictionary<string, int> counts)
        {
            if (go.GetComponent<Selectable>() != null)
            {
                return null;
            }
            Text label = System.Array.Find(go.GetComponentsInChildren<Text>(), t => t.isActiveAndEnabled);
            if (label == null || !label.name.Equals(label.text.Replace(" ", ""), System.StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            for (Transform t = label.transform; t != go.transform; t = t.parent)
            {
                if (Clickable(t.gameObject))
                {
                    return null;
                }
            }
            return counts[label.name] == 1 ? label.name : null;
        }

        // What click reaches, in the order the screen shows it: a UI control, or an object that takes a pointer click.
        private static List<GameObject> Controls()
        {
            var all = new List<GameObject>();
            foreach (GameObject root in Engine.Roots)
            {
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                {
                    if (Clickable(t.gameObject))
                    {
                        all.Add(t.gameObject);
                    }
                }
            }
            return all;
        }

        private static bool Clickable(GameObject go)
        {
            return go.GetComponent<Selectable>() != null || Live<IPointerClickHandler>(go).Count > 0;
        }

        // "name[N]": the N-th active control of that name, in the order the screen shows them.
        private static GameObject Resolve(string path)
        {
            int open = path.LastIndexOf('[');
            if (open > 0 && path.EndsWith("]") && int.TryParse(path.Substring(open + 1, path.Length - open - 2), out int n))
            {
                List<GameObject> same = Controls().FindAll(x => x.name == path.Substring(0, open));
                return n >= 1 && n <= same.Count ? same[n - 1] : null;
            }
            return Engine.Find(path);
        }

        private static List<T> Live<T>(GameObject go)
        {
            var list = new List<T>();
            foreach (T h in go.GetComponents<T>())
            {
                if (!(h is Behaviour b) || b.isActiveAndEnabled)
                {
                    list.Add(h);
                }
            }
            return list;
        }

        private static void Walk(Transform t, int depth, StringBuilder sb, HashSet<Text> labels)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            string line = Describe(t.gameObject, labels);
            if (line != null)
            {
                sb.Append(' ', depth * 2).Append(line.Replace("\r", "").Replace("\n", " / ")).Append('\n');
                depth++;
            }
            for (int i = 0; i < t.childCount; i++)
            {
                Walk(t.GetChild(i), depth, sb, labels);
            }
        }

        private static T Shown<T>(GameObject go) where T : Behaviour
        {
            T c = go.GetComponent<T>();
            return c != null && c.isActiveAndEnabled ? c : null;
        }

        // The control's label: its first active Text below it, which is then not printed again.
        private static string Label(GameObject go, HashSet<Text> labels)
        {
            foreach (Text t in go.GetComponentsInChildren<Text>())
            {
                if (t.gameObject != go && t.isActiveAndEnabled && !labels.Contains(t))
                {
                    labels.Add(t);
                    return t.text.Length > 0 ? " " + t.text : "";
                }
            }
            return "";
        }

        private static string Describe(GameObject go, HashSet<Text> labels)
        {
            Button button = Shown<Button>(go);
            if (button != null)
            {
                return "[" + Name(go) + "]" + Label(go, labels) + (button.IsInteractable() ? "" : " (disabled)");
            }
            Toggle toggle = Shown<Toggle>(go);
            if (toggle != null)
            {
                return (toggle.isOn ? "[x] " : "[ ] ") + Name(go) + Label(go, labels) + (toggle.IsInteractable() ? "" : " (disabled)");
            }
            InputField input = Shown<InputField>(go);
            if (input != null)
            {
                Text ph = input.placeholder as Text;
                if (ph != null)
                {
                    labels.Add(ph);
                }
                string shown = input.text.Length == 0 && ph != null && ph.text.Length > 0 ? "[" + ph.text + "]" : "\"" + input.text + "\"";
                return Name(go) + ": " + shown + (input.IsInteractable() ? "" : " (disabled)");
            }
            Slider slider = Shown<Slider>(go);
            if (slider != null)
            {
                return Name(go) + ": " + slider.value.ToString(CultureInfo.InvariantCulture);
            }
            Dropdown dropdown = Shown<Dropdown>(go);
            if (dropdown != null)
            {
                if (dropdown.captionText != null)
                {
                    labels.Add(dropdown.captionText);
                }
                return Name(go) + ": " + (dropdown.value < dropdown.options.Count ? dropdown.options[dropdown.value].text : "");
            }
            // A scroll view shows where it is scrolled: 0 at the left or bottom end, 1 at the right or top end.
            ScrollRect scroll = Shown<ScrollRect>(go);
            if (scroll != null)
            {
                return Name(go) + ": " + scroll.horizontalNormalizedPosition.ToString(CultureInfo.InvariantCulture) + ", " + scroll.verticalNormalizedPosition.ToString(CultureInfo.InvariantCulture);
            }
            if (Live<IPointerClickHandler>(go).Count > 0)
            {
                return "[" + Name(go) + "]" + Label(go, labels);
            }
            Text text = Shown<Text>(go);
            if (text != null && text.text.Length > 0 && !labels.Contains(text))
            {
                return text.text;
            }
            return null;
        }
    }
}
