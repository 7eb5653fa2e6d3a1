// A stand-in for LeanTween: tweens that advance each frame on the engine stand-in's clock.
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// All tweens live in one static list, driven by a hidden "~LeanTween" object that init or the
/// first tween creates. Each frame, the active tweens advance by Time.deltaTime, and finished or
/// cancelled ones are then removed. Easing comes from DOTween's EaseManager rather than LeanTween's
/// own curves.
/// </summary>
public enum LeanTweenType
{
    notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart,
    easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine,
    easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce, easeOutBounce,
    easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween runner;

    public static void init()
    {
        if (runner != null) return;
        tweens.Clear();
        var go = new GameObject("~LeanTween");
        DontDestroyOnLoad(go);
        runner = go.AddComponent<LeanTween>();
    }

    void Update()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.active) d.Advance(Time.deltaTime);
        }
        tweens.RemoveAll(d => !d.active);
    }

    void OnDestroy() { if (runner == this) tweens.Clear(); }

    static LTDescr Add(GameObject gameObject, float time, Func<Vector3> read, Action<Vector3> write, Vector3 to)
    {
        init();
        var d = new LTDescr(gameObject, time, read, write, to);
        tweens.Add(d);
        return d;
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.position, v => t.position = v, to);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.localPosition, v => t.localPosition = v, to);
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => new Vector3(t.position.x, 0f, 0f),
            v => t.position = new Vector3(v.x, t.position.y, t.position.z), new Vector3(to, 0f, 0f));
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => new Vector3(t.position.y, 0f, 0f),
            v => t.position = new Vector3(t.position.x, v.x, t.position.z), new Vector3(to, 0f, 0f));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.localScale, v => t.localScale = v, to);
    }

    // Turns the euler angles the short way round to the target angles.
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        LTDescr d = null;
        d = Add(gameObject, time, () =>
        {
            Vector3 from = t.eulerAngles;
            d.to = new Vector3(from.x + Mathf.DeltaAngle(from.x, to.x), from.y + Mathf.DeltaAngle(from.y, to.y), from.z + Mathf.DeltaAngle(from.z, to.z));
            return from;
        }, v => t.eulerAngles = v, to);
        return d;
    }

    // Fades the object's SpriteRenderer.
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        SpriteRenderer ren = gameObject.GetComponent<SpriteRenderer>();
        return Add(gameObject, time, () => new Vector3(ren != null ? ren.color.a : 1f, 0f, 0f), v =>
        {
            if (ren == null) return;
            Color c = ren.color;
            c.a = v.x;
            ren.color = c;
        }, new Vector3(to, 0f, 0f));
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        return Add(gameObject, time, () => new Vector3(from, 0f, 0f), null, new Vector3(to, 0f, 0f));
    }

    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr d in tweens)
        {
            if (d.gameObject == gameObject) d.active = false;
        }
    }

    // As in LeanTween, the tween is cancelled only when it belongs to the given object (or its object is gone).
    public static void cancel(GameObject gameObject, int uniqueId)
    {
        foreach (LTDescr d in tweens)
        {
            if (d.uniqueId == uniqueId && (d.gameObject == null || d.gameObject == gameObject)) d.active = false;
        }
    }
}

public class LTDescr
{
    static int nextId;

    internal bool active = true;
    internal readonly GameObject gameObject;
    internal Vector3 to;
    readonly int id = ++nextId;
    readonly float time;
    readonly Func<Vector3> read;
    readonly Action<Vector3> write;
    Vector3 from;
    Ease ease = Ease.Linear;
    float delay;
    float passed;
    bool started;
    bool pingPong;
    int loopCount;
    int direction = 1;
    Action<float> onUpdate;
    Action onComplete;

    internal LTDescr(GameObject gameObject, float time, Func<Vector3> read, Action<Vector3> write, Vector3 to)
    {
        this.gameObject = gameObject;
        this.time = time;
        this.read = read;
        this.write = write;
        this.to = to;
    }

    public int uniqueId { get { return id; } }

    public LTDescr setEase(LeanTweenType easeType) { ease = EaseManager.FromName(easeType); return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setLoopPingPong() { return setLoopPingPong(-1); }

    // Each loop goes there and back again; -1 loops for ever.
    public LTDescr setLoopPingPong(int loops)
    {
        pingPong = true;
        loopCount = loops < 0 ? -1 : loops * 2;
        return this;
    }

    internal void Advance(float dt)
    {
        if (gameObject == null) { active = false; return; }
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return;
            dt = -delay;
        }
        if (!started)
        {
            started = true;
            from = read();
        }
        passed += dt;
        float ratio = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
        float p = EaseManager.Evaluate(ease, direction > 0 ? ratio : 1f - ratio);
        Vector3 v = Vector3.LerpUnclamped(from, to, p);
        if (write != null) write(v);
        if (onUpdate != null) onUpdate(v.x);
        if (ratio < 1f || !active) return;
        if (pingPong && loopCount != 1)
        {
            if (loopCount > 0) loopCount--;
            direction = -direction;
            passed = 0f;
            return;
        }
        active = false;
        if (onComplete != null) onComplete();
    }
}
