/*
 * Fires the animator's DisAppear trigger, but only while the object is itself active.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmotionController : MonoBehaviour
{
    public Animator myAnimator;

    public void SetDisAppear()
    {
        if(!gameObject.activeSelf)
        {
            return;
        }
        myAnimator.SetTrigger("DisAppear");
    }
}
