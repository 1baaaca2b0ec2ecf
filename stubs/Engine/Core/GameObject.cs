// Stand-in for the Unity engine (UnityEngine.GameObject): plain headless version for this project.
// Every GameObject here has a RectTransform (this is a UI game); AddComponent runs Awake/OnEnable when active.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool dontDestroyOnLoad;
        // A root kept out of the world: a prefab template in storage, or a tree being built or copied.
        internal bool stored;
        internal string sceneName = Engine.activeSceneName;

        /// <summary>
        /// A plain field in this stub, without the 0 to 31 range check that Unity applies when the
        /// layer is set.
        /// </summary>
        public int layer;

        public GameObject() : this("GameObject")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            var t = new RectTransform();
            t.gameObject = this;
            components.Add(t);
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public GameObject gameObject => this;

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed)
                {
                    return false;
                }
                for (Transform t = transform; t != null; t = t.parentValue)
                {
                    GameObject go = t.gameObject;
                    if (!go.activeSelfValue || (t.parentValue == null && go.stored))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value || destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfValue = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            Component c = AddComponentQuietly(componentType);
            if (c != null)
            {
                Engine.WakeUp(c);
            }
            return c;
        }

        // Adds the component (and its [RequireComponent] ones) with serialization defaults, without Awake.
        internal Component AddComponentQuietly(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return transform;
            }
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: cannot add " + componentType.FullName);
                return null;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null && !t.IsAbstract)
                    {
                        AddComponentQuietly(t);
                    }
                }
            }
            Component c = AddComponentRaw(componentType);
            Serialization.ApplyDefaults(c);
            return c;
        }

        // Only creates and attaches the component (used by the copier, which fills the fields itself).
        internal Component AddComponentRaw(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
            }
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public T[] GetComponents<T>() => components.FindAll(c => !c.destroyed && c is T).ConvertAll(c => (T)(object)c).ToArray();

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<Component>();
            CollectInChildren(this, typeof(T), includeInactive, list);
            return list.ConvertAll(c => (T)(object)c).ToArray();
        }

        private static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (go.destroyed || (!includeInactive && !go.activeInHierarchy))
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    list.Add(c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                CollectInChildren(child.gameObject, type, includeInactive, list);
            }
        }

        // Calls the named method on every MonoBehaviour of this object (with or without the argument).
        internal void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    received |= Engine.CallByName(mb, methodName, value, out _);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Active objects with that name (or whose path ends with that "a/b" path), the first made first.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects)
            {
                if (!go.destroyed && go.activeInHierarchy && go.transform.Matches(name))
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // Unity's primitives also get a MeshFilter with the shape's mesh and a matching
            // collider; this stub adds only the MeshRenderer.
            go.AddComponent<MeshRenderer>();
            return go;
        }
    }
}
