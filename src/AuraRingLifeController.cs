/*
 * Plays a ring particle effect tinted by an element colour and deactivates the object lifeTime
 * seconds later.
 */
using System.Collections;
using UnityEngine;

public class AuraRingLifeController : MonoBehaviour
{
    public ColorElementBullet colorElement;
    public ParticleSystem ring;
    public float lifeTime = 1f;

    public void Run(ICharacterController.Element _element)
    {
        // Stops an earlier hide timer, so a repeated Run gets its full lifeTime instead of being
        // cut short.
        StopAllCoroutines();
        gameObject.SetActive(true);

        if (ring != null)
        {
            switch (_element)
            {
                case ICharacterController.Element.fire:
                    ring.startColor = colorElement.fire;
                    break;
                case ICharacterController.Element.water:
                    ring.startColor = colorElement.water;
                    break;
                case ICharacterController.Element.wood:
                    ring.startColor = colorElement.wood;
                    break;
                // Any element other than fire, water or wood gets a white ring.
                default:
                    ring.startColor = Color.white;
                    break;
            }
            ring.Play();
        }

        StartCoroutine(DoActionWaitToHide());
    }

    IEnumerator DoActionWaitToHide()
    {
        yield return Yielders.Get(lifeTime);
        gameObject.SetActive(false);
    }
}
