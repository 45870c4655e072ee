// Stands in for LeanTween (the tweening library the game uses): value, scale, rotateAround, move and moveY
// over frames of game time, with setEase, setOnComplete (with or without a parameter) and setOnCompleteParam.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutExpo, easeOutElastic }

public class LTDescr
{
    internal GameObject _target;
    internal float _time, _elapsed;
    internal Action<float> _apply;             // applies the tween at a ratio 0..1 (eased)
    internal LeanTweenType _ease = LeanTweenType.linear;
    internal Action _onComplete;
    internal Action<object> _onCompleteObject;
    internal object _onCompleteParam;

    public LTDescr setEase(LeanTweenType ease) { _ease = ease; return this; }
    public LTDescr setOnComplete(Action onComplete) { _onComplete = onComplete; return this; }
    public LTDescr setOnComplete(Action<object> onComplete) { _onCompleteObject = onComplete; return this; }
    public LTDescr setOnComplete(Action<object> onComplete, object onCompleteParam) { _onCompleteObject = onComplete; _onCompleteParam = onCompleteParam; return this; }
    public LTDescr setOnCompleteParam(object onCompleteParam) { _onCompleteParam = onCompleteParam; return this; }

    internal float Eased(float t)
    {
        switch (_ease)
        {
            case LeanTweenType.easeOutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
            case LeanTweenType.easeOutElastic:
                return t <= 0 ? 0 : t >= 1 ? 1 : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
            default: return t;
        }
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> _tweens = new List<LTDescr>();
    private static bool _hooked;

    private static LTDescr Add(GameObject target, float time, Action<float> apply)
    {
        if (!_hooked) { Engine.FrameTick += Update; _hooked = true; }
        LTDescr d = new LTDescr { _target = target, _time = time, _apply = apply };
        _tweens.Add(d);
        return d;
    }

    /// <summary>Moves every running tween on by one frame; a tween whose object is gone stops.</summary>
    private static void Update()
    {
        foreach (LTDescr d in _tweens.ToArray())
        {
            if (!d._target) { _tweens.Remove(d); continue; }
            d._elapsed += Time.deltaTime;
            float t = d._time <= 0 ? 1 : Math.Min(1f, d._elapsed / d._time);
            d._apply(d.Eased(t));
            if (t < 1) continue;
            _tweens.Remove(d);
            d._onComplete?.Invoke();
            d._onCompleteObject?.Invoke(d._onCompleteParam);
        }
    }

    /// <summary>Forgets every tween (a new game in the same process).</summary>
    public static void reset() { _tweens.Clear(); _hooked = false; }

    public static LTDescr value(GameObject target, Action<float> callOnUpdate, float from, float to, float time) =>
        Add(target, time, r => callOnUpdate(from + (to - from) * r));

    public static LTDescr scale(GameObject target, Vector3 to, float time)
    {
        Vector3 from = target.transform.localScale;
        return Add(target, time, r => target.transform.localScale = from + (to - from) * r);
    }

    public static LTDescr move(GameObject target, Vector3 to, float time)
    {
        Vector3 from = target.transform.position;
        return Add(target, time, r => target.transform.position = from + (to - from) * r);
    }

    public static LTDescr move(GameObject target, Vector2 to, float time) => move(target, new Vector3(to.x, to.y, target.transform.position.z), time);

    public static LTDescr moveY(GameObject target, float to, float time)
    {
        float from = target.transform.position.y;
        return Add(target, time, r =>
        {
            Vector3 p = target.transform.position;
            target.transform.position = new Vector3(p.x, from + (to - from) * r, p.z);
        });
    }

    public static LTDescr rotateAround(GameObject target, Vector3 axis, float add, float time)
    {
        float done = 0;
        return Add(target, time, r =>
        {
            // Only the sign of the axis's z is used, so the tween always turns about the local z
            // axis, unlike LeanTween, which rotates about the given axis.
            target.transform.Rotate(0, 0, (axis.z >= 0 ? 1 : -1) * (add * r - done));
            done = add * r;
        });
    }
}
