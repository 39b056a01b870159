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

        // The scenes' conventions: which referenced objects are prefabs, and which objects start hidden.
        public static Func<FieldInfo, bool> IsPrefab = f => f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
        public static Func<Type, bool> StartsHidden = t => false;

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
                go.SetActive(!StartsHidden(typeof(T)));
            });
            return component;
        }

        // Fills the component's empty serialized fields (public and [SerializeField] ones) as the engine's scene
        // loading leaves them: object references as said above, arrays, lists, strings and serializable classes empty.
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
                } else if (type.IsArray) {
                    value = Array.CreateInstance(type.GetElementType(), 0);
                } else if (type == typeof(string)) {
                    value = "";
                } else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)
                    || !typeof(UnityEngine.Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false)
                    && type.IsClass && type.GetConstructor(Type.EmptyTypes) != null) {
                    value = Activator.CreateInstance(type);
                } else if (typeof(Component).IsAssignableFrom(type)) {
                    value = Reference(type, field.Name, IsPrefab(field), component, depth, inPrefab, path);
                } else if (typeof(UnityEngine.Object).IsAssignableFrom(type)) {
                    value = Asset(type, field.Name);
                }
                if (value != null) field.SetValue(component, value);
            }
        }

        private static object Reference(Type type, string name, bool isPrefab, Component owner, int depth, bool inPrefab, List<Type> path)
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
            if (isPrefab) {
                Component made = null;
                EngineHost.Prefab(name, p => {
                    made = p.AddComponent(type);
                    Wire(made, depth + 1, true, new List<Type>(path) { type });
                    p.SetActive(!StartsHidden(type));
                });
                return made;
            }
            var go = Child(owner.gameObject, name, !StartsHidden(type));
            var component = type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
            Wire(component, depth + 1, inPrefab, new List<Type>(path) { type });
            return component;
        }

        // A blank asset (art, sound, material ...) in place of the one the scene names.
        public static UnityEngine.Object Asset(Type type, string name)
        {
            var asset = type == typeof(Sprite) ? Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero)
                : type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null ? null
                : (UnityEngine.Object)Activator.CreateInstance(type);
            if (asset != null) asset.name = name;
            return asset;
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
