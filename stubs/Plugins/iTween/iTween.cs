// A stand-in for iTween: a tween component on the target that advances each frame on the engine stand-in's clock.
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart,
        easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo,
        easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce,
        easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
    }

    Hashtable args;
    string type, method;
    bool isLocal, running, stopped;
    float time, delay, percentage;
    Ease ease;
    Vector3[] points;
    float fromValue, toValue;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        // With an odd count, this stub silently drops the last argument, while iTween.Hash logs an
        // error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, "move", "from"); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }

    public static void Stop(GameObject target)
    {
        foreach (iTween t in target.GetComponents<iTween>()) t.Dispose();
    }

    /// <summary>
    /// Keys that this stub never reads, such as looptype or onstart, have no effect here; iTween
    /// loops the tween or calls the onstart method for them.
    /// </summary>
    static void Launch(GameObject target, Hashtable args, string type, string method)
    {
        iTween t = target.AddComponent<iTween>();
        t.args = args;
        t.type = type;
        t.method = method;
        t.isLocal = args.Contains("islocal") && (bool)args["islocal"];
        t.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        t.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        object e = args["easetype"];
        EaseType easeType = e is string s ? (EaseType)Enum.Parse(typeof(EaseType), s, true) : e != null ? (EaseType)e : EaseType.easeOutExpo;
        t.ease = EaseManager.FromName(easeType);
    }

    IEnumerator Start()
    {
        if (delay > 0f) yield return new WaitForSeconds(delay);
        if (stopped) yield break;
        TweenStart();
    }

    void TweenStart()
    {
        // A new move or scale replaces a running one of the same kind on this object.
        foreach (iTween other in GetComponents<iTween>())
        {
            if (other != this && other.running && other.type == type && type != "value") other.Dispose();
        }
        if (type == "value")
        {
            fromValue = Convert.ToSingle(args["from"]);
            toValue = Convert.ToSingle(args["to"]);
        }
        else if (type == "move" && args.Contains("path"))
        {
            Vector3[] path = args["path"] as Vector3[] ?? Array.ConvertAll((Transform[])args["path"], p => p.position);
            points = new Vector3[path.Length + 1];
            points[0] = Current();
            path.CopyTo(points, 1);
        }
        else
        {
            Vector3 from = Current();
            Vector3 to = from;
            string key = type == "move" ? "position" : "scale";
            if (args[key] is Transform tr) to = type == "move" ? (isLocal ? tr.localPosition : tr.position) : tr.localScale;
            else if (args.Contains(key)) to = (Vector3)args[key];
            if (args.Contains("x")) to.x = Convert.ToSingle(args["x"]);
            if (args.Contains("y")) to.y = Convert.ToSingle(args["y"]);
            if (args.Contains("z")) to.z = Convert.ToSingle(args["z"]);
            points = method == "from" ? new[] { to, from } : new[] { from, to };
        }
        if (args.Contains("speed") && points != null)
        {
            float length = 0f;
            for (int i = 1; i < points.Length; i++) length += Vector3.Distance(points[i - 1], points[i]);
            time = length / Convert.ToSingle(args["speed"]);
        }
        running = true;
        Apply(0f);
    }

    void Update()
    {
        if (!running || stopped) return;
        percentage = time > 0f ? Mathf.Clamp01(percentage + Time.deltaTime / time) : 1f;
        Apply(EaseManager.Evaluate(ease, percentage));
        if (stopped) return;
        if (percentage >= 1f)
        {
            Dispose();
            Callback("oncomplete");
        }
    }

    Vector3 Current()
    {
        if (type == "scale") return transform.localScale;
        return isLocal ? transform.localPosition : transform.position;
    }

    void Apply(float p)
    {
        if (type == "value")
        {
            Callback("onupdate", Mathf.LerpUnclamped(fromValue, toValue, p));
            return;
        }
        Vector3 v = PointOnPath(p);
        if (type == "scale") transform.localScale = v;
        else if (isLocal) transform.localPosition = v;
        else transform.position = v;
    }

    // Paths are followed as straight segments between their points.
    Vector3 PointOnPath(float p)
    {
        // Unlike this stub, iTween does not move along straight lines through a path of three or
        // more points; it follows a Catmull-Rom curve through them.
        if (points.Length == 2) return Vector3.LerpUnclamped(points[0], points[1], p);
        float total = 0f;
        for (int i = 1; i < points.Length; i++) total += Vector3.Distance(points[i - 1], points[i]);
        float d = Mathf.Clamp01(p) * total;
        for (int i = 1; i < points.Length; i++)
        {
            float len = Vector3.Distance(points[i - 1], points[i]);
            if (d <= len && len > 0f) return Vector3.Lerp(points[i - 1], points[i], d / len);
            d -= len;
        }
        return points[points.Length - 1];
    }

    // Calls the named method on the given target (this object by default), as iTween's SendMessage does.
    void Callback(string name, object value = null)
    {
        if (!args.Contains(name)) return;
        GameObject target = args[name + "target"] as GameObject ?? gameObject;
        if (target == null) return;
        object param = value ?? args[name + "params"];
        target.SendMessage((string)args[name], param);
    }

    void Dispose()
    {
        stopped = true;
        running = false;
        Destroy(this);
    }
}
