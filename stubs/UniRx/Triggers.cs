// Stand-in for UniRx (Reactive Extensions for Unity): the frame dispatcher, the per-object
// Update/LateUpdate/destroy trigger and Button.OnClickAsObservable.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx
{
    /// <summary>Runs the frame-based operators' coroutines on a hidden object kept across scenes.</summary>
    internal sealed class Dispatcher : MonoBehaviour
    {
        private static Dispatcher _Instance;

        public static void Run(IEnumerator routine)
        {
            if (!_Instance)
            {
                var go = new GameObject("UniRx.Dispatcher");
                DontDestroyOnLoad(go);
                _Instance = go.AddComponent<Dispatcher>();
            }
            _Instance.StartCoroutine(routine);
        }
    }

    /// <summary>Button clicks as a stream.</summary>
    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button)
        {
            return new AnonymousObservable<Unit>(o =>
            {
                UnityAction click = () => o.OnNext(Unit.Default);
                button.onClick.AddListener(click);
                return new Disposer(() => button.onClick.RemoveListener(click));
            });
        }
    }
}

namespace UniRx.Triggers
{
    /// <summary>Hidden component that turns its object's Update, LateUpdate and destruction into streams.</summary>
    internal sealed class ObservableTrigger : MonoBehaviour
    {
        internal readonly Subject<Unit> _Update = new Subject<Unit>();
        internal readonly Subject<Unit> _LateUpdate = new Subject<Unit>();
        internal readonly List<IDisposable> _Disposables = new List<IDisposable>();

        internal static ObservableTrigger Of(GameObject go)
        {
            var t = go.GetComponent<ObservableTrigger>();
            return t ? t : go.AddComponent<ObservableTrigger>();
        }

        private void Update() { _Update.OnNext(Unit.Default); }
        private void LateUpdate() { _LateUpdate.OnNext(Unit.Default); }

        private void OnDestroy()
        {
            _Update.OnCompleted();
            _LateUpdate.OnCompleted();
            foreach (var d in _Disposables.ToArray()) d.Dispose();
            _Disposables.Clear();
        }
    }

    /// <summary>Update and LateUpdate of a Component's or GameObject's object as streams.</summary>
    public static class ObservableTriggerExtensions
    {
        /// <summary>
        /// One hidden component serves both streams here, while UniRx adds a separate trigger
        /// component for each event. A null component throws here, where UniRx returns an empty
        /// stream.
        /// </summary>
        public static IObservable<Unit> UpdateAsObservable(this Component component) { return component.gameObject.UpdateAsObservable(); }
        public static IObservable<Unit> LateUpdateAsObservable(this Component component) { return component.gameObject.LateUpdateAsObservable(); }
        public static IObservable<Unit> UpdateAsObservable(this GameObject gameObject) { return ObservableTrigger.Of(gameObject)._Update; }
        public static IObservable<Unit> LateUpdateAsObservable(this GameObject gameObject) { return ObservableTrigger.Of(gameObject)._LateUpdate; }
    }
}
