/*
 * Explosion effect hook whose OnExplode plays explodeSfx when set and shakes the world view.
 */
using UnityEngine;

public class TriblastEffectController : MonoBehaviour 
{
    public AudioClip explodeSfx;

    public void OnExplode()
	{
        if (explodeSfx != null)
        {
            AudioManager.PlaySound(explodeSfx, 1f);
        }
        GamePlayManager.instance.shakeController.SetUpShakeWorldPoint(0.5f, 0.2f);
	}
}
