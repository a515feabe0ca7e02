// Stand-in for UnityEngine.SceneManagement. A scene is the set of objects that the host builds in
// its sceneLoaded handler; the build list of scene names is the host's (EngineHost.Reset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int _Handle;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { var h = _Handle; return SceneManager._Loaded.Any(s => s._Handle == h); } }
    }

    public static class SceneManager
    {
        internal static readonly List<Scene> _Loaded = new List<Scene>();
        static readonly List<KeyValuePair<string, Action>> _Ops = new List<KeyValuePair<string, Action>>();
        static string[] _Build = new string[0];
        internal static string[] _BuildList { get { return _Build; } }
        static int _Active, _NextHandle = 1, _Building;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>The scene that new objects belong to: the one being built, else the active one.</summary>
        internal static int _TargetScene { get { return _Building != 0 ? _Building : _Active; } }

        internal static Scene _Get(int handle)
        {
            return _Loaded.Where(s => s._Handle == handle).DefaultIfEmpty(new Scene { buildIndex = -1 }).First();
        }

        public static Scene GetActiveScene() { return _Get(_Active); }

        public static void LoadScene(int buildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (buildIndex < 0 || buildIndex >= _Build.Length) { Debug.LogError("Scene index not in the build list: " + buildIndex); return; }
            LoadScene(_Build[buildIndex], mode);
        }

        /// <summary>Takes effect at the start of the next frame, as in the player.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var index = Array.IndexOf(_Build, sceneName);
            if (index < 0) { Debug.LogError("Scene not in the build list: " + sceneName); return; }
            _Ops.Add(new KeyValuePair<string, Action>(sceneName, () => Load(sceneName, index, mode)));
        }

        /// <summary>
        /// Unlike Unity, this returns no AsyncOperation, and it will unload even the last loaded
        /// scene, which Unity refuses to do.
        /// </summary>
        public static void UnloadSceneAsync(string sceneName)
        {
            if (!_Loaded.Any(s => s.name == sceneName) && !_Ops.Any(o => o.Key == sceneName)) throw new ArgumentException("Scene to unload is invalid");
            _Ops.Add(new KeyValuePair<string, Action>(null, () =>
            {
                foreach (var s in _Loaded.Where(s => s.name == sceneName).ToArray()) Unload(s._Handle);
            }));
        }

        static void Load(string sceneName, int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single) foreach (var s in _Loaded.ToArray()) Unload(s._Handle);
            var scene = new Scene { _Handle = _NextHandle++, name = sceneName, buildIndex = index };
            _Loaded.Add(scene);
            if (mode == LoadSceneMode.Single) _Active = scene._Handle;
            _Building = scene._Handle;
            EngineHost._Deferring++;
            try { if (sceneLoaded != null) EngineHost.Call(() => sceneLoaded(scene, mode)); }
            finally
            {
                _Building = 0;
                EngineHost.EndDeferring();
            }
        }

        static void Unload(int handle)
        {
            foreach (var go in EngineHost._Objects.Where(g => g.transform.parent == null && g._Scene == handle).ToArray()) EngineHost.DestroyNow(go);
            _Loaded.RemoveAll(s => s._Handle == handle);
        }

        internal static void _Process()
        {
            var ops = _Ops.ToArray();
            _Ops.Clear();
            foreach (var op in ops) EngineHost.Call(op.Value);
        }

        internal static void _Reset(string[] build)
        {
            _Build = build;
            _Loaded.Clear();
            _Ops.Clear();
            _Active = _Building = 0;
            sceneLoaded = null;
        }
    }

    public static class SceneUtility
    {
        /// <summary>The scene's index in the host's build list, or -1.</summary>
        public static int GetBuildIndexByScenePath(string scenePath)
        {
            return Array.IndexOf(SceneManager._BuildList, Path.GetFileNameWithoutExtension(scenePath));
        }
    }
}
