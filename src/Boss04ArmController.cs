/*
 * Boss arm made invincible before base install; it forwards trigger entries to
 * OnEventTriggerEnter2D.
 */
using UnityEngine;

public class Boss04ArmController : IBossUnderlingController
{
	public override void Install(int level, int index)
	{
		isInvincible = true;
		base.Install(level, index);
	}
	
	public void OnTriggerEnter2D(Collider2D other)
	{
		OnEventTriggerEnter2D(other);
	}
}
