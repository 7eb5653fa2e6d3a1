/*
 * Bounces a bullet between enemies. Each hit on the locked target calls SetUpPingPong, which finds
 * another enemy nearby, re-aims and follows it, adding to the damage bonus each time until
 * maxCountPingPong bounces are used. The bounce settings are read from the GunPingPongController
 * in Install.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletPingPongController : BulletController
{
	[Header("Pingpong Info")]
	[Tooltip("Số lần Ping Pong")]
	public int maxCountPingPong;
	public float percentDamageBonusAfterPingPong;
	public float radiusFindNextTarget;
	public FindTargetController findTargetController;
	
	private int countPingPong;
	private float _tmpTimeCheckTriggerStay2D = 0;
	
	public override void ResetData()
	{
		base.ResetData();
		
		// Clears the rotation that SetUpPingPong gave myCompass, so a reused bullet starts
		// unrotated.
		myCompass.rotation = Quaternion.identity;
	}

	public override void Install(GunController _gun, Vector2 _des)
	{
		base.Install(_gun, _des);
		
		// This cast throws if the gun is not a GunPingPongController.
		maxCountPingPong = ((GunPingPongController)_gun).maxCountPingPong;
		percentDamageBonusAfterPingPong = ((GunPingPongController)_gun).percentDamageBonusAfterPingPong;
		radiusFindNextTarget = ((GunPingPongController)_gun).radiusFindNextTarget;
		
		countPingPong = 0;
        _tmpTimeCheckTriggerStay2D = Time.time;
		
		callbackHit += SetUpPingPong;
	}
	
	void SetUpPingPong(GameObject _target)
	{
        // A non-penetrating bullet ignores the hit here and never bounces.
        if (!info.canPenetrated) return;

        if (countPingPong >= maxCountPingPong)
		{
			SelfDestruction();
		}
		else
		{
			// Only the enemy just hit is excluded, so the next bounce may go back to an earlier
			// target.
			List<GameObject> pingpongedList = new List<GameObject>();
			pingpongedList.Add (_target);
			GameObject enemyObject = findTargetController.FindEnemyInArea(transform.position, radiusFindNextTarget, pingpongedList);
			if(enemyObject == null || !enemyObject.activeSelf)
			{
				SelfDestruction();
				return;
			}
			
			state = State.none;
			rotSpeed = -1f;
            if (moveTween != null)
            {
                LeanTween.cancel(gameObject, moveTween.uniqueId);
            }
            moveTween = null;
            //Rotation
            Vector3 tmpPosDirSub = enemyObject.transform.position - transform.position;
            tmpPosDirSub.Normalize();
            zAngle = Mathf.Atan2(tmpPosDirSub.y, tmpPosDirSub.x) * Mathf.Rad2Deg - 90f;
            myCompass.rotation = Quaternion.Euler(0f, 0f, zAngle);
			
			SetUpFollow(enemyObject, zAngle);			
            // Grows with each bounce: at 20 per bounce, three bounces raise percentDamageBonus by
            // 60.
            info.parameterBonus.percentDamageBonus += percentDamageBonusAfterPingPong;
            
            countPingPong += 1;
		}
	}

    void OnTriggerStay2D(Collider2D other)
    {
        // Checks at most once every 0.1 s, and only for an Enemy collider whose parent is the
        // locked target.
        if (Time.time - _tmpTimeCheckTriggerStay2D < 0.1f) return;

        if (other.CompareTag("Enemy"))
        {
            if (other.transform.parent.gameObject.Equals(targetLocked))
            {
                if (callbackHit != null)
                {
                    callbackHit(other.transform.parent.gameObject);
                }
            }
        }
        _tmpTimeCheckTriggerStay2D = Time.time;
    }
}
