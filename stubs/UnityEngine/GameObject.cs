// Stands in for the engine (Unity): GameObject, its components, active state and search.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _asset; // on a root: the tree is a prefab asset, outside the live world
        internal Scene _scene;
        readonly RectTransform _transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _asset = World.CreatingAssets;
            // Every object gets a RectTransform here, where Unity gives a new object a plain
            // Transform unless a RectTransform is asked for.
            _transform = new RectTransform();
            _transform._gameObject = this;
            _components.Add(_transform);
            World.AddRoot(this);
            using (World.Defer())
                foreach (var t in components) AddComponent(t);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted; Unity throws a UnityException when set to a tag that is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// There is no range check here; Unity logs an error and keeps the old layer for a value
        /// outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public Scene scene => _transform.root.gameObject._scene;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (_transform._parent == null || _transform._parent._gameObject.activeInHierarchy);
        internal bool _isAsset => _transform.root._gameObject._asset;
        internal bool _live => !_destroyed && activeInHierarchy && !_isAsset;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            World.Refresh(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return _transform;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            World.Refresh(this);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(string type) => _components.FirstOrDefault(c => c.GetType().Name == type);
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        public Component[] GetComponents(Type type) => _components.Where(type.IsInstanceOfType).ToArray();
        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInChildren(Type type, bool includeInactive = false) =>
            Tree(this, includeInactive).SelectMany(g => g._components).FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Tree(this, includeInactive).SelectMany(g => g._components).OfType<T>().ToArray();
        public T GetComponentInParent<T>(bool includeInactive = false) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = _transform as Transform; t != null; t = t._parent)
                if (includeInactive || t._gameObject.activeInHierarchy) list.AddRange(t._gameObject._components.OfType<T>());
            return list.ToArray();
        }

        // The object and its descendants in hierarchy order; inactive subtrees skipped unless asked for.
        internal static IEnumerable<GameObject> Tree(GameObject root, bool includeInactive)
        {
            if (!includeInactive && !root.activeInHierarchy) yield break;
            var stack = new Stack<Transform>();
            stack.Push(root._transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                yield return t._gameObject;
                for (int i = t._children.Count - 1; i >= 0; i--)
                    if (includeInactive || t._children[i]._gameObject._activeSelf) stack.Push(t._children[i]);
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var r in World.LiveRoots())
                    if (r.name == parts[0] && r.activeInHierarchy)
                    {
                        var t = parts.Length == 1 ? r._transform : r._transform.Find(parts[1]);
                        if (t != null && t._gameObject.activeInHierarchy) return t._gameObject;
                    }
                return null;
            }
            return World.LiveObjects(false).FirstOrDefault(g => g.name == name);
        }
    }
}
