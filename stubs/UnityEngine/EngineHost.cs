// Stand-in for the Unity player loop. EngineHost is not Unity API: it is the host's side, used
// only by the example and the tests to run frames, tap, click and pause.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> _Objects = new List<GameObject>();
        internal static readonly List<Object> _DestroyQueue = new List<Object>();
        internal static readonly List<GameObject> _Pending = new List<GameObject>();
        internal static int _Deferring;
        static bool _TapPending;
        static readonly Dictionary<string, MethodInfo> _Methods = new Dictionary<string, MethodInfo>();

        /// <summary>Exceptions thrown by scripts; logged and kept, as the player goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static IEnumerable<GameObject> Objects { get { return _Objects.ToArray(); } }

        /// <summary>Drops every object and scene and sets the host's build list of scene names.</summary>
        public static void Reset(params string[] buildSceneNames)
        {
            _Deferring = 0;
            foreach (var go in _Objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            _Objects.Clear();
            _DestroyQueue.Clear();
            _Pending.Clear();
            Errors.Clear();
            SceneManager._Reset(buildSceneNames);
            Time._Reset();
            Application.targetFrameRate = -1;
            _TapPending = false;
            Input._Down = false;
        }

        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

        public static void Tap() { _TapPending = true; }

        public static bool Click(UI.Button button)
        {
            var es = Object.FindObjectOfType<EventSystems.EventSystem>();
            // Only the button itself is checked, plus the EventSystem if one exists. A CanvasGroup
            // above it with interactable or blocksRaycasts off does not stop the click here, and
            // neither does having no EventSystem, though in Unity either would.
            if (!button || !button.isActiveAndEnabled || !button.interactable || (es && !es.enabled)) return false;
            Call(() => button.onClick.Invoke());
            return true;
        }

        public static void Pause(bool pause)
        {
            foreach (var mb in Behaviours().Where(b => b._On)) Send(mb, "OnApplicationPause", pause);
        }

        /// <summary>Runs frames of 1/targetFrameRate seconds (60 fps until a script sets it).</summary>
        public static void Run(float seconds)
        {
            var end = Time.time + seconds - 0.0001f;
            while (Time.time < end) Frame();
        }

        public static void Frame()
        {
            // Each frame advances time by exactly 1/targetFrameRate, or 1/60 when it is unset, so
            // Time.deltaTime never reflects real elapsed time as it does in the player.
            Time._Advance(1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60));
            Input._Down = _TapPending;
            _TapPending = false;
            SceneManager._Process();
            foreach (var mb in Behaviours().Where(b => b._On && !b._Started))
            {
                mb._Started = true;
                Send(mb, "Start");
            }
            foreach (var mb in Behaviours().Where(b => b._On && b._Started)) Send(mb, "Update");
            foreach (var mb in Behaviours())
            {
                foreach (var c in mb._Routines.ToArray()) if (mb.gameObject.activeInHierarchy) c.Step();
                mb._Routines.RemoveAll(c => c._Done);
            }
            foreach (var mb in Behaviours().Where(b => b._On && b._Started)) Send(mb, "LateUpdate");
            foreach (var o in _DestroyQueue.ToArray()) DestroyNow(o);
            _DestroyQueue.Clear();
        }

        static MonoBehaviour[] Behaviours()
        {
            return _Objects.SelectMany(g => g._Components).OfType<MonoBehaviour>().Where(b => !b._Destroyed).ToArray();
        }

        /// <summary>Awakes, enables or disables the behaviours under go to match their state.</summary>
        internal static void Refresh(GameObject go)
        {
            if (_Deferring > 0) { _Pending.Add(go); return; }
            var active = go.activeInHierarchy;
            foreach (var mb in go._Components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb._Destroyed) continue;
                if (active && !mb._Awoken)
                {
                    mb._Awoken = true;
                    Send(mb, "Awake");
                }
                var on = active && mb._Enabled && !mb._Destroyed;
                if (on == mb._On) continue;
                mb._On = on;
                Send(mb, on ? "OnEnable" : "OnDisable");
                if (!active) mb._Routines.ForEach(c => c._Done = true);
            }
            foreach (var child in go.transform._Children.ToArray()) Refresh(child.gameObject);
        }

        /// <summary>Ends the deferral of a scene being built and awakes what it holds.</summary>
        internal static void EndDeferring()
        {
            if (--_Deferring > 0) return;
            var pending = _Pending.Distinct().ToArray();
            _Pending.Clear();
            foreach (var go in pending) Refresh(go);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            var go = obj as GameObject;
            if (go == null)
            {
                var c = (Component)obj;
                c._Destroyed = true;
                var mb = c as MonoBehaviour;
                if (mb != null) Finish(mb);
                c.gameObject._Components.Remove(c);
                return;
            }
            foreach (Transform child in go.transform._Children.ToArray()) DestroyNow(child.gameObject);
            go._Destroyed = true;
            foreach (var mb in go._Components.OfType<MonoBehaviour>()) Finish(mb);
            foreach (var c in go._Components) c._Destroyed = true;
            var parent = go.transform.parent;
            if (parent != null) parent._Children.Remove(go.transform);
            _Objects.Remove(go);
        }

        static void Finish(MonoBehaviour mb)
        {
            mb._Destroyed = true;
            mb._Routines.ForEach(c => c._Done = true);
            if (mb._On) { mb._On = false; Send(mb, "OnDisable"); }
            if (mb._Awoken) Send(mb, "OnDestroy");
        }

        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            var type = mb.GetType();
            var key = type.FullName + "." + message;
            MethodInfo m;
            if (!_Methods.TryGetValue(key, out m))
            {
                for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
                }
                _Methods[key] = m;
            }
            if (m != null) Call(() => m.Invoke(mb, args));
        }

        internal static void Call(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Errors.Add(inner);
                Console.Error.WriteLine(inner);
            }
        }
    }

    /// <summary>A running coroutine: a stack of enumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> _Stack = new Stack<IEnumerator>();
        internal bool _Done;
        float _WaitUntil;
        int _Frame = -1;
        Coroutine _WaitFor;

        internal Coroutine(IEnumerator routine)
        {
            _Stack.Push(routine);
        }

        internal void Step()
        {
            if (_Done || _Frame == Time.frameCount || Time.time < _WaitUntil || (_WaitFor != null && !_WaitFor._Done)) return;
            _WaitFor = null;
            while (_Stack.Count > 0 && !_Done)
            {
                var top = _Stack.Peek();
                bool next = false;
                EngineHost.Call(() => next = top.MoveNext());
                if (!next) { _Stack.Pop(); continue; }
                var current = top.Current;
                var nested = current as IEnumerator;
                if (nested != null) { _Stack.Push(nested); continue; }
                var wait = current as WaitForSeconds;
                if (wait != null) _WaitUntil = Time.time + wait._Seconds;
                _WaitFor = current as Coroutine;
                _Frame = Time.frameCount;
                return;
            }
            _Done = true;
        }
    }
}
