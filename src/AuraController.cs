/*
 * Shows and hides an aura object with the Show and Hide animator triggers, and deactivates it
 * timeToHide seconds after a Hide trigger.
 */
using System.Collections;
using UnityEngine;

public class AuraController : MonoBehaviour
{
    public Animator myAnimator;
    public float timeToHide = 0.3f;

    private IEnumerator actionHide;

    /// <summary>
    /// Cancels a pending hide first, so a show during the hide animation is not switched off when
    /// the wait ends.
    /// </summary>
    public void SetVisible()
    {
        if (actionHide != null)
        {
            StopCoroutine(actionHide);
            actionHide = null;
        }

        gameObject.SetActive(true);
        if (myAnimator != null)
        {
            myAnimator.SetTrigger("Show");
        }
    }

    public void Hide()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (myAnimator == null)
        {
            SetDisable();
            return;
        }

        // A hide already in progress is not restarted.
        if (actionHide == null)
        {
            myAnimator.SetTrigger("Hide");
            actionHide = DoActionHide();
            StartCoroutine(actionHide);
        }
    }

    IEnumerator DoActionHide()
    {
        yield return Yielders.Get(timeToHide);
        // Cleared before SetDisable so that SetDisable does not try to stop this same coroutine.
        actionHide = null;
        SetDisable();
    }

    public void SetDisable()
    {
        if (actionHide != null)
        {
            StopCoroutine(actionHide);
            actionHide = null;
        }

        gameObject.SetActive(false);
    }
}
