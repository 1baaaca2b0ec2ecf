// Stand-in for the Unity engine (Object.Instantiate): plain headless version for this project.
// Copies the GameObject tree with its components' serialized fields (Unity's rule, for the game's classes and the
// stand-in's alike); references into the copied tree point at the copies, others are kept. Events start empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        /// <summary>
        /// Serializable class values nested deeper than this are shared with the original instead
        /// of copied, unlike Unity, which stops serializing at ten levels and leaves deeper values
        /// out of the copy.
        /// </summary>
        private const int MaxDepth = 7;

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, (Vector3 pos, Quaternion rot)? place)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return CopyAsset(original);
            }
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, map);
                    if (from is Behaviour b)
                    {
                        ((Behaviour)pair.Value).enabledValue = b.enabledValue;
                    }
                    Serialization.ApplyDefaults(pair.Value);
                }
            }
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    Serialization.WireCopy(from, (Component)pair.Value);
                }
            }
            Transform t = copy.transform;
            if (parent != null)
            {
                Vector3 worldPos = source.transform.position;
                t.AttachTo(parent);
                if (worldPositionStays)
                {
                    t.position = worldPos;
                }
            }
            if (place.HasValue)
            {
                t.position = place.Value.pos;
                t.rotation = place.Value.rot;
            }
            copy.stored = false;
            Engine.ActivateTree(copy);
            return map[original];
        }

        private static Object CopyAsset(Object original)
        {
            // MemberwiseClone makes a shallow copy, so arrays, lists and nested class objects in
            // the clone are the same instances as in the original, unlike Unity, where
            // instantiating an asset such as a ScriptableObject duplicates its serialized data.
            var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            copy.instanceId = Object.NextId();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // Makes the objects and components (fields are filled afterwards, once every copy exists).
        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { stored = parent == null };
            go.activeSelfValue = source.activeSelfValue;
            go.layer = source.layer;
            go.hideFlags = source.hideFlags;
            go.transform.AttachTo(parent);
            map[source] = go;
            map[source.transform] = go.transform;
            CopyTransform(source.transform, go.transform);
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    map[c] = go.AddComponentRaw(c.GetType());
                }
            }
            foreach (Transform child in source.transform.children)
            {
                if (!child.destroyed)
                {
                    CopyTree(child.gameObject, go.transform, map);
                }
            }
            return go;
        }

        private static void CopyTransform(Transform from, Transform to)
        {
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform a && to is RectTransform b)
            {
                b.anchorMin = a.anchorMin;
                b.anchorMax = a.anchorMax;
                b.pivot = a.pivot;
                b.sizeDelta = a.sizeDelta;
            }
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Serialization.AllFields(from.GetType()))
            {
                if (Serialization.IsSerialized(f))
                {
                    f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Delegate _:
                    return null;
            }
            Type t = value.GetType();
            if (t.IsValueType && !Serialization.IsCustomSerializable(t))
            {
                return value;
            }
            if (IsUnityEvent(t))
            {
                // Listeners added at run time belong to the original only; a persistent call goes to the copied target.
                var copy = (Events.UnityEventBase)Serialization.New(t);
                foreach (Delegate call in ((Events.UnityEventBase)value).persistentCalls)
                {
                    copy.persistentCalls.Add(call.Target is Object target && map.TryGetValue(target, out Object mapped)
                        ? Delegate.CreateDelegate(call.GetType(), mapped, call.Method) : call);
                }
                return copy;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (depth < MaxDepth && Serialization.IsCustomSerializable(t))
            {
                object copy = t.IsValueType ? value : Serialization.New(t);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        private static bool IsUnityEvent(Type t)
        {
            for (; t != null; t = t.BaseType)
            {
                if (t.FullName == "UnityEngine.Events.UnityEventBase")
                {
                    return true;
                }
            }
            return false;
        }
    }
}
