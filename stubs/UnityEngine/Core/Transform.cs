// Stand-in for Unity's Transform and RectTransform: the hierarchy, local/world placement and UI rectangles.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentRaw;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return parentRaw; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        internal Transform root
        {
            get
            {
                Transform t = this;
                while (!(t.parentRaw is null))
                    t = t.parentRaw;
                return t;
            }
        }

        /// <summary>
        /// Multiplies the scales axis by axis and ignores rotation, so a child turned 90 degrees
        /// about z under a parent scaled (2, 1, 1) gets (2, 1, 1); Unity reads the scale off the
        /// world matrix, which gives about (1, 2, 1).
        /// </summary>
        internal Vector3 lossyScale { get { return parentRaw is null ? localScale : Vector3.Scale(parentRaw.lossyScale, localScale); } }

        public Quaternion rotation
        {
            get { return parentRaw is null ? localRotation : parentRaw.rotation * localRotation; }
            set { localRotation = parentRaw is null ? value : Quaternion.Inverse(parentRaw.rotation) * value; }
        }

        public Vector3 position
        {
            get { return parentRaw is null ? localPosition : parentRaw.position + parentRaw.rotation * Vector3.Scale(parentRaw.lossyScale, localPosition); }
            set
            {
                if (parentRaw is null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 s = parentRaw.lossyScale, p = Quaternion.Inverse(parentRaw.rotation) * (value - parentRaw.position);
                localPosition = new Vector3(Div(p.x, s.x), Div(p.y, s.y), Div(p.z, s.z));
            }
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set
            {
                Vector3 axis = Vector3.Cross(Vector3.up, value);
                if (axis.sqrMagnitude > 1e-12f)
                    rotation = Quaternion.AngleAxis(Vector3.Angle(Vector3.up, value), axis);
                else
                    rotation = value.y >= 0f ? Quaternion.identity : Quaternion.AngleAxis(180f, Vector3.right);
            }
        }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            Vector3 dir = target.position - position;
            if (dir != Vector3.zero)
                rotation = Quaternion.LookRotation(dir, worldUp);
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentRaw))
                return;
            for (Transform t = p; !(t is null); t = t.parentRaw)
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Can't make " + name + " a child of its own descendant");
                    return;
                }
            bool wasActive = go.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentRaw?.children.Remove(this);
            parentRaw = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (wasActive != go.activeInHierarchy)
                Loop.HierarchyActivation(go, !wasActive);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t is null)
                    return null;
            }
            return t;
        }

        /// <summary>
        /// A root transform gets a fresh one-item list, so reordering a root changes nothing in
        /// this stub, where Unity reorders the scene's root objects.
        /// </summary>
        List<Transform> Siblings { get { return parentRaw?.children ?? new List<Transform> { this }; } }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = Siblings;
            list.Remove(this);
            list.Insert(System.Math.Max(0, System.Math.Min(index, list.Count)), this);
        }

        internal RectTransform ToRect()
        {
            var rt = new RectTransform();
            rt.go = go;
            rt.localPosition = localPosition;
            rt.localRotation = localRotation;
            rt.localScale = localScale;
            rt.parentRaw = parentRaw;
            if (!(parentRaw is null))
                parentRaw.children[parentRaw.children.IndexOf(this)] = rt;
            rt.children.AddRange(children);
            foreach (Transform c in children)
                c.parentRaw = rt;
            go.components[go.components.IndexOf(this)] = rt;
            go.transform = rt;
            destroyed = true;
            return rt;
        }
    }

    public class RectTransform : Transform
    {
        public enum Edge { Left, Right, Top, Bottom }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        internal Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// In this stub the anchored position is just the local x and y, whatever the anchors; in
        /// Unity the two differ by the anchor point's offset within the parent's rectangle, unless
        /// that point lies at the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                if (parentRaw is RectTransform p)
                {
                    Rect pr = p.rect;
                    size = new Vector2(size.x + (anchorMax.x - anchorMin.x) * pr.width, size.y + (anchorMax.y - anchorMin.y) * pr.height);
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return new Vector2(anchoredPosition.x - sizeDelta.x * pivot.x, anchoredPosition.y - sizeDelta.y * pivot.y); }
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += new Vector2(d.x * (1f - pivot.x), d.y * (1f - pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { return new Vector2(anchoredPosition.x + sizeDelta.x * (1f - pivot.x), anchoredPosition.y + sizeDelta.y * (1f - pivot.y)); }
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += new Vector2(d.x * pivot.x, d.y * pivot.y);
            }
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool vertical = edge == Edge.Top || edge == Edge.Bottom, far = edge == Edge.Top || edge == Edge.Right;
            float a = far ? 1f : 0f;
            if (vertical)
            {
                anchorMin = new Vector2(anchorMin.x, a);
                anchorMax = new Vector2(anchorMax.x, a);
                sizeDelta = new Vector2(sizeDelta.x, size);
                anchoredPosition = new Vector2(anchoredPosition.x, far ? -inset - size * (1f - pivot.y) : inset + size * pivot.y);
            }
            else
            {
                anchorMin = new Vector2(a, anchorMin.y);
                anchorMax = new Vector2(a, anchorMax.y);
                sizeDelta = new Vector2(size, sizeDelta.y);
                anchoredPosition = new Vector2(far ? -inset - size * (1f - pivot.x) : inset + size * pivot.x, anchoredPosition.y);
            }
        }
    }
}
