/*
 * Shows and hides a panel by tweening its Y scale, and keeps one stored zoom-in and one stored
 * zoom-out routine; starting either one stops the other. Raycasts are turned on after a zoom-in
 * finishes and off after a zoom-out finishes. SetCanvasGroupActive switches visibility and input
 * at once, and when hiding it also stops every coroutine on the panel.
 */
using UnityEngine;
using System.Collections;
using MonsterTrainer;
using ST;
using DG.Tweening;

public class UIPanel : MonoBehaviour
{
    public CanvasGroup canvasGroup;

    public IEnumerator behaviorZoomIn;
    public IEnumerator behaviorZoomOut;

    public virtual void SetCanvasGroupActive(bool isActive)
    {
        this.canvasGroup.alpha = isActive ? 1 : 0;
        this.canvasGroup.blocksRaycasts = isActive;

        if(isActive == false)
        {
            this.StopAllCoroutines();
            this.behaviorZoomOut = null;
            this.behaviorZoomIn = null;
        }
    }

    public Coroutine StartZoomIn(float duration)
    {
        this.gameObject.SetActive(true);
        if (behaviorZoomIn == null)
        {
            behaviorZoomIn = ZoomIn(duration);
        }
        return this.StartCoroutine(behaviorZoomIn);
    }

    public IEnumerator ZoomIn(float duration)
    {
        SmartTweenScaleY tweenAlpha = SmartTween.TweenScaleY(transform);
        tweenAlpha.duration = duration;
        // Starts from the world Y scale, while the zoom-out starts from the local Y scale.
        tweenAlpha.fromValue = transform.lossyScale.y;
        tweenAlpha.toValue = 1f;

        // Stopping the zoom-out here keeps the two routines from driving the scale at the same
        // time.
        StopZoomOut();

        yield return tweenAlpha.routine;

        canvasGroup.blocksRaycasts = true;

        // Clearing the field lets the next StartZoomIn build a new routine with its own duration.
        behaviorZoomIn = null;
        yield break;
    }
    public void StopZoomIn()
    {
        if (this.behaviorZoomIn != null)
        {
            this.StopCoroutine(this.behaviorZoomIn);
            this.behaviorZoomIn = null;
        }
    }
    public Coroutine StartZoomOutAndStop(float duration)
    {
        this.gameObject.SetActive(true);
        if (this.behaviorZoomOut == null)
        {
            this.behaviorZoomOut = ZoomOutAndStop(duration);
        }
        return this.StartCoroutine(this.behaviorZoomOut);
    }

    public IEnumerator ZoomOutAndStop(float duration)
    {
        SmartTweenScaleY tweenAlpha = SmartTween.TweenScaleY(transform);
        tweenAlpha.duration = duration;
        tweenAlpha.fromValue = transform.localScale.y;
        tweenAlpha.toValue = 0f;

        StopZoomIn();

        yield return tweenAlpha.routine;

        // Input stays blocked once the panel has shrunk to zero height.
        canvasGroup.blocksRaycasts = false;

        this.behaviorZoomOut = null;
        yield break;
    }

    public void StopZoomOut()
    {
        if (this.behaviorZoomOut != null)
        {
            this.StopCoroutine(this.behaviorZoomOut);
            this.behaviorZoomOut = null;
        }
    }
}
