// Stand-in for the Unity engine (serialization and the scene/prefab builder): plain headless version for this project.
// Serialized fields (public or [SerializeField]) get Unity's defaults; the builder makes the objects a scene or
// prefab would hold: null references of engine-object types get a child object or a blank placeholder asset.
using System;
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
        internal static readonly Dictionary<Type, Dictionary<string, object>> overrides = new Dictionary<Type, Dictionary<string, object>>();
        // What start/ says a scene or prefab holds beyond the wiring: more components on a field's object, and the
        // number of elements of an array or list of components (EngineHost.AddComponents, SetElementCount).
        internal static readonly List<KeyValuePair<Type, KeyValuePair<string, Type[]>>> extraComponents = new List<KeyValuePair<Type, KeyValuePair<string, Type[]>>>();
        internal static readonly List<KeyValuePair<Type, KeyValuePair<string, int>>> elementCounts = new List<KeyValuePair<Type, KeyValuePair<string, int>>>();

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
                if (!(c is Transform))
                {
                    ApplyOverrides(c);
                    Wire(c, depth);
                }
            }
        }

        private static void Wire(Component c, int depth)
        {
            foreach (FieldInfo f in AllFields(c.GetType()))
            {
                Type ft = f.FieldType;
                if (IsSerialized(f) && (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    WireElements(c, f, depth);
                    continue;
                }
                if (!IsSerialized(f) || !typeof(Object).IsAssignableFrom(ft) || !Object.IsNull((Object)f.GetValue(c)))
                {
                    continue;
                }
                if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                {
                    if ((ft.IsAbstract && ft != typeof(Transform)) || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour))
                    {
                        continue;
                    }
                    var child = new GameObject(f.Name);
                    child.transform.AttachTo(c.transform);
                    foreach (KeyValuePair<Type, KeyValuePair<string, Type[]>> extra in extraComponents)
                    {
                        if (extra.Key.IsInstanceOfType(c) && extra.Value.Key == f.Name)
                        {
                            foreach (Type t in extra.Value.Value)
                            {
                                child.AddComponentQuietly(t);
                            }
                        }
                    }
                    if (ft == typeof(GameObject))
                    {
                        f.SetValue(c, child);
                    }
                    else if (typeof(Transform).IsAssignableFrom(ft))
                    {
                        f.SetValue(c, child.transform);
                    }
                    else
                    {
                        Component made = child.AddComponentQuietly(ft);
                        f.SetValue(c, made);
                        if (depth + 1 < WireDepth)
                        {
                            WireObject(child, depth + 1);
                        }
                        else
                        {
                            ApplyOverrides(made);
                        }
                    }
                }
                else if (!ft.IsAbstract)
                {
                    f.SetValue(c, Placeholder(ft, f.Name));
                }
            }
        }

        // An array or list of components that start/ gave a count: that many wired children, named field0, field1...
        private static void WireElements(Component c, FieldInfo f, int depth)
        {
            Type et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
            int count = elementCounts.FindLast(e => e.Key.IsInstanceOfType(c) && e.Value.Key == f.Name).Value.Value;
            if (count == 0 || !(et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et)) || et.IsAbstract)
            {
                return;
            }
            var items = Array.CreateInstance(et, count);
            for (int i = 0; i < count; i++)
            {
                var child = new GameObject(f.Name + i);
                child.transform.AttachTo(c.transform);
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
            }
            f.SetValue(c, f.FieldType.IsArray ? items : Activator.CreateInstance(f.FieldType, items));
        }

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
            return asset;
        }
    }
}
