// Stands in for the engine (Unity): scenes (SceneManager, Scene, AsyncOperation) built from what the host registered.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneInfo
    {
        internal readonly string name;
        internal bool isLoaded = true;
        internal SceneInfo(string name) { this.name = name; }
    }

    public struct Scene
    {
        internal SceneInfo _info;
        internal Scene(SceneInfo info) { _info = info; }

        public string name => _info?.name;
        public bool isLoaded => _info != null && _info.isLoaded;

        public GameObject[] GetRootGameObjects()
        {
            var info = _info;
            return World.LiveRoots().Where(r => r._scene._info == info).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a._info == b._info;
        public static bool operator !=(Scene a, Scene b) => a._info != b._info;
        public override bool Equals(object o) => o is Scene s && s._info == _info;
        public override int GetHashCode() => _info?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        public static Scene GetSceneByName(string name) => new Scene(World.Loaded.LastOrDefault(s => s.name == name));

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            World.ActiveScene = scene;
            return true;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation(() => World.LoadScene(sceneName, mode));
            World.LoadAsync(op);
            return op;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        readonly Action _finish;
        int _frames;

        internal AsyncOperation(Action finish) { _finish = finish; }

        public bool isDone { get; private set; }
        public float progress { get; private set; }

        // One frame of loading; the work happens on the second frame. True when done.
        internal bool Step()
        {
            // Progress here is fixed at 0.5 for the first frame and 1 once the load runs on the
            // second, while Unity's progress follows the actual loading.
            if (++_frames < 2) { progress = 0.5f; return false; }
            _finish();
            progress = 1f;
            isDone = true;
            return true;
        }
    }
}
