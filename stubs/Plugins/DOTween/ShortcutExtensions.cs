// A stand-in for DOTween: the shortcut tweens that the game starts on its transforms.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sideways2D }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            // SetSpeedBased has no effect on this stub's tween: duration stays in seconds, while
            // DOTween would read it as units per second.
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration,
                () => from = target.localScale,
                p => target.localScale = Vector3.LerpUnclamped(from, endValue, p));
        }

        // The path runs from the position at the start through each waypoint. Curved paths (CatmullRom) are
        // followed as straight segments between the waypoints here.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            // pathMode and resolution are ignored in this stub.
            var points = new List<Vector3>();
            var lengths = new List<float>();
            int reached = -1;
            Tweener tween = null;
            tween = new Tweener(target, duration,
                () =>
                {
                    points.Add(target.position);
                    points.AddRange(path);
                    lengths.Add(0f);
                    for (int i = 1; i < points.Count; i++) lengths.Add(lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]));
                    if (tween.isSpeedBased) tween.duration = duration > 0f ? lengths[lengths.Count - 1] / duration : 0f;
                },
                p =>
                {
                    float total = lengths[lengths.Count - 1];
                    float d = p * total;
                    int seg = 0;
                    while (seg < points.Count - 2 && lengths[seg + 1] < d) seg++;
                    Vector3 pos = points[seg];
                    if (points.Count > 1)
                    {
                        float len = lengths[seg + 1] - lengths[seg];
                        pos = len > 0f ? Vector3.LerpUnclamped(points[seg], points[seg + 1], (d - lengths[seg]) / len) : points[seg + 1];
                    }
                    target.position = pos;
                    int now = 0;
                    while (now < points.Count - 1 && (lengths[now + 1] <= d || p >= 1f)) now++;
                    while (reached < now)
                    {
                        reached++;
                        if (tween.onWaypointChange != null && tween.active) tween.onWaypointChange(reached);
                    }
                });
            return tween;
        }
    }
}
