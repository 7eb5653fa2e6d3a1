/*
 * Animation event receiver that forwards the shot frame to monster11's gun.
 */
using UnityEngine;
using UnityEngine.UI;

public class Monster11AnimatorEventTrigger : MonoBehaviour
{
    public Monster11Controller monster11;

    public void Shot()
    {
        monster11.OnAnimShotEventFired();
    }
}
