// The host's part: what the engine's scene files would hold. Objects are made the way the editor makes them,
// and the fields the scenes wire are filled: those the host sets itself first, then every remaining empty
// reference gets an object of its own (a child named after the field, or a prefab asset for prefab fields),
// or the one shared scene object of that type the host declared.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace example
{
    public static class Wiring
    {
        private const int MAX_DEPTH = 6;
        private static readonly List<Component> _shared = new List<Component>();

        // Declares a scene object that other objects' fields of its type point at.
        public static T Share<T>(T component) where T : Component
        {
            _shared.Add(component);
            return component;
        }

        public static GameObject Child(GameObject parent, string name, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        // A child with the component, its empty fields wired.
        public static T Add<T>(GameObject parent, string name = null, bool active = true) where T : Component =>
            (T)Add(typeof(T), parent, name ?? typeof(T).Name, active);

        public static Component Add(Type type, GameObject parent, string name, bool active = true)
        {
            var component = Child(parent, name, active).AddComponent(type);
            Wire(component);
            return component;
        }

        public static T Prefab<T>(string name = null) where T : Component
        {
            T component = null;
            EngineHost.Prefab(name ?? typeof(T).Name, go => {
                component = go.AddComponent<T>();
                Wire(component, 1, true, new List<Type> { typeof(T) });
            });
            return component;
        }

        // Fills the component's empty object references (public fields and [SerializeField] ones).
        public static void Wire(Component component) => Wire(component, 0, false, new List<Type> { component.GetType() });

        private static void Wire(Component component, int depth, bool inPrefab, List<Type> path)
        {
            foreach (var field in Fields(component.GetType()))
            {
                if (field.GetValue(component) != null) continue;
                var type = field.FieldType;
                object value = null;
                if (type == typeof(GameObject)) {
                    value = Child(component.gameObject, field.Name);
                } else if (type.IsArray && (typeof(Component).IsAssignableFrom(type.GetElementType()) || type.GetElementType() == typeof(GameObject))) {
                    value = Array.CreateInstance(type.GetElementType(), 0);
                } else if (typeof(Component).IsAssignableFrom(type)) {
                    value = Reference(type, field.Name, component, depth, inPrefab, path);
                } else if (typeof(Sprite) == type) {
                    value = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
                }
                if (value != null) field.SetValue(component, value);
            }
        }

        private static object Reference(Type type, string name, Component owner, int depth, bool inPrefab, List<Type> path)
        {
            var shared = inPrefab ? null : _shared.LastOrDefault(c => type.IsInstanceOfType(c) && c);
            if (shared != null) return shared;
            if (type.IsAbstract || depth >= MAX_DEPTH) return null;
            if (path.Contains(type)) {
                // a reference back up the tree: the owner's ancestor of that type
                for (var t = owner.transform; t != null; t = t.parent)
                    if (t.GetComponent(type) is Component up) return up;
                return null;
            }
            bool isPrefab = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
            if (isPrefab) {
                Component made = null;
                EngineHost.Prefab(name, p => {
                    made = p.AddComponent(type);
                    Wire(made, depth + 1, true, new List<Type>(path) { type });
                });
                return made;
            }
            var go = Child(owner.gameObject, name);
            var component = type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
            Wire(component, depth + 1, inPrefab, new List<Type>(path) { type });
            return component;
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)))
                        yield return f;
        }
    }
}
