// Stand-in for the Unity engine (serialization and the scene/prefab builder): plain headless version for this project.
// Serialized fields (public or [SerializeField]) get Unity's defaults; the builder makes the objects a scene or
// prefab would hold: null references of engine-object types get a child object or a blank placeholder asset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        private const int MaxDepth = 7;
        private const int WireDepth = 3;
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();
        // Components a scene or prefab holds past the wiring depth (or added by start/ to a plain object), their own
        // references not made yet. In Unity a prefab is whole: a copy of one (Instantiate) is wired then.
        private static readonly ConditionalWeakTable<Component, object> s_Unwired = new ConditionalWeakTable<Component, object>();
        internal static readonly Dictionary<Type, Dictionary<string, object>> overrides = new Dictionary<Type, Dictionary<string, object>>();
        // What start/ says a scene or prefab holds beyond the wiring: more components on a field's object, and the
        // number of elements of an array or list of components (EngineHost.AddComponents, SetElementCount).
        internal static readonly List<KeyValuePair<Type, KeyValuePair<string, Type[]>>> extraComponents = new List<KeyValuePair<Type, KeyValuePair<string, Type[]>>>();
        internal static readonly List<KeyValuePair<Type, KeyValuePair<string, int>>> elementCounts = new List<KeyValuePair<Type, KeyValuePair<string, int>>>();
        // The serialized values of each element's component, set by start/ (EngineHost.SetElementCount with a fill).
        internal static readonly List<KeyValuePair<Type, KeyValuePair<string, Action<Component, int>>>> elementFills = new List<KeyValuePair<Type, KeyValuePair<string, Action<Component, int>>>>();
        // The controller states of the Animator made for a field (EngineHost.SetAnimatorStates).
        internal static readonly List<KeyValuePair<Type, KeyValuePair<string, string[]>>> animatorStates = new List<KeyValuePair<Type, KeyValuePair<string, string[]>>>();
        // The controller transitions on parameters of the Animator made for a field (EngineHost.SetAnimatorTransitions).
        internal static readonly List<KeyValuePair<Type, KeyValuePair<string, string[]>>> animatorTransitions = new List<KeyValuePair<Type, KeyValuePair<string, string[]>>>();
        // Fields that refer to another field's object (EngineHost.ShareObject): owner type, field, the other field.
        internal static readonly List<KeyValuePair<Type, KeyValuePair<string, string>>> sharedObjects = new List<KeyValuePair<Type, KeyValuePair<string, string>>>();
        // Children that start/ says the object made for a field holds (EngineHost.AddChildren).
        internal static readonly List<ChildSet> childSets = new List<ChildSet>();
        // Values that start/ gives the object made for a field once it is built (EngineHost.FillObject).
        internal static readonly List<KeyValuePair<Type, KeyValuePair<string, Action<GameObject>>>> objectFills = new List<KeyValuePair<Type, KeyValuePair<string, Action<GameObject>>>>();

        internal sealed class ChildSet
        {
            public Type OwnerType;
            public string FieldName;
            public Type ChildType;
            public int Count;
            public Action<Component, int> Fill;
        }

        internal static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        // The engine's own base classes, whose fields are the stand-in's bookkeeping.
        internal static bool IsCoreBase(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);

        // Every instance field of the type and its bases, except the core bookkeeping.
        internal static List<FieldInfo> AllFields(Type type)
        {
            if (!s_Fields.TryGetValue(type, out List<FieldInfo> list))
            {
                list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && !IsCoreBase(t); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(Declared));
                }
                s_Fields[type] = list;
            }
            return list;
        }

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && CanSerialize(f.FieldType, true);

        // [Serializable] classes and structs of the game (not System ones, not engine objects, not generic).
        internal static bool IsCustomSerializable(Type t) =>
            t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !t.IsPrimitive && !t.IsEnum &&
            !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) &&
            !(t.Namespace ?? "").StartsWith("System");

        private static bool CanSerialize(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngineType(t))
            {
                return true;
            }
            if (allowCollection && t.IsArray)
            {
                return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType(), false);
            }
            if (allowCollection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return CanSerialize(t.GetGenericArguments()[0], false);
            }
            return IsCustomSerializable(t);
        }

        internal static object New(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (Exception)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        internal static void ApplyDefaults(object obj) => ApplyDefaults(obj, 0);

        private static void ApplyDefaults(object obj, int depth)
        {
            foreach (FieldInfo f in AllFields(obj.GetType()))
            {
                if (!IsSerialized(f))
                {
                    continue;
                }
                Type ft = f.FieldType;
                object value = f.GetValue(obj);
                if (value != null)
                {
                    if (depth < MaxDepth && IsCustomSerializable(ft) && !ft.IsValueType)
                    {
                        ApplyDefaults(value, depth + 1);
                    }
                    else if (depth < MaxDepth && value is IList list)
                    {
                        // A serialized array or list never holds null for a [Serializable] class (new Status[2]).
                        Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i] == null && IsCustomSerializable(et) && !et.IsAbstract)
                            {
                                object made = New(et);
                                ApplyDefaults(made, depth + 1);
                                list[i] = made;
                            }
                        }
                    }
                    continue;
                }
                if (ft == typeof(string))
                {
                    f.SetValue(obj, "");
                }
                else if (ft.IsArray)
                {
                    f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    f.SetValue(obj, Activator.CreateInstance(ft));
                }
                else if (depth < MaxDepth && IsCustomSerializable(ft) && !ft.IsAbstract)
                {
                    object made = New(ft);
                    ApplyDefaults(made, depth + 1);
                    f.SetValue(obj, made);
                }
            }
        }

        // The values start/ set with EngineHost.SetSerialized.
        private static void ApplyOverrides(Component c)
        {
            foreach (KeyValuePair<Type, Dictionary<string, object>> entry in overrides)
            {
                if (!entry.Key.IsInstanceOfType(c))
                {
                    continue;
                }
                foreach (KeyValuePair<string, object> field in entry.Value)
                {
                    FieldInfo f = AllFields(c.GetType()).Find(x => x.Name == field.Key);
                    if (f != null)
                    {
                        f.SetValue(c, field.Value);
                    }
                    else
                    {
                        Debug.LogError("SetSerialized: " + c.GetType().Name + " has no field " + field.Key);
                    }
                }
            }
        }

        // A copy (Instantiate) of a component a scene or prefab holds unwired gets its references made now.
        internal static void WireCopy(Component original, Component copy)
        {
            if (s_Unwired.TryGetValue(original, out _))
            {
                Wire(copy, 0);
            }
        }

        // A stored (not live) root object holding rootType, wired as a scene or prefab would be.
        internal static GameObject BuildStored(string name, Type rootType)
        {
            var go = new GameObject(name) { stored = true };
            if (go.AddComponentQuietly(rootType) != null)
            {
                WireObject(go, 0);
            }
            return go;
        }

        private static void WireObject(GameObject go, int depth)
        {
            foreach (Component c in go.components.ToArray())
            {
                AddOwnComponents(c, go);
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Transform))
                {
                    ApplyOverrides(c);
                    Wire(c, depth);
                    s_Unwired.Remove(c);
                }
            }
        }

        private static void Wire(Component c, int depth)
        {
            var shared = new List<KeyValuePair<FieldInfo, string>>();
            foreach (FieldInfo f in AllFields(c.GetType()))
            {
                Type ft = f.FieldType;
                if (IsSerialized(f) && (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    WireElements(c, f, depth);
                    continue;
                }
                if (IsSerialized(f) && IsCustomSerializable(ft) && !ft.IsValueType && f.GetValue(c) != null)
                {
                    var group = new GameObject(f.Name);
                    group.transform.AttachTo(c.transform);
                    WireNested(group, f.GetValue(c), depth);
                    continue;
                }
                if (!IsSerialized(f) || !typeof(Object).IsAssignableFrom(ft) || !Object.IsNull((Object)f.GetValue(c)))
                {
                    continue;
                }
                if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                {
                    // A toggle's group, as in the engine, is none unless start/ gives one.
                    if ((ft.IsAbstract && ft != typeof(Transform)) || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour) ||
                        ft == typeof(UI.ToggleGroup))
                    {
                        continue;
                    }
                    string with = Given(sharedObjects, c, f.Name);
                    if (with != null)
                    {
                        shared.Add(new KeyValuePair<FieldInfo, string>(f, with));
                        continue;
                    }
                    var child = new GameObject(f.Name);
                    child.transform.AttachTo(c.transform);
                    AddExtraComponents(c, f.Name, child);
                    foreach (ChildSet set in childSets)
                    {
                        if (set.OwnerType.IsInstanceOfType(c) && set.FieldName == f.Name)
                        {
                            AddChildren(child, set, depth + 1);
                        }
                    }
                    if (ft == typeof(GameObject) || typeof(Transform).IsAssignableFrom(ft))
                    {
                        f.SetValue(c, ft == typeof(GameObject) ? (object)child : child.transform);
                        // Components start/ added to this object are wired as well.
                        if (child.components.Count > 1 && depth + 1 < WireDepth)
                        {
                            WireObject(child, depth + 1);
                        }
                    }
                    else
                    {
                        // A component start/ added there that is of the field's type (such as the subclass a prefab
                        // holds in a field typed by its base class) is the one the field refers to.
                        Component made = child.GetComponent(ft) ?? child.AddComponentQuietly(ft);
                        f.SetValue(c, made);
                        if (depth + 1 < WireDepth)
                        {
                            WireObject(child, depth + 1);
                        }
                        else
                        {
                            ApplyOverrides(made);
                            s_Unwired.AddOrUpdate(made, null);
                        }
                        if (made is Animator animator)
                        {
                            animator.stateChain = Given(animatorStates, c, f.Name) ?? animator.stateChain;
                            animator.parameterStates = Given(animatorTransitions, c, f.Name) ?? animator.parameterStates;
                        }
                    }
                    foreach (KeyValuePair<Type, KeyValuePair<string, Action<GameObject>>> fill in objectFills)
                    {
                        if (fill.Key.IsInstanceOfType(c) && fill.Value.Key == f.Name)
                        {
                            fill.Value.Value(child);
                        }
                    }
                }
                else if (!ft.IsAbstract)
                {
                    f.SetValue(c, Placeholder(ft, f.Name));
                }
            }
            foreach (KeyValuePair<FieldInfo, string> pair in shared)
            {
                WireShared(c, pair.Key, pair.Value, depth);
            }
        }

        // A [Serializable] class the component holds (a group of references, such as a page's labels and buttons): its
        // references get objects as the component's own do, named after its fields (an array or list: the count start/
        // gave, field0, field1...) under an object named after the class's field. start/ names its fields under that
        // class's type.
        private static void WireNested(GameObject parent, object nested, int depth)
        {
            foreach (FieldInfo f in AllFields(nested.GetType()))
            {
                Type ft = f.FieldType;
                bool isList = ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
                Type et = !isList ? ft : ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                if (!IsSerialized(f) || !typeof(Object).IsAssignableFrom(et) || (et.IsAbstract && et != typeof(Transform)) ||
                    (!isList && !Object.IsNull((Object)f.GetValue(nested))))
                {
                    continue;
                }
                int count = !isList ? 1 : Given(elementCounts, nested, f.Name);
                if (count == 0)
                {
                    continue;
                }
                var items = Array.CreateInstance(et, count);
                for (int i = 0; i < count; i++)
                {
                    string name = isList ? f.Name + i : f.Name;
                    if (!(et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et)))
                    {
                        items.SetValue(Placeholder(et, name), i);
                        continue;
                    }
                    var child = new GameObject(name);
                    child.transform.AttachTo(parent.transform);
                    AddExtraComponents(nested, f.Name, child);
                    Component made = et == typeof(GameObject) ? null : typeof(Transform).IsAssignableFrom(et) ? child.transform : child.AddComponentQuietly(et);
                    items.SetValue(et == typeof(GameObject) ? (object)child : made, i);
                    if (depth + 1 < WireDepth)
                    {
                        WireObject(child, depth + 1);
                    }
                    else if (made != null && !(made is Transform))
                    {
                        s_Unwired.AddOrUpdate(made, null);
                    }
                }
                f.SetValue(nested, !isList ? items.GetValue(0) : ft.IsArray ? items : Activator.CreateInstance(ft, items));
            }
        }

        // An array or list of components that start/ gave a count: that many wired children, named field0, field1...
        private static void WireElements(Component c, FieldInfo f, int depth)
        {
            Type et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
            int count = Given(elementCounts, c, f.Name);
            if (count == 0 || !typeof(Object).IsAssignableFrom(et) || et.IsAbstract)
            {
                return;
            }
            var items = Array.CreateInstance(et, count);
            for (int i = 0; i < count; i++)
            {
                // An array of assets (Sprite[]...) gets blank placeholders.
                if (!(et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et)))
                {
                    items.SetValue(Placeholder(et, f.Name + i), i);
                    continue;
                }
                var child = new GameObject(f.Name + i);
                child.transform.AttachTo(c.transform);
                AddExtraComponents(c, f.Name, child);
                if (et == typeof(GameObject))
                {
                    items.SetValue(child, i);
                    continue;
                }
                Component made = typeof(Transform).IsAssignableFrom(et) ? child.transform : child.AddComponentQuietly(et);
                items.SetValue(made, i);
                if (depth + 1 < WireDepth)
                {
                    WireObject(child, depth + 1);
                }
                else if (!(made is Transform))
                {
                    s_Unwired.AddOrUpdate(made, null);
                }
                Given(elementFills, c, f.Name)?.Invoke(made, i);
            }
            f.SetValue(c, f.FieldType.IsArray ? items : Activator.CreateInstance(f.FieldType, items));
        }

        // A field that start/ says refers to the object of another field of the same component (EngineHost.ShareObject):
        // that object, with a component of the field's type added if it has none. "a.b" is the object of field b of the
        // component in field a; "" is the component's own object.
        private static void WireShared(Component c, FieldInfo f, string withField, int depth)
        {
            object value = c;
            foreach (string name in withField.Split('.', StringSplitOptions.RemoveEmptyEntries))
            {
                value = value is Component vc && !Object.IsNull(vc) ? AllFields(vc.GetType()).Find(x => x.Name == name)?.GetValue(vc) : null;
            }
            GameObject go = value as GameObject ?? (value is Component oc && !Object.IsNull(oc) ? oc.gameObject : null);
            if (go == null)
            {
                Debug.LogError("ShareObject: " + c.GetType().Name + "." + withField + " holds no object for " + f.Name);
                return;
            }
            Type ft = f.FieldType;
            if (ft == typeof(GameObject))
            {
                f.SetValue(c, go);
                return;
            }
            if (typeof(Transform).IsAssignableFrom(ft))
            {
                f.SetValue(c, go.transform);
                return;
            }
            Component made = go.GetComponent(ft);
            if (made == null)
            {
                made = go.AddComponentQuietly(ft);
                ApplyOverrides(made);
                if (depth + 1 < WireDepth)
                {
                    Wire(made, depth + 1);
                }
                else
                {
                    s_Unwired.AddOrUpdate(made, null);
                }
            }
            f.SetValue(c, made);
        }

        // The components start/ said an object holding that component holds too (EngineHost.AddComponents without a
        // field); an Animator among them gets the controller given for the component's own object.
        private static void AddOwnComponents(Component c, GameObject go)
        {
            foreach (KeyValuePair<Type, KeyValuePair<string, Type[]>> extra in extraComponents)
            {
                if (extra.Value.Key != null || !extra.Key.IsInstanceOfType(c))
                {
                    continue;
                }
                foreach (Type t in extra.Value.Value)
                {
                    if (go.GetComponent(t) == null && go.AddComponentQuietly(t) is Animator animator)
                    {
                        animator.stateChain = Given(animatorStates, c, null) ?? animator.stateChain;
                        animator.parameterStates = Given(animatorTransitions, c, null) ?? animator.parameterStates;
                    }
                }
            }
        }

        // The components start/ added to the object (or each element's object) made for that field.
        private static void AddExtraComponents(object c, string fieldName, GameObject child)
        {
            foreach (KeyValuePair<Type, KeyValuePair<string, Type[]>> extra in extraComponents)
            {
                if (extra.Key.IsInstanceOfType(c) && extra.Value.Key == fieldName)
                {
                    foreach (Type t in extra.Value.Value)
                    {
                        Component added = child.AddComponentQuietly(t);
                        if (added != null)
                        {
                            s_Unwired.AddOrUpdate(added, null);
                        }
                    }
                }
            }
        }

        // The children named field0, field1... under a field's object, each with its component, wired.
        private static void AddChildren(GameObject parent, ChildSet set, int depth)
        {
            for (int i = 0; i < set.Count; i++)
            {
                var child = new GameObject(parent.name + i);
                child.transform.AttachTo(parent.transform);
                Component made = child.AddComponentQuietly(set.ChildType);
                if (depth + 1 < WireDepth)
                {
                    WireObject(child, depth + 1);
                }
                else
                {
                    s_Unwired.AddOrUpdate(made, null);
                }
                set.Fill?.Invoke(made, i);
            }
        }

        // The last value start/ gave for that field of a component (or [Serializable] class) of that type, else default.
        private static T Given<T>(List<KeyValuePair<Type, KeyValuePair<string, T>>> given, object owner, string fieldName) =>
            given.FindLast(e => e.Key.IsInstanceOfType(owner) && e.Value.Key == fieldName).Value.Value;

        // A blank asset (Sprite, Texture2D, Material, Font, AudioClip, TextAsset, ...).
        internal static Object Placeholder(Type type, string name)
        {
            var asset = (Object)New(type);
            if (asset.instanceId == 0)
            {
                asset.instanceId = Object.NextId();
            }
            asset.name = name;
            ApplyDefaults(asset);
            // A material asset of a scene or prefab holds its texture (what UV scrolls and tiling read).
            if (asset is Material material)
            {
                material.mainTexture = (Texture)Placeholder(typeof(Texture2D), name);
            }
            return asset;
        }
    }
}
