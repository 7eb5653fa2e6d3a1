/*
 * Tutorial hand pointer that starts invisible (sprite alpha 0, trail emission 0). The first Show
 * makes it visible at alpha 1 with a trail rate of 10, later calls only reactivate the object, and
 * Hide stops the spline movement and deactivates it.
 */
using UnityEngine;

public class HandGuideController : MonoBehaviour
{
    public SpriteRenderer mySprite;
    public ParticleSystem myTrail;
    public SWS.splineMove splineMove;

    /// <summary>
    /// Set by the first Show so the visibility setup runs once per instance.
    /// </summary>
    private bool firstime;

    private void Awake()
    {
        var _color = mySprite.color;
        _color.a = 0;
        mySprite.color = _color;

        var emission = myTrail.emission;
        emission.rate = new ParticleSystem.MinMaxCurve(0);
    }
    public void Show()
    {
        if (firstime == false)
        {
            var _color = mySprite.color;
            _color.a = 1;
            mySprite.color = _color;

            var emission = myTrail.emission;
            emission.rate = new ParticleSystem.MinMaxCurve(10);
            firstime = true;
        }
        if (gameObject.activeSelf == false) gameObject.SetActive(true);
    }
    public void Hide()
    {
        splineMove.Stop();
        gameObject.SetActive(false);
    }
}
