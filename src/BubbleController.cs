/*
 * Moves like a normal bullet until SetUpJoin redirects it to chase a target GameObject. Joining
 * cancels tweens and the follow coroutines, faces the target, and starts DoActionJoin, which
 * re-aims straight at the target every fixed step. Once within 0.1 units it calls onJoinFinished
 * once and self-destructs. If the target is lost or inactive, it triggers the "Disappear"
 * animation and stops without self-destructing.
 */
using UnityEngine;
using System.Collections;

public class BubbleController : BulletController
{
	public enum SubState {none, join}
	private SubState currentSubState;
	public Animator myAnimator;

	private System.Action onJoinFinished;
	private IEnumerator actionJoinTarget;

	void Awake()
	{
		base.Awake();
		info.style = BulletInfo.BulletStyle.bubble;
	}

	public override void ResetData()
	{
		base.ResetData();
		actionJoinTarget = null;
		currentSubState = SubState.none;
		onJoinFinished = null;
	}

	public override void SetUpMove(LeanTweenType _leanTweenType= default(LeanTweenType))
	{
		// While a join coroutine is running, base movement requests are ignored, so they cannot
		// pull the bubble off the target.
		if (currentSubState == SubState.join && actionJoinTarget != null) 
		{
			return;
		}

		base.SetUpMove(_leanTweenType);
	}

	public void SetUpJoin(GameObject _target, System.Action _onFinished)
	{
		if (!isInstalled ) 
		{
			return;
		}

		if (_target == null) 
		{
			return;
		}

		if (currentSubState != SubState.join) 
		{
			// Leaving the move state and cancelling every tween on the object stops the normal
			// flight before the chase starts.
			state = State.none;
			currentSubState = SubState.join;
			LeanTween.cancel(gameObject);
			// actionJoinTarget guards against starting a second chase coroutine.
			if (actionJoinTarget == null) 
			{
				if (actionWaitAndStopFollowingTarget != null) 
				{
					StopCoroutine(actionWaitAndStopFollowingTarget);
					actionWaitAndStopFollowingTarget = null;
				}
				if (actionFollowTarget != null) 
				{
					StopCoroutine(actionFollowTarget);
					actionFollowTarget = null;
				}
				targetLocked = _target;
				onJoinFinished = _onFinished;

				Vector3 dir = targetLocked.transform.position - compass.position;
				dir.Normalize();
				zAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
				compass.rotation = Quaternion.Euler (0, 0, zAngle);

				actionJoinTarget = DoActionJoin();
				StartCoroutine(actionJoinTarget);
			}
		}
	}

	IEnumerator DoActionJoin() 
	{
		while (currentSubState == SubState.join) 
		{
			yield return Yielders.FixedUpdate;

			if (targetLocked != null)
			{
				// On these exits actionJoinTarget stays set, so SetUpMove keeps returning early
				// until ResetData clears it.
				if (!targetLocked.activeSelf) 
				{
					myAnimator.SetTrigger("Disappear");
					yield break;
				}
				else
				{
					Vector3 dir = targetLocked.transform.position - compass.position;
					dir.Normalize();
					zAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
					Quaternion desiredRot = Quaternion.Euler (0, 0, zAngle);
					// The heading is set outright each step with no turn-rate limit, unlike the
					// boomerang's RotateTowards.
					compass.rotation = Quaternion.Euler (0, 0, zAngle);
				}
			}
			else
			{
				myAnimator.SetTrigger("Disappear");
				yield break;
			}

			Vector3 pos = transform.position;
			Vector3 velocity = new Vector3 (0, speed * Time.fixedDeltaTime, 0);
			pos += compass.rotation * velocity;
			transform.position = pos;

			if (Vector3.Distance(transform.position, targetLocked.transform.position) <= 0.1f) 
			{
				if (onJoinFinished != null) 
				{
					onJoinFinished();
					onJoinFinished = null;
				}
				break;
			}
		}

		// The field is cleared before SelfDestruction, so a reused bubble can join again.
		actionJoinTarget = null;

		SelfDestruction();
	}
}
