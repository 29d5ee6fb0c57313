// Part of the stand-in for the Unity engine, written from what the game's scripts call.
// Instantiate: clones a hierarchy and copies the serialized fields, pointing inner references at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (original is null || !original.Alive) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(src, null, map);   // the root stays inactive while it is built
            foreach (var kv in map)
                if (kv.Key is Component c) CopyFields(c, kv.Value, c.GetType(), map, 0);
            root.name = src.name + "(Clone)";

            Transform t = root.transform, st = src.transform;
            if (pos.HasValue)
            {
                t.SetParentRaw(parent);
                t.position = pos.Value;
                t.rotation = rot ?? Quaternion.identity;
            }
            else if (parent == null || worldSpace)
            {
                t.m_LocalPosition = st.position; t.m_LocalRotation = st.rotation; t.m_LocalScale = st.lossyScale;
                if (parent != null) t.SetParent(parent, true);
            }
            else t.SetParentRaw(parent);

            root.activeFlag = src.activeFlag;
            if (root.activeInHierarchy) Runtime.Activate(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name, parent, src._transform is RectTransform) { layer = src.layer, tag = src.tag };
            dst.activeFlag = parent != null && src.activeFlag;
            map[src] = dst;
            map[src._transform] = dst._transform;
            foreach (var c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var k = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(k);
                Runtime.ComponentAdded(k);
                map[c] = k;
            }
            foreach (var child in src._transform.children.ToArray()) CloneTree(child.go, dst._transform, map);
            return dst;
        }

        internal static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) f.SetValue(dst, Clone(f.GetValue(src), map, depth));
        }

        static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType);

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
            return !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false)
                && !(t.Namespace ?? "").StartsWith("System") && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object Clone(object v, Dictionary<object, object> map, int depth)
        {
            // A null stays null here; Unity's serializer keeps no null for plain serializable
            // classes, arrays or lists, so the clone gets a default-built object or an empty
            // collection there.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (depth > 10) return null;
            // CloneFor keeps runtime listeners whose target is an engine object; Unity copies only
            // the listeners saved as persistent calls and none added with AddListener.
            if (v is UnityEventBase e) return e.CloneFor(map);
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Clone(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in list) n.Add(Clone(x, map, depth + 1));
                return n;
            }
            if (!IsSerializable(t)) return v;
            object copy = t.IsValueType ? v : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, t, map, depth + 1);
            return copy;
        }
    }
}
