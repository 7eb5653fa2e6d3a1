// A stand-in for Simple Waypoint System: moves its object along a path's waypoints with a DOTween path tween.
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace SWS
{
    // Paths are followed as straight segments between the waypoints (curved paths too).
    public class splineMove : MonoBehaviour
    {
        public enum TimeValue { time, speed }
        public enum LoopType { none, loop, pingPong, random, yoyo }

        public PathManager pathContainer;
        public bool onStart;
        public bool moveToPath;
        public bool reverse;
        public int startPoint;
        [HideInInspector] public int currentPoint;
        public TimeValue timeValue = TimeValue.speed;
        public float speed = 5f;
        public Ease easeType = Ease.Linear;
        public LoopType loopType = LoopType.none;
        [HideInInspector] public List<UnityEvent> events = new List<UnityEvent>();
        [NonSerialized] public Tweener tween;

        Vector3[] waypoints;
        float originSpeed;
        Coroutine waitRoutine;

        void Start()
        {
            if (onStart) StartMove();
        }

        public void StartMove()
        {
            if (pathContainer == null)
            {
                Debug.LogWarning(gameObject.name + " has no path! Please set Path Container.");
                return;
            }
            waypoints = Array.ConvertAll(pathContainer.waypoints, w => w.position);
            if (originSpeed <= 0f) originSpeed = speed;
            startPoint = Mathf.Clamp(startPoint, 0, waypoints.Length - 1);
            int index = startPoint;
            if (reverse)
            {
                Array.Reverse(waypoints);
                index = waypoints.Length - 1 - index;
            }
            if (events == null) events = new List<UnityEvent>();
            while (events.Count < waypoints.Length) events.Add(new UnityEvent());
            Stop();
            if (moveToPath) CreateTween(index, true, i => { if (i > 0) { moveToPath = false; CreateTween(index, false, null); } });
            else CreateTween(index, false, null);
        }

        // Goes on from where the object stands towards the waypoint after the last one reached.
        public void StartMoveAtLastPoint()
        {
            if (waypoints == null) { StartMove(); return; }
            int next = (reverse ? waypoints.Length - 1 - currentPoint : currentPoint) + 1;
            Stop();
            if (next >= waypoints.Length) { ReachedEnd(); return; }
            CreateTween(next, true, null);
        }

        public void SetOriginSpeed(float value) { originSpeed = value; }

        public void Stop()
        {
            StopAllCoroutines();
            if (tween != null) tween.Kill();
            tween = null;
        }

        public void Pause(float seconds = 0f)
        {
            if (waitRoutine != null) StopCoroutine(waitRoutine);
            if (tween != null) tween.Pause();
            if (seconds > 0f) waitRoutine = StartCoroutine(Wait(seconds));
        }

        public void Resume()
        {
            if (waitRoutine != null) StopCoroutine(waitRoutine);
            if (tween != null) tween.Play();
        }

        // A speed of zero holds the object where it is.
        public void ChangeSpeed(float value)
        {
            float scale;
            if (timeValue == TimeValue.speed) scale = originSpeed > 0f ? value / originSpeed : 0f;
            else scale = value > 0f ? originSpeed / value : 0f;
            speed = value;
            if (tween != null) tween.timeScale = scale;
        }

        IEnumerator Wait(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            Resume();
        }

        // From the current position (fromHere) or from waypoint 'first', through waypoints first.. to the end.
        void CreateTween(int first, bool fromHere, Action<int> onWaypoint)
        {
            if (tween != null) tween.Kill();
            if (!fromHere) transform.position = waypoints[first];
            int skip = fromHere ? first : first + 1;
            var path = new Vector3[waypoints.Length - skip];
            Array.Copy(waypoints, skip, path, 0, path.Length);
            // The object's rotation is left alone and the path is taken in world space, whereas
            // the package can orient the object along the path and follow local paths.
            tween = transform.DOPath(path, originSpeed).SetEase(easeType);
            if (timeValue == TimeValue.speed) tween.SetSpeedBased();
            int offset = fromHere ? first - 1 : first;
            tween.OnWaypointChange(i =>
            {
                if (onWaypoint != null) { onWaypoint(i); return; }
                if (fromHere && i == 0) return;
                OnWaypointChange(offset + i);
            });
            if (onWaypoint == null) tween.OnComplete(ReachedEnd);
            if (originSpeed != speed) ChangeSpeed(speed);
        }

        void OnWaypointChange(int index)
        {
            if (reverse) index = waypoints.Length - 1 - index;
            currentPoint = index;
            if (events != null && index < events.Count && events[index] != null) events[index].Invoke();
        }

        void ReachedEnd()
        {
            switch (loopType)
            {
                case LoopType.none:
                    return;
                case LoopType.pingPong:
                case LoopType.yoyo:
                    reverse = !reverse;
                    Array.Reverse(waypoints);
                    CreateTween(0, false, null);
                    break;
                default: // loop; random runs the waypoints in order too
                    currentPoint = 0;
                    CreateTween(0, false, null);
                    break;
            }
        }

        void OnDestroy()
        {
            if (tween != null) tween.Kill();
        }
    }
}
