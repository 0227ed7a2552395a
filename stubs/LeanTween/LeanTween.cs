// Stand-in for LeanTween (tween library): tweens run on a hidden driver object, frame by frame with game time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    /// <summary>
    /// Only these ease types exist in this stub; LeanTween's own LeanTweenType has many more, such
    /// as easeInQuad, and also loop types like pingPong.
    /// </summary>
    linear, easeOutQuad, easeInSine, easeOutSine, easeInOutSine,
    easeInBack, easeOutBack, easeOutElastic, easeInOutElastic
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween driver;

    static LeanTween()
    {
        EngineLoop.Resetting += () => { tweens.Clear(); driver = null; };
    }

    void Update()
    {
        float dt = Time.deltaTime;
        foreach (LTDescr t in tweens.ToArray())
        {
            if (t.removed)
                continue;
            bool done;
            try
            {
                done = t.Advance(dt);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                done = true;
                t.removed = true;
                tweens.Remove(t);
                continue;
            }
            if (!done)
                continue;
            t.removed = true;
            tweens.Remove(t);
            if (t.targetDead)
                continue; // a destroyed target's tween ends quietly
            try
            {
                if (t.onComplete != null) t.onComplete();
                else if (t.onCompleteObject != null) t.onCompleteObject(t.onCompleteParam);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            if (t.destroyOnComplete && t.target != null)
                Destroy(t.target);
        }
    }

    static LTDescr Push(GameObject target, float time, Action init, Action<float> apply)
    {
        if (driver == null)
        {
            GameObject go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            driver = go.AddComponent<LeanTween>();
        }
        LTDescr d = new LTDescr { target = target, hasTarget = target != null, time = time, init = init, apply = apply };
        // The list grows without limit in this stub, unlike LeanTween, which keeps a fixed pool of
        // tween slots (400 unless LeanTween.init sets another size) and logs an error when they
        // run out.
        tweens.Add(d);
        return d;
    }

    static float L(float a, float b, float k) { return a + (b - a) * k; }
    static Vector3 L(Vector3 a, Vector3 b, float k) { return new Vector3(L(a.x, b.x, k), L(a.y, b.y, k), L(a.z, b.z, k)); }
    static float Near(float from, float to) { return from + ((to - from) % 360f + 540f) % 360f - 180f; } // shortest turn

    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr t in tweens.ToArray())
        {
            if (t.hasTarget && t.target == gameObject)
            {
                t.removed = true;
                tweens.Remove(t);
            }
        }
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Push(null, delayTime, () => { }, k => { }).setOnComplete(callback);
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Push(gameObject, time, () => { }, k => callOnUpdate(L(from, to, k)));
    }

    // The transform is read each frame: adding a UI component can swap it for a RectTransform.
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = Vector3.zero;
        return Push(gameObject, time, () => from = gameObject.transform.position, k => gameObject.transform.position = L(from, to, k));
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = Vector3.zero;
        return Push(gameObject, time, () => from = gameObject.transform.localPosition, k => gameObject.transform.localPosition = L(from, to, k));
    }

    // One axis of the world (local == false) or local position.
    static LTDescr MoveAxis(GameObject gameObject, int axis, bool local, float to, float time)
    {
        Func<Transform> tr = () => gameObject.transform;
        float from = 0f;
        return Push(gameObject, time,
            () => { Vector3 p = local ? tr().localPosition : tr().position; from = axis == 0 ? p.x : axis == 1 ? p.y : p.z; },
            k =>
            {
                Transform t = tr();
                Vector3 p = local ? t.localPosition : t.position;
                float v = L(from, to, k);
                if (axis == 0) p.x = v; else if (axis == 1) p.y = v; else p.z = v;
                if (local) t.localPosition = p; else t.position = p;
            });
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time) { return MoveAxis(gameObject, 0, false, to, time); }
    public static LTDescr moveY(GameObject gameObject, float to, float time) { return MoveAxis(gameObject, 1, false, to, time); }
    public static LTDescr moveZ(GameObject gameObject, float to, float time) { return MoveAxis(gameObject, 2, false, to, time); }
    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) { return MoveAxis(gameObject, 0, true, to, time); }
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) { return MoveAxis(gameObject, 1, true, to, time); }
    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time) { return MoveAxis(gameObject, 2, true, to, time); }

    // Catmull-Rom path: the first and last points only steer, the object runs from to[1] to to[n-2].
    public static LTDescr moveSplineLocal(GameObject gameObject, Vector3[] to, float time)
    {
        Vector3[] p = (Vector3[])to.Clone();
        int segs = p.Length - 3;
        return Push(gameObject, time, () => { }, k =>
        {
            // With fewer than four points this stub parks the object on the last point for the
            // whole tween, whereas LeanTween's spline logs an error asking for four or more
            // points.
            if (segs < 1)
            {
                gameObject.transform.localPosition = p[p.Length - 1];
                return;
            }
            float u = Mathf.Clamp01(k) * segs;
            int i = Math.Min((int)u, segs - 1);
            float t = u - i, t2 = t * t, t3 = t2 * t;
            Vector3 a = p[i], b = p[i + 1], c = p[i + 2], d = p[i + 3];
            gameObject.transform.localPosition = (b * 2f + (c - a) * t + (a * 2f - b * 5f + c * 4f - d) * t2 + (b * 3f - a - c * 3f + d) * t3) * 0.5f;
        });
    }

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = Vector3.zero, end = to;
        return Push(gameObject, time,
            () => { from = gameObject.transform.localEulerAngles; end = new Vector3(Near(from.x, to.x), Near(from.y, to.y), Near(from.z, to.z)); },
            k => gameObject.transform.localEulerAngles = L(from, end, k));
    }

    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        float from = 0f, end = to;
        return Push(gameObject, time,
            () => { from = gameObject.transform.eulerAngles.z; end = Near(from, to); },
            k => { Vector3 e = gameObject.transform.eulerAngles; gameObject.transform.eulerAngles = new Vector3(e.x, e.y, L(from, end, k)); });
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = Vector3.zero;
        return Push(gameObject, time, () => from = gameObject.transform.localScale, k => gameObject.transform.localScale = L(from, to, k));
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        return scale(rectTrans.gameObject, to, time);
    }

    public static LTDescr scaleY(GameObject gameObject, float to, float time)
    {
        float from = 0f;
        return Push(gameObject, time, () => from = gameObject.transform.localScale.y,
            k => { Vector3 s = gameObject.transform.localScale; s.y = L(from, to, k); gameObject.transform.localScale = s; });
    }

    // UI tweens act on every Graphic (Image, Text...) of the rect and its children.
    static LTDescr UiColor(RectTransform rectTrans, Color to, bool alphaOnly, float time)
    {
        GameObject go = rectTrans.gameObject;
        Graphic[] gs = new Graphic[0];
        Color[] from = new Color[0];
        return Push(go, time,
            () =>
            {
                gs = go.GetComponentsInChildren<Graphic>();
                from = new Color[gs.Length];
                for (int i = 0; i < gs.Length; i++) from[i] = gs[i].color;
            },
            k =>
            {
                for (int i = 0; i < gs.Length; i++)
                {
                    if (gs[i] == null) continue;
                    Color f = from[i];
                    gs[i].color = alphaOnly
                        ? new Color(f.r, f.g, f.b, L(f.a, to.a, k))
                        : new Color(L(f.r, to.r, k), L(f.g, to.g, k), L(f.b, to.b, k), L(f.a, to.a, k));
                }
            });
    }

    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        return UiColor(rectTrans, new Color(0f, 0f, 0f, to), true, time);
    }

    public static LTDescr color(RectTransform rectTrans, Color to, float time)
    {
        return UiColor(rectTrans, to, false, time);
    }
}

// One running tween: returned by every LeanTween call, configured through its set* methods.
public class LTDescr
{
    public Action onComplete;
    internal Action<object> onCompleteObject;
    internal object onCompleteParam;
    internal GameObject target;
    internal bool hasTarget, removed, targetDead, destroyOnComplete;
    internal float time;
    internal Action init;
    internal Action<float> apply;
    LeanTweenType ease = LeanTweenType.linear;
    float delay, passed, direction = 1f;
    bool started, pingPong;
    int loopCount; // 0 = once, < 0 = forever, n = legs left

    public LTDescr setEase(LeanTweenType _type) { ease = _type; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setLoopPingPong() { pingPong = true; if (loopCount == 0) loopCount = -1; return this; }
    public LTDescr setRepeat(int repeat) { loopCount = repeat; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnComplete(Action<object> onComplete) { onCompleteObject = onComplete; return this; }
    public LTDescr setOnCompleteParam(object onCompleteParam) { this.onCompleteParam = onCompleteParam; return this; }
    public LTDescr setDestroyOnComplete(bool doesDestroy) { destroyOnComplete = doesDestroy; return this; }
    // The engine stand-in has no time scale, so scaled and unscaled time are the same.
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { return this; }

    // Moves the tween on by dt seconds; true when it has run its last leg (or its target is gone).
    internal bool Advance(float dt)
    {
        if (hasTarget && target == null)
        {
            targetDead = true;
            return true;
        }
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return false;
            dt = -delay;
            delay = 0f;
        }
        if (!started)
        {
            started = true;
            init();
        }
        passed += dt * direction;
        bool legDone = direction > 0f ? passed >= time : passed <= 0f;
        float ratio = legDone ? (direction > 0f ? 1f : 0f) : passed / time;
        apply(Ease(ease, ratio));
        if (!legDone) return false;
        if (loopCount == 0 || loopCount == 1) return true;
        if (loopCount > 1) loopCount--;
        if (pingPong) { direction = -direction; passed = direction > 0f ? 0f : time; }
        else passed = 0f;
        return false;
    }

    static float Ease(LeanTweenType type, float t)
    {
        const float s = 1.70158f;
        const float pi = (float)Math.PI;
        if (t <= 0f) return 0f;
        if (t >= 1f) return 1f;
        switch (type)
        {
            case LeanTweenType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case LeanTweenType.easeInSine: return 1f - (float)Math.Cos(t * pi / 2f);
            case LeanTweenType.easeOutSine: return (float)Math.Sin(t * pi / 2f);
            case LeanTweenType.easeInOutSine: return (1f - (float)Math.Cos(pi * t)) / 2f;
            case LeanTweenType.easeInBack: return t * t * ((s + 1f) * t - s);
            case LeanTweenType.easeOutBack: { float u = t - 1f; return 1f + u * u * ((s + 1f) * u + s); }
            case LeanTweenType.easeOutElastic:
                return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * 2 * Math.PI / 3) + 1);
            case LeanTweenType.easeInOutElastic:
            {
                double c = 2 * Math.PI / 4.5;
                return t < 0.5f
                    ? (float)(-(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125) * c)) / 2)
                    : (float)(Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125) * c) / 2 + 1);
            }
            default: return t;
        }
    }
}
