// Stand-in for the Unity engine (UnityEngine.Transform, UnityEngine.RectTransform): plain headless version for this project.
// Plain math: world position = parent position + parent scale * local position; rotations add up as Euler angles
// (positions are not rotated). A RectTransform's anchoredPosition is its localPosition measured from its anchor point.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a parent link and a children list that AttachTo changes together, and works out each
    /// world value by walking up the parent chain on every read, with nothing cached. SetParent
    /// records world position, angles and scale, then reattaches. When worldPositionStays is set,
    /// it writes those values back as local ones, dividing the scale by the new parent's
    /// lossyScale, where a zero axis gives 0. A parent that is this transform or one of its
    /// descendants is ignored, and so is the current parent.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentValue;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentValue != null)
                {
                    t = t.parentValue;
                }
                return t;
            }
        }

        public int childCount => children.Count;

        public Vector3 lossyScale => parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale);

        public Vector3 position
        {
            get => parentValue == null ? localPosition : parentValue.TransformPoint(localPosition);
            set => localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 eulerAngles
        {
            get => parentValue == null ? localEulerAngles : parentValue.eulerAngles + localEulerAngles;
            set => localEulerAngles = parentValue == null ? value : value - parentValue.eulerAngles;
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(eulerAngles);
            set => eulerAngles = value.eulerAngles;
        }

        public Vector3 TransformPoint(Vector3 p) => position + Vector3.Scale(lossyScale, p);

        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 d = p - position;
            return new Vector3(s.x == 0f ? 0f : d.x / s.x, s.y == 0f ? 0f : d.y / s.y, s.z == 0f ? 0f : d.z / s.z);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentValue || (parent != null && parent.IsChildOf(this)))
            {
                return;
            }
            GameObject go = gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 pos = position;
            Vector3 euler = eulerAngles;
            Vector3 scale = lossyScale;
            AttachTo(parent);
            if (worldPositionStays)
            {
                position = pos;
                eulerAngles = euler;
                Vector3 ps = parentValue == null ? Vector3.one : parentValue.lossyScale;
                localScale = new Vector3(ps.x == 0f ? 0f : scale.x / ps.x, ps.y == 0f ? 0f : scale.y / ps.y, ps.z == 0f ? 0f : scale.z / ps.z);
            }
            Engine.ActiveChanged(go, wasActive);
        }

        // Moves this transform under parent (last sibling) without any other bookkeeping.
        internal void AttachTo(Transform parent)
        {
            parentValue?.children.Remove(this);
            parentValue = parent;
            parent?.children.Add(this);
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentValue)
            {
                if (t == parent)
                {
                    return true;
                }
            }
            return false;
        }

        public Transform GetChild(int index) => children[index];

        // "a/b/c" looks down from this transform by child names.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.children)
                {
                    if (!child.destroyed && child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        /// <summary>
        /// A root gives 0 here, while Unity gives its index among the scene's root objects;
        /// likewise SetSiblingIndex does nothing on a root, where Unity would reorder the roots.
        /// </summary>
        public int GetSiblingIndex() => parentValue == null ? 0 : parentValue.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (parentValue == null)
            {
                return;
            }
            List<Transform> list = parentValue.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // The object's path from its root, e.g. "Canvas/Panel/Label".
        internal string Path => parentValue == null ? gameObject.name : parentValue.Path + "/" + gameObject.name;

        // A name, or the end of a path ("Panel/Label"). A part may end in [i] to mean the i-th (from 0) of the
        // siblings of that name, as a list's copies all have one name: "Item(Clone)[1]/Label".
        internal bool Matches(string nameOrPath)
        {
            string[] parts = nameOrPath.TrimStart('/').Split('/');
            Transform t = this;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || !t.MatchesPart(parts[i]))
                {
                    return false;
                }
                t = t.parentValue;
            }
            return true;
        }

        private bool MatchesPart(string part)
        {
            int open = part.LastIndexOf('[');
            if (open <= 0 || !part.EndsWith("]") || !int.TryParse(part.Substring(open + 1, part.Length - open - 2), out int index))
            {
                return gameObject.name == part;
            }
            string name = part.Substring(0, open);
            if (gameObject.name != name)
            {
                return false;
            }
            int same = 0;
            foreach (Transform sibling in parentValue != null ? parentValue.children : new List<Transform> { this })
            {
                if (sibling == this)
                {
                    return same == index;
                }
                if (sibling.gameObject.name == name)
                {
                    same++;
                }
            }
            return false;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                if (parentValue is RectTransform p)
                {
                    Rect pr = p.rect;
                    size += new Vector2((anchorMax.x - anchorMin.x) * pr.width, (anchorMax.y - anchorMin.y) * pr.height);
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        // The point in the parent's space that anchoredPosition is measured from.
        private Vector2 AnchorPoint
        {
            get
            {
                if (!(parentValue is RectTransform p))
                {
                    return Vector2.zero;
                }
                Rect pr = p.rect;
                float ax = anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x;
                float ay = anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y;
                return new Vector2(pr.x + ax * pr.width, pr.y + ay * pr.height);
            }
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorPoint;
            set
            {
                Vector2 p = AnchorPoint + value;
                localPosition = new Vector3(p.x, p.y, localPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector3(a.x, a.y, localPosition.z);
            }
            set
            {
                anchoredPosition = value;
                localPosition = new Vector3(localPosition.x, localPosition.y, value.z);
            }
        }
    }
}
