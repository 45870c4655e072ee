// Stands in for UnityEngine.SceneManagement: scenes load and unload at the frame's end (single or
// additive), LoadSceneAsync waits for allowSceneActivation, sceneLoaded is raised once a scene is awake.
using System;
using System.Linq;
using UnityEngine;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal float _progress;
        internal bool _isDone;
        public bool allowSceneActivation { get; set; } = true;
        public float progress => _progress;
        public bool isDone => _isDone;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly SceneData _data;
        internal Scene(SceneData data) { _data = data; }
        public string name => _data?.Name;
        public bool isLoaded => _data != null && _data.IsLoaded;
        public int handle => _data?.Handle ?? 0;
        public static bool operator ==(Scene a, Scene b) => a._data == b._data;
        public static bool operator !=(Scene a, Scene b) => a._data != b._data;
        public override bool Equals(object other) => other is Scene s && s == this;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void Reset() { sceneLoaded = null; }
        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode) => sceneLoaded?.Invoke(scene, mode);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.QueueLoad(sceneName, mode, null);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            AsyncOperation operation = new AsyncOperation();
            Engine.QueueLoad(sceneName, mode, operation);
            return operation;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Engine.QueueUnload(sceneName);
            // The returned operation is already done with progress 1 even though the unload is
            // only queued, unlike Unity, whose operation finishes when the unload does.
            return new AsyncOperation { _progress = 1f, _isDone = true };
        }
        public static AsyncOperation UnloadSceneAsync(Scene scene) => UnloadSceneAsync(scene.name);
        public static Scene GetActiveScene() => new Scene(Engine._activeScene);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Engine._activeScene = scene._data;
            return true;
        }
        public static Scene GetSceneByName(string name) =>
            new Scene(Engine._scenes.FirstOrDefault(s => s.Name == name && s.IsLoaded));
    }
}
