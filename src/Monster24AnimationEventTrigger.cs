/*
 * Forwards the Heal animation event to its Monster24Controller.
 */
using UnityEngine;

public class Monster24AnimationEventTrigger : MonoBehaviour
{
	public Monster24Controller monster24;

	public void Heal()
	{
		monster24.OnHealAnimationEventCallback();
	}
}
