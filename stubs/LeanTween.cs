// Stand-in for the LeanTween tweening plug-in, which no registry serves: the tweens the scripts
// call, run for real on the engine stand-in's frames in scaled time, linear, each ending on its
// target value. A tween reads its start value when its delay is over.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LTDescr
{
    internal GameObject target;
    internal float time, delay, elapsed;
    internal bool pingPong;
    internal Func<Action<float>> begin;
    internal Action<float> apply;

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        pingPong = true;
        return this;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr Add(GameObject target, float time, Func<Action<float>> begin)
    {
        LTDescr d = new LTDescr { target = target, time = time, begin = begin };
        tweens.Add(d);
        return d;
    }

    static Color Fade(Color c, float from, float to, float t)
    {
        c.a = from + (to - from) * t;
        return c;
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, () => { Vector3 from = go.transform.localScale; return t => go.transform.localScale = Vector3.Lerp(from, to, t); });
    }

    public static LTDescr scale(RectTransform rt, Vector3 to, float time) { return scale(rt.gameObject, to, time); }

    public static LTDescr rotateAround(GameObject go, Vector3 axis, float degrees, float time)
    {
        return Add(go, time, () => { Quaternion from = go.transform.localRotation; return t => go.transform.localRotation = from * Quaternion.AngleAxis(degrees * t, axis); });
    }

    public static LTDescr move(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, () => { Vector3 from = go.transform.position; return t => go.transform.position = Vector3.Lerp(from, to, t); });
    }

    public static LTDescr move(RectTransform rt, Vector3 to, float time)
    {
        return Add(rt.gameObject, time, () => { Vector3 from = rt.anchoredPosition; return t => rt.anchoredPosition = Vector3.Lerp(from, to, t); });
    }

    public static LTDescr rotateX(GameObject go, float to, float time)
    {
        return Add(go, time, () => { Vector3 from = go.transform.eulerAngles; return t => go.transform.rotation = Quaternion.Euler(from.x + (to - from.x) * t, from.y, from.z); });
    }

    public static LTDescr color(GameObject go, Color to, float time)
    {
        Material m = go.GetComponent<Renderer>().material;
        return Add(go, time, () => { Color from = m.color; return t => m.color = Color.Lerp(from, to, t); });
    }

    public static LTDescr alpha(RectTransform rt, float to, float time)
    {
        Graphic g = rt.GetComponent<Graphic>();
        return Add(rt.gameObject, time, () => { float from = g.color.a; return t => g.color = Fade(g.color, from, to, t); });
    }

    public static LTDescr textAlpha(RectTransform rt, float to, float time)
    {
        Text text = rt.GetComponentInChildren<Text>();
        return Add(rt.gameObject, time, () => { float from = text.color.a; return t => text.color = Fade(text.color, from, to, t); });
    }

    public static bool isTweening(GameObject go) { return tweens.Any(d => d.target == go); }

    /// <summary>
    /// Called by the engine stand-in once a frame; tweens of destroyed objects are dropped.
    /// </summary>
    internal static void Update()
    {
        foreach (LTDescr d in tweens.ToList())
        {
            d.elapsed += Time.deltaTime;
            if (d.target.destroyed)
                tweens.Remove(d);
            if (d.target.destroyed || d.elapsed < d.delay)
                continue;
            d.apply = d.apply ?? d.begin();
            float t = d.time <= 0 ? 1 : (d.elapsed - d.delay) / d.time;
            if (d.pingPong)
                t = 1 - Math.Abs(t % 2 - 1);
            else if (t >= 1)
            {
                t = 1;
                tweens.Remove(d);
            }
            d.apply(t);
        }
    }
}
