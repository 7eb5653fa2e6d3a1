/*
 * Shows a scaled freeze aura for a set lifetime. It plays a start sound on Install, and a
 * coroutine triggers the "Disappear" animation and then a finish sound. ForcedToDisappear cuts the
 * wait short. ResetData restores unit scale and allows another Install.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectFreezeAuraController : EffectController
{
    public Animator myAnimator;
    private IEnumerator actionDisappear;

    /// <summary>
    /// Makes a second Install call do nothing until ResetData clears this flag.
    /// </summary>
    private bool isInstalled;
    private bool forcedToDisappear;

    public override void ResetData()
    {
        isInstalled = false;
        transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void Install(float _selfDestructionTime, Vector3 _size)
    {
        if (!isInstalled)
        {
            transform.localScale = _size;
            forcedToDisappear = false;

            // Sets the lifetime field that the disappear coroutine reads.
            selfDestructionTime = _selfDestructionTime;

            actionDisappear = DoActionWaitToDisappear();
            StartCoroutine(actionDisappear);

            isInstalled = true;

            if (DataAudioList.Instance.listAudioInGamePlay.freezeStart != null)
            {
                AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.freezeStart, 1f);
            }
        }
    }

    private IEnumerator DoActionWaitToDisappear()
    {
        float _tmpTime = 0f;

        // Counts fixed steps until 0.5 s before the lifetime ends. For example, a lifetime of 3 s
        // triggers the animation at about 2.5 s and the finish sound about 0.4 s later. A lifetime
        // of 0.5 s or less skips the loop at once.
        while (!forcedToDisappear && _tmpTime < selfDestructionTime - 0.5f)
        {
            yield return Yielders.FixedUpdate;
            _tmpTime += Time.fixedDeltaTime;
        }

        // Runs after either the timer or the forced flag ends the loop. This coroutine does not
        // despawn the object itself.
        myAnimator.SetTrigger("Disappear");

        yield return Yielders.Get(0.4f);

        if (DataAudioList.Instance.listAudioInGamePlay.freezeFinish != null)
        {
            AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.freezeFinish, 1f);
        }
    }

    public void ForcedToDisappear()
    {
        forcedToDisappear = true;
    }
}
