/*
 * Shows a boss warning overlay with the boss's element icon, name and level. The overlay fades in,
 * the background pulses in a looping tween, and two strips of warning text scroll endlessly in
 * opposite directions. Show first cancels any pulse and scroll loops still running, so calling it
 * again restarts cleanly. Hide cancels the pulse and fades the overlay out. It returns a coroutine
 * that waits until the alpha reaches 0 and only then stops the scroll loops.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class BossWarning : MonoBehaviour 
{
    [SerializeField]
    CanvasGroup canvasGroup;
    [SerializeField]
    Image background;
    /// <summary>
    /// Handle of the looping background pulse, kept so Show and Hide can cancel it by id; cleared
    /// when the tween completes.
    /// </summary>
    LTDescr bgTween;
    [SerializeField]
    List<Image> textWarningOnLeft;
    [SerializeField]
    List<Image> textWarningOnRight;

    public Sprite iconElementFire;
    public Sprite iconElementWood;
    public Sprite iconElementWater;

    public Image iconElement;
    public Text txtName;
    public Text txtLevel;

    /// <summary>
    /// Running scroll coroutines, stored so a repeated Show or a finished Hide can stop them.
    /// </summary>
    IEnumerator actionMoveTextWarningOnLeft;
    IEnumerator actionMoveTextWarningOnRight;

    void Awake()
    {
        // Starts invisible; Show fades it in.
        canvasGroup.alpha = 0;
    }

    public void Show(ICharacterController.Element _element, string _name, int _level)
    {
        // Stopping the previous pulse and scroll loops first keeps repeated Show calls from
        // stacking tweens or running two scroll loops per strip.
        if (bgTween != null)
            LeanTween.cancel(background.gameObject, bgTween.uniqueId);
        bgTween = null;
        
        if (actionMoveTextWarningOnLeft != null)
            StopCoroutine(actionMoveTextWarningOnLeft);
        actionMoveTextWarningOnLeft = null;
        
        if (actionMoveTextWarningOnRight != null)
            StopCoroutine(actionMoveTextWarningOnRight);
        actionMoveTextWarningOnRight = null;
        // Background alpha is reset to 0 so the pulse always starts from transparent; c is reused
        // inside the pulse callback, which rereads the colour each update so only alpha changes.
        var c = background.color;
        c.a = 0;
        background.color = c;

        switch (_element)
        {
            case ICharacterController.Element.fire:
                iconElement.sprite = iconElementFire;
                break;
            case ICharacterController.Element.wood:
                iconElement.sprite = iconElementWood;
                break;
            case ICharacterController.Element.water:
                iconElement.sprite = iconElementWater;
                break;
            // Any other element value falls back to the fire icon.
            default:
                iconElement.sprite = iconElementFire;
                break;
        }

        txtName.text = _name;
        txtLevel.text = _level.ToString();

        LeanTween.value(this.gameObject, canvasGroup.alpha, 1f, 1f).setOnUpdate((float _value) =>
            {
                canvasGroup.alpha = _value;
            });
        // Ping-pongs between alpha 0 and 0.2, each leg taking 0.5 seconds, until cancelled.
        bgTween = LeanTween.value(background.gameObject, background.color.a, 0.2f, 0.5f).setLoopPingPong().setOnUpdate((float _value) =>
            {
                c = background.color;
                c.a = _value;
                background.color = c;
            })
                .setOnComplete(() =>
                    {
                        bgTween = null;
                    });


        // The left strip scrolls down at 8 units per second and the right strip scrolls up at the
        // same speed.
        actionMoveTextWarningOnLeft = DoActionMoveTextWarning(textWarningOnLeft, -8f);
        StartCoroutine(actionMoveTextWarningOnLeft);

        actionMoveTextWarningOnRight = DoActionMoveTextWarning(textWarningOnRight, 8f);
        StartCoroutine(actionMoveTextWarningOnRight);
    }

    /// <summary>
    /// Runs until stopped. Each frame it finds the image furthest against the scroll direction
    /// (highest when moving down, lowest when moving up) and shifts every image by speed times
    /// frame time. Any image that has fully left the camera view is then placed one text height
    /// beyond that image, so the strip wraps around endlessly.
    /// </summary>
    IEnumerator DoActionMoveTextWarning(List<Image> listImg, float _speed)
    {
        while (true)
        {
            yield return null;

            // With one image or none there is nothing to wrap, so the loop just idles.
            if (listImg != null && listImg.Count > 1)
            {
                GameObject lastObj = listImg[ 0 ].gameObject;
            
                if (_speed != 0f)
                {
                    for (int i = 0; i < listImg.Count; i++)
                    {
                        Vector3 pos = listImg[i].transform.position;
                        if (_speed < 0f)
                        {
                            if (lastObj.transform.position.y < pos.y)
                                lastObj = listImg[i].gameObject;
                        }
                        else
                        {
                            if (lastObj.transform.position.y > pos.y)
                                lastObj = listImg[i].gameObject;
                        }
                    }
                }
            
                for (int i = 0; i < listImg.Count; i++)
                {
                    Vector3 pos = listImg[ i ].transform.position;
                    // Example: at speed -8 and a 0.02 second frame, each image drops 0.16 units.
                    pos.y += _speed * Time.deltaTime;
                    listImg[ i ].transform.position = pos;
                }
            
                // Height of one text image in world units, used both for the off-screen test and
                // as the spacing when an image wraps.
                float _heightText = 3.53f;
                if (_speed != 0f)
                {
                    for (int i = 0; i < listImg.Count; i++)
                    {
                        Vector3 pos = listImg[i].transform.position;
                        Vector3 posCamera = Camera.main.transform.position;

                        if (_speed < 0f)
                        {
                            // Example: with the camera at y 0 and a view height of 10, an image at
                            // y -6.8 has its top at -5.035, at or below -5, so it moves to 3.53
                            // above the topmost image.
                            if (pos.y + _heightText/2f <= posCamera.y - Constant.SizeOfCamera().y/2f)
                            {
                                pos.y = lastObj.transform.position.y + _heightText;
                            
                                listImg[i].transform.position = pos;
                            }
                        }
                        else
                        {
                            if (pos.y - _heightText/2f >= posCamera.y + Constant.SizeOfCamera().y/2f)
                            {
                                pos.y = lastObj.transform.position.y - _heightText;
                                listImg[i].transform.position = pos;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the coroutine so callers can yield until the fade has finished and scrolling has
    /// stopped.
    /// </summary>
    public Coroutine Hide()
    {
        if (bgTween != null)            
            LeanTween.cancel(background.gameObject, bgTween.uniqueId);
        bgTween = null;

        LeanTween.value(this.gameObject, canvasGroup.alpha, 0f, 0.5f).setOnUpdate((float _value) =>
            {
                canvasGroup.alpha = _value;
            });
        return StartCoroutine(DoActionHide());
    }

    IEnumerator DoActionHide()
    {
        // Polls each frame until the 0.5 second fade reaches 0; the scroll loops are stopped only
        // after that, so the text keeps moving while it fades.
        while (canvasGroup.alpha > 0)
        {
            yield return null;
        }

        if (actionMoveTextWarningOnLeft != null)
            StopCoroutine(actionMoveTextWarningOnLeft);
        actionMoveTextWarningOnLeft = null;

        if (actionMoveTextWarningOnRight != null)
            StopCoroutine(actionMoveTextWarningOnRight);
        actionMoveTextWarningOnRight = null;
    }
}
