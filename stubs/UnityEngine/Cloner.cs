// Stands in for the engine (Unity): Instantiate, a deep copy of an object tree with its components and their serialized
// fields, references into the copied tree pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position = null, Quaternion? rotation = null)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var rootGo = original as GameObject ?? (original as Component)?.gameObject;
            if (rootGo == null) return original.CloneAsset();
            using (World.Defer())
            {
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                var copy = CopyTree(rootGo, map);
                copy.name = rootGo.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
                var t = copy.transform;
                if (worldPositionStays || position.HasValue)
                {
                    t._localPosition = rootGo.transform.position;
                    t._localRotation = rootGo.transform.rotation;
                    t._localScale = rootGo.transform.lossyScale;
                }
                if (parent != null) t.SetParent(parent, worldPositionStays || position.HasValue);
                if (position.HasValue) t.position = position.Value;
                if (rotation.HasValue) t.rotation = rotation.Value;
                World.Refresh(copy);
                return (Object)map[original];
            }
        }

        static GameObject CopyTree(GameObject g, Dictionary<object, object> map)
        {
            var copy = new GameObject(g.name) { tag = g.tag, layer = g.layer };
            copy._activeSelf = g._activeSelf;
            map[g] = copy;
            RectTransform from = (RectTransform)g.transform, to = (RectTransform)copy.transform;
            map[from] = to;
            to._localPosition = from._localPosition;
            to._localRotation = from._localRotation;
            to._localScale = from._localScale;
            to._anchorMin = from._anchorMin;
            to._anchorMax = from._anchorMax;
            to._pivot = from._pivot;
            to._sizeDelta = from._sizeDelta;
            foreach (var c in g._components)
            {
                if (c is Transform || c._destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc._gameObject = copy;
                if (c is Behaviour b) ((Behaviour)nc)._enabled = b._enabled;
                copy._components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in from._children)
                if (!child._gameObject._destroyed) CopyTree(child._gameObject, map).transform.SetParent(to, false);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth = 0)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map, depth));
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            switch (v)
            {
                // A null field stays null in the copy; Unity's serializer instead gives a null
                // field of a serializable plain class a new instance, and a null array or list an
                // empty one.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var c) ? c : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map, depth), i);
                    return arr;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var l = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in list) l.Add(Copy(x, map, depth));
                    return l;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(decimal) || (t.IsValueType && t.Assembly == typeof(Object).Assembly)) return v;
            if (depth >= 10) return null;
            var copy = t.IsValueType ? v : CreateInstance(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        static object CreateInstance(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);

        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        // Serialized fields: public or [SerializeField] in game types, all fields in the engine's own types; never static,
        // readonly, [NonSerialized], or of a type the engine does not serialize.
        static FieldInfo[] Fields(Type type)
        {
            if (_fields.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !Serializable(f.FieldType)) continue;
                    if (f.IsPublic || t.Assembly == typeof(Object).Assembly || f.IsDefined(typeof(SerializeField))) list.Add(f);
                }
            return _fields[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            // Element types are checked one level at a time, so nested collections such as
            // List<List<int>> or List<int>[] pass and get copied; Unity does not serialize a list
            // or array nested directly in another.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }
    }
}
