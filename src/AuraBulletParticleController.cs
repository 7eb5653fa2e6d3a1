/*
 * Shows or hides an aura particle effect and tints its first particle system by the bullet's
 * element. SetEnable activates the object and picks a start colour. SetDisable hides it at once.
 * DoActionDisable instead stops emission on both systems and hides the object one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Đây là aura của hiệu ứng bắn phát ra
public class AuraBulletParticleController : MonoBehaviour
{
    public ColorElementBullet colorElementBullet;
    public ParticleSystem aura00 = null;
    public ParticleSystem aura01 = null;

    /// <summary>
    /// The object is activated before the colour is set. The unknown element falls back to white.
    /// Only aura00 is tinted; aura01 keeps whatever colour it already has.
    /// </summary>
    public void SetEnable(ICharacterController.Element _element)
    {
        gameObject.SetActive(true);

        switch (_element)
        {
            case ICharacterController.Element.unknown:
                if (aura00 != null)
                {
                    aura00.startColor = Color.white;
                }
                break;
            case ICharacterController.Element.fire:
                if (aura00 != null)
                {
                    aura00.startColor = colorElementBullet.fire;
                }
                break;
            case ICharacterController.Element.wood:
                if (aura00 != null)
                {
                    aura00.startColor = colorElementBullet.wood;
                }
                break;
            case ICharacterController.Element.water:
                if (aura00 != null)
                {
                    aura00.startColor = colorElementBullet.water;
                }
                break;
        }
    }

    public void SetDisable()
    {
        // Hide
        gameObject.SetActive(false);
    }

    private IEnumerator DoActionDisable()
    {
        // With the emission rate at zero, particles already emitted can play out during the
        // one-second wait instead of vanishing at once. Both aura00 and aura01 must be assigned
        // here, since neither is null-checked.
        ParticleSystem.EmissionModule ems = aura00.emission;
        ParticleSystem.MinMaxCurve rate = new ParticleSystem.MinMaxCurve(0);
        ems.rate = rate;

        ems = aura01.emission;
        rate = new ParticleSystem.MinMaxCurve(0);
        ems.rate = rate;

        yield return Yielders.Get(1f);
        gameObject.SetActive(false);
    }
}
