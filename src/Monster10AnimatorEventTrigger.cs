/*
 * Animation event receiver that forwards the shot frame to monster10's gun.
 */
using UnityEngine;
using UnityEngine.UI;

public class Monster10AnimatorEventTrigger : MonoBehaviour
{
    public Monster10Controller monster10;

	public void Shot()
	{
        monster10.OnAnimShotEventFired();
	}
}
