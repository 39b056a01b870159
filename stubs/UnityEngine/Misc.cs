// Stands in for the engine (Unity): drawing, audio, animation, physics, input and system queries. They keep their values
// and draw, play and hit nothing; the input has no touches.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name yields a new shader here; Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public void SetTextureOffset(string name, Vector2 value) => _offsets[name] = value;
        readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
    }

    public class Renderer : Component
    {
        // A renderer starts with one material of its own, as a renderer in a scene has.
        Material[] _materials = { new Material() };

        public bool enabled { get; set; } = true;
        /// <summary>
        /// The getter hands back the shared array's first entry, so material and sharedMaterials
        /// are the same object; Unity's material getter makes a per-renderer copy on first use.
        /// </summary>
        public Material material { get => _materials.FirstOrDefault(); set => _materials = new[] { value }; }
        public Material[] sharedMaterials { get => _materials; set => _materials = value; }
        public Material[] materials { get => _materials; set => _materials = value; }

        // World box of the mesh on the same object (the mesh's bounds as the host set them), else a point.
        public Bounds bounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.mesh;
                // Rotation is ignored: the mesh box is moved and scaled but not rotated, while
                // Unity's world bounds grow to enclose a rotated mesh.
                return mesh == null ? new Bounds(transform.position, Vector3.zero)
                    : new Bounds(transform.TransformPoint(mesh.bounds.center), Vector3.Scale(mesh.bounds.size, transform.lossyScale));
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> _active = new List<Camera>();

        public static Camera main => _active.FirstOrDefault(c => c.CompareTag("MainCamera"));

        void OnEnable() => _active.Add(this);
        void OnDisable() => _active.Remove(this);

        public float fieldOfView { get; set; } = 60f;
        public int cullingMask { get; set; } = -1;
        /// <summary>
        /// The size is fixed at 1920 by 1080 whatever the screen, where Unity reports the real
        /// render target.
        /// </summary>
        public int pixelWidth => 1920;
        public int pixelHeight => 1080;
        public float aspect => (float)pixelWidth / pixelHeight;

        // A perspective camera looking down its forward axis.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.InverseTransformPoint(position);
            float f = pixelHeight / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            return p.z == 0f ? new Vector3(pixelWidth / 2f, pixelHeight / 2f, 0f)
                : new Vector3(pixelWidth / 2f + p.x / p.z * f, pixelHeight / 2f + p.y / p.z * f, p.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float f = pixelHeight / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            var dir = new Vector3(position.x - pixelWidth / 2f, position.y - pixelHeight / 2f, f);
            return new Ray(transform.position, transform.TransformDirection(dir));
        }

        public Ray ViewportPointToRay(Vector3 position) => ScreenPointToRay(new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z));
    }

    public struct Ray
    {
        Vector3 _direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get => _direction; set => _direction = value.normalized; }
        public Vector3 GetPoint(float distance) => origin + _direction * distance;
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct Plane
    {
        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
        public Vector3 normal { get; set; }
        public float distance { get; set; }

        public bool Raycast(Ray ray, out float enter)
        {
            float a = Vector3.Dot(ray.direction, normal), num = -Vector3.Dot(ray.origin, normal) - distance;
            if (Mathf.Approximately(a, 0f)) { enter = 0f; return false; }
            enter = num / a;
            return enter > 0f;
        }
    }

    public struct LayerMask
    {
        static readonly List<string> _names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        // Built-in layers, then the game's own in order of first use.
        public static int NameToLayer(string layerName)
        {
            // An unknown name is appended and gets a new index, which can pass 31; Unity returns
            // -1 for a layer name that is not defined.
            if (!_names.Contains(layerName)) _names.Add(layerName);
            return _names.IndexOf(layerName);
        }

        public int value { get; set; }
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>
        /// As with Renderer.bounds, rotation is left out, so a turned box keeps its unrotated size,
        /// unlike Unity's axis-aligned world box.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size / 2f; }
        public Vector3 center { get; set; }
        public Vector3 extents { get; set; }
        public Vector3 size { get => extents * 2f; set => extents = value / 2f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public static class RectTransformUtility
    {
        // Without a camera the screen is the canvas' space; with one, the ray meets the rect's plane.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (cam == null) { localPoint = rect.InverseTransformPoint(screenPoint); return true; }
            var ray = cam.ScreenPointToRay(screenPoint);
            if (!new Plane(rect.rotation * Vector3.back, rect.position).Raycast(ray, out var d)) return false;
            localPoint = rect.InverseTransformPoint(ray.GetPoint(d));
            return true;
        }
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default; return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        public float time { get; set; }
        /// <summary>
        /// No clip plays, so isPlaying stays true until Stop, where Unity clears it when the clip
        /// ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public sealed class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> _events = new List<AnimationEvent>();
        public float length { get; set; }
        public void AddEvent(AnimationEvent evt) => _events.Add(evt);
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public AnimatorStateInfo animatorStateInfo { get; set; }
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; set; }
        public bool IsName(string name) => Animator.StringToHash(name) == shortNameHash;
    }

    // Keeps parameters and the state last played; no state machine runs. Playing a state whose clip (a clip of the
    // controller named like the state) has events sends them, at their time, to the behaviours on the animator's object.
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<int, object> _params = new Dictionary<int, object>();
        int _state;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (var ch in name) h = (h ^ ch) * 16777619;
                return (int)h;
            }
        }

        public void SetBool(string name, bool value) => _params[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => _params[id] = value;
        public bool GetBool(string name) => _params.TryGetValue(StringToHash(name), out var v) && (bool)v;
        public void SetFloat(string name, float value) => _params[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => _params[id] = value;
        public void SetTrigger(string name) => _params[StringToHash(name)] = true;
        public void SetTrigger(int id) => _params[id] = true;
        public void Play(string stateName)
        {
            _state = StringToHash(stateName);
            var clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == stateName);
            if (clip == null) return;
            foreach (var e in clip._events)
                World.After(e.time, () => {
                    if (this == null) return;
                    e.animatorStateInfo = new AnimatorStateInfo { shortNameHash = StringToHash(stateName) };
                    foreach (var b in gameObject.GetComponents<MonoBehaviour>()) World.Call(b, e.functionName, e);
                });
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { shortNameHash = _state };
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
        public float time { get; set; }
        public float value { get; set; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        // Linear between keys, clamped at the ends.
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    var a = keys[i - 1];
                    var b = keys[i];
                    // Tangents are ignored, so a curve with nonzero inTangent or outTangent
                    // differs from Unity, which interpolates Hermite-style using them.
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            return keys[keys.Length - 1].value;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static Vector3 mousePosition => Vector3.zero;
        public static bool GetMouseButtonDown(int button) => false;
        public static string inputString => "";
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ETC_RGB4 = 34, ETC2_RGBA8 = 47, ASTC_4x4 = 48 }

    public static class SystemInfo
    {
        public static int systemMemorySize => 4096;
        public static string operatingSystem => "Android OS 10 / API-29";
        public static string deviceModel => "Stand-in Device";
        // Stable per machine, as a device's id is.
        public static string deviceUniqueIdentifier =>
            new Guid(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToString("N");
        /// <summary>
        /// Every format counts as supported here; Unity answers for the running device's GPU.
        /// </summary>
        public static bool SupportsTextureFormat(TextureFormat format) => true;
    }

    public static class QualitySettings
    {
        static int _level = 2;
        public static void SetQualityLevel(int index) => _level = index;
    }
}
