// Stand-in for LeanTween (tweening library): the tweens the game starts, advanced each frame by
// a hidden runner object with Time.deltaTime; linear ease, or the shake ease.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>One running tween; the set* calls configure it and return it.</summary>
public class LTDescr
{
    private static int _LastId;
    internal readonly UnityEngine.Object _Target;
    internal Action _OnComplete;
    private readonly Func<LTDescr, Action<float>> _Begin;
    private readonly float _Time;
    private Action<float> _Apply;
    private Action<float> _OnUpdate;
    private float _Delay, _Passed;
    private int _Loops = 1;
    private bool _Shake;

    public int uniqueId { get; private set; }

    internal LTDescr(UnityEngine.Object target, float time, Func<LTDescr, Action<float>> begin)
    {
        uniqueId = ++_LastId;
        _Target = target;
        _Time = time;
        _Begin = begin;
    }

    internal GameObject Owner
    {
        get { var c = _Target as Component; return c ? c.gameObject : _Target as GameObject; }
    }

    public LTDescr setOnComplete(Action onComplete) { _OnComplete = onComplete; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { _OnUpdate = onUpdate; return this; }
    public LTDescr setDelay(float delay) { _Delay = delay; return this; }
    /// <summary>Plays the tween count times in all, each from the start (999: practically forever).</summary>
    public LTDescr setLoopCount(int count) { _Loops = Math.Max(1, count); return this; }
    /// <summary>Goes out to +1 at a quarter, to -1 at three quarters and back to the start, times (to - from).</summary>
    public LTDescr setEaseShake() { _Shake = true; return this; }

    internal void Report(float value) { if (_OnUpdate != null) _OnUpdate(value); }

    /// <summary>Advances by dt; true when the tween is over (finished or its target destroyed).</summary>
    internal bool Step(float dt, out bool finished)
    {
        finished = false;
        if (!ReferenceEquals(_Target, null) && !_Target) return true;
        if (_Delay > 0)
        {
            _Delay -= dt;
            if (_Delay > 0) return false;
            dt = -_Delay;
        }
        // The start value is read when the tween starts, after its delay.
        if (_Apply == null) _Apply = _Begin(this);
        _Passed += dt;
        while (_Time > 0 && _Passed >= _Time && _Loops > 1) { _Passed -= _Time; _Loops--; }
        float t = _Time > 0 ? Math.Min(_Passed / _Time, 1f) : 1f;
        _Apply(_Shake ? (t >= 1f ? 0f : (float)Math.Sin(t * 2 * Math.PI)) : t);
        return finished = t >= 1f;
    }
}

/// <summary>Hidden object that advances the tweens each frame; they go with it when it is destroyed.</summary>
internal sealed class LeanTweenRunner : MonoBehaviour
{
    internal readonly List<LTDescr> _Tweens = new List<LTDescr>();

    private void Update()
    {
        var dt = Time.deltaTime;
        foreach (var d in _Tweens.ToArray())
        {
            bool finished;
            if (!_Tweens.Contains(d) || !d.Step(dt, out finished)) continue;
            _Tweens.Remove(d);
            if (finished && d._OnComplete != null) d._OnComplete();
        }
    }
}

/// <summary>Starts and cancels tweens.</summary>
public static class LeanTween
{
    private static LeanTweenRunner _Runner;

    private static List<LTDescr> Tweens { get { return _Runner ? _Runner._Tweens : new List<LTDescr>(); } }

    private static LTDescr Add(UnityEngine.Object target, float time, Func<LTDescr, Action<float>> begin)
    {
        if (!_Runner)
        {
            var go = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            _Runner = go.AddComponent<LeanTweenRunner>();
        }
        var d = new LTDescr(target, time, begin);
        _Runner._Tweens.Add(d);
        return d;
    }

    /// <summary>Fades the color alpha of the Graphics on rect and its children.</summary>
    public static LTDescr alpha(RectTransform rect, float to, float time)
    {
        return Add(rect, time, _ =>
        {
            var gs = rect.GetComponentsInChildren<Graphic>(true);
            var from = gs.Select(g => g.color.a).ToArray();
            return r =>
            {
                for (int i = 0; i < gs.Length; i++)
                {
                    if (!gs[i]) continue;
                    var c = gs[i].color;
                    c.a = from[i] + (to - from[i]) * r;
                    gs[i].color = c;
                }
            };
        });
    }

    public static LTDescr alphaCanvas(CanvasGroup group, float to, float time)
    {
        return Add(group, time, _ => { var from = group.alpha; return r => group.alpha = from + (to - from) * r; });
    }

    /// <summary>Reports a number going from one value to another through setOnUpdate.</summary>
    public static LTDescr value(float from, float to, float time)
    {
        return Add(null, time, d => r => d.Report(from + (to - from) * r));
    }

    /// <summary>Moves the anchored position (the x and y of to).</summary>
    public static LTDescr move(RectTransform rect, Vector3 to, float time)
    {
        return Add(rect, time, _ =>
        {
            var from = rect.anchoredPosition;
            return r => rect.anchoredPosition = from + ((Vector2)to - from) * r;
        });
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Add(gameObject, time, _ => { var from = gameObject.transform.position; return r => gameObject.transform.position = from + (to - from) * r; });
    }

    public static LTDescr scale(RectTransform rect, Vector3 to, float time)
    {
        return Add(rect, time, _ => { var from = rect.localScale; return r => rect.localScale = from + (to - from) * r; });
    }

    /// <summary>Cancels the tween with that id; -1 or an unknown id does nothing.</summary>
    public static void cancel(int uniqueId) { Tweens.RemoveAll(d => d.uniqueId == uniqueId); }

    public static void cancel(GameObject gameObject)
    {
        if (gameObject) Tweens.RemoveAll(d => d.Owner == gameObject);
    }

    public static void cancel(RectTransform rect) { if (rect) cancel(rect.gameObject); }

    public static void cancelAll(bool callComplete = false)
    {
        var all = Tweens.ToArray();
        Tweens.Clear();
        if (callComplete) foreach (var d in all) if (d._OnComplete != null) d._OnComplete();
    }
}
