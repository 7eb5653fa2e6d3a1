/*
 * Shows and hides a cloud-and-fog effect. Show restarts particle emission at 15 and fades the fog
 * sprite's alpha from 0 to 1 over 2 s. Hide stops emission and fades the fog back to 0 over 2 s.
 * When a fade completes it can run a caller-supplied coroutine and wait for it, and after a hide
 * the object deactivates. The two LTDescr fields let each call cancel the other's running tween.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CloudController : MonoBehaviour {
    [SerializeField]
    protected ParticleSystem cloud;
    [SerializeField]
    protected SpriteRenderer fog;

    LTDescr showTween;
    LTDescr hideTween;

    /// <summary>
    /// Starts with emission off and the object inactive until Show is called.
    /// </summary>
    private void Awake() {
        var emissionModule = cloud.emission;
        var rateOverTime = new ParticleSystem.MinMaxCurve(0);
        emissionModule.rate = rateOverTime;

        gameObject.SetActive(false);
    }
    /// <summary>
    /// Cancelling the hide tween here means a Show issued during a Hide stops that Hide's later
    /// deactivation.
    /// </summary>
    private void ResetData() {
        Color c = fog.color;
        c.a = 0f;
        fog.color = c;

        if (showTween != null) {
            LeanTween.cancel(fog.gameObject, showTween.uniqueId);
        }
        showTween = null;
        if (hideTween != null) {
            LeanTween.cancel(fog.gameObject, hideTween.uniqueId);
        }
        hideTween = null;
    }

    public void Show(Func<Coroutine> _onFinished) {
        ResetData();
        gameObject.SetActive(true);
        var emissionModule = cloud.emission;
        var rateOverTime = new ParticleSystem.MinMaxCurve(15);
        emissionModule.rate = rateOverTime;

        showTween = LeanTween.value(fog.gameObject, 0f, 1f, 2f).setOnUpdate((float _value) => {
            Color c = fog.color;
            c.a = _value;
            fog.color = c;
        }).setOnComplete(() => {
            showTween = null;
            if (_onFinished != null) {
                StartCoroutine(DoActionShowFinished(_onFinished));
            }
        });
    }
    IEnumerator DoActionShowFinished(Func<Coroutine> _onFinished) {
        // Yielding the returned Coroutine waits for it to finish, then one more frame passes.
        yield return _onFinished();
        yield return null;
    }
    public void Hide(Func<Coroutine> _onFinished) {
        if (showTween != null) {
            LeanTween.cancel(fog.gameObject, showTween.uniqueId);
        }
        showTween = null;

        var emissionModule = cloud.emission;
        var rateOverTime = new ParticleSystem.MinMaxCurve(0);
        emissionModule.rate = rateOverTime;

        // The fade always starts from alpha 1, so hiding partway through a show jumps the fog to
        // full opacity first.
        hideTween = LeanTween.value(fog.gameObject, 1f, 0f, 2f).setOnUpdate((float _value) => {
            Color c = fog.color;
            c.a = _value;
            fog.color = c;
        }).setOnComplete(() => {
            hideTween = null;
            if (_onFinished != null) {
                StartCoroutine(DoActionHideFinished(_onFinished));
            } else {
                gameObject.SetActive(false);
            }
        });
    }

    IEnumerator DoActionHideFinished(Func<Coroutine> _onFinished) {
        yield return _onFinished();
        gameObject.SetActive(false);
    }
}
