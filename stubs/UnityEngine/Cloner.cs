// Stand-in for the Unity engine (not rebuilt): the serializer's part: Instantiate's tree copy and AddComponent's field defaults
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(object) };

        // Fields Unity would serialize: public or [SerializeField], not static/readonly/const/[NonSerialized], of a serializable type.
        internal static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (var x = t; x != null && Array.IndexOf(engineBases, x) < 0; x = x.BaseType)
                foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                        list.Add(f);
            return fieldCache[t] = list.ToArray();
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Nested containers such as int[][] or List<int[]> pass this check and get copied
            // here, though Unity's serializer skips jagged arrays and nested container types.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (IsList(t)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : null;

        internal static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map != null && map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                    return arr;
                case UnityEventBase e: return e.CloneWith(map);
                case IList l when IsList(v.GetType()):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(Copy(x, map));
                    return nl;
            }
            // A struct is returned as a whole boxed copy, so any list, array or plain object
            // inside it stays shared with the original, whereas Unity's serializer gives the clone
            // its own.
            if (v.GetType().IsValueType) return v;
            var n = New(v.GetType());
            if (n != null) CopyFields(v, n, map);
            return n;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map));
        }

        // Null serialized fields become what Unity's serializer makes of them: "", empty arrays and lists, new plain objects.
        internal static void Fill(object o, int depth)
        {
            // Filling stops below depth 7 here, which is shallower than the depth limit of 10 in
            // Unity's serializer.
            if (depth > 7) return;
            foreach (var f in Fields(o.GetType()))
            {
                var t = f.FieldType;
                if (t.IsValueType || typeof(Object).IsAssignableFrom(t)) continue;
                var v = f.GetValue(o);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if ((v = New(t)) == null) continue;
                    f.SetValue(o, v);
                }
                if (!(v is string) && !(v is IEnumerable) && !(v is UnityEventBase)) Fill(v, depth + 1);
            }
        }

        // A root clone at the original's world place, woken unless a scene is being built.
        internal static Object Instantiate(Object original)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.go;
            if (srcGo == null)
            {
                var o = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, o, null);
                o.m_name = original.m_name + "(Clone)";
                return o;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component s, Component d)>();
            GameObject Clone(GameObject s, Transform p)
            {
                var d = new GameObject(s.m_name) { tag = s.tag, layer = s.layer, m_active = s.m_active };
                if (s.tr is RectTransform) d.UseRect();
                map[s] = d;
                map[s.tr] = d.tr;
                d.tr.CopyLocal(s.tr);
                if (p != null) d.tr.Reparent(p);
                foreach (var c in s.comps.ToArray())
                {
                    if (c is Transform) continue;
                    var n = d.Attach(c.GetType());
                    if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
                    map[c] = n;
                    pairs.Add((c, n));
                }
                foreach (var ch in s.tr.children.ToArray()) Clone(ch.go, d.tr);
                return d;
            }
            var root = Clone(srcGo, null);
            foreach (var (s, d) in pairs) { CopyFields(s, d, map); Fill(d, 0); }
            root.m_name += "(Clone)";
            root.tr.m_localPosition = srcGo.tr.position;
            root.tr.eulerAngles = srcGo.tr.eulerAngles;
            Runtime.Spawned(root);
            return original is GameObject ? root : map[original];
        }
    }
}
