/*
 * Controls one boulder summoned in the fifth boss fight. StartShow places and activates it and
 * makes it damageable. StartMoveAround swings it side to side at a fixed height. Death is delayed:
 * SetUpDie starts a shake and runs the base death only after the shake ends and callbackOnKilled
 * has run. Each behavior keeps its coroutine handle, so it can be stopped, or not started twice.
 */
using System;
using System.Collections;
using UnityEngine;

public class Boss05BoulderController : IBossUnderlingController
{
	public Boss05BoulderObject boulderView;
	public Rigidbody2D body;
	[Header("[Setup]")]
	public float shakeDuration = 0.3f;
	public float shakePower = 0.2f;

	public System.Action onPlaySfxSummonShield;

	[Header("Debug")]
	public Coroutine behaviorDie;
	public Coroutine behaviorMove;
	public Coroutine behaviorShow;
	public Action callbackOnKilled;

	public override void Install(int level, int index)
	{
		base.Install(level, index);
		behaviorDie = null;
		behaviorMove = null;
		behaviorShow = null;
	}

	public override void SetUpDie()
	{
		// Ignores repeated death calls while the shake is still running.
		if(behaviorDie == null)
		{
			StartDie();
		}
	}

	public void OnTriggerEnter2D(Collider2D other)
	{
		OnEventTriggerEnter2D(other);
	}

	public Coroutine StartShow(Vector3 position)
	{
		gameObject.SetActive(true);
		return behaviorShow = StartCoroutine(Show(position));
	}

	public void StopShow()
	{
		if (behaviorShow != null)
		{
			StopCoroutine(behaviorShow);
			behaviorShow = null;
		}
	}

	public IEnumerator Show(Vector3 position)
	{
		boulderView.gameObject.SetActive(true);
		transform.position = position;
		// Sets both the transform and the rigidbody so the boulder appears at once at the new
		// position.
		body.MovePosition(position);
		canBeDamaged = true;
		yield return null;
	}

	public void PlaySfxCreateBoulder()
	{
		if(onPlaySfxSummonShield != null)
		{
			onPlaySfxSummonShield();
		}
	}

	public Coroutine StartMoveAround(float speed)
	{
		if(behaviorMove != null)
		{
			return behaviorMove;
		}
		return behaviorMove = StartCoroutine(MoveAround(speed));
	}

	public void StopMoveAround()
	{
		if (behaviorMove != null)
		{
			StopCoroutine(behaviorMove);
			behaviorMove = null;
		}
	}

	public IEnumerator MoveAround(float speed)
	{
		// Bounces between x = 3 and x = -3 at the starting height: from x = 0 it goes to 3, then
		// -3, then back to 3.
		Vector2 toPosition = new Vector2(3, transform.position.y);
		while (true)
		{
			yield return Yielders.FixedUpdate;
			Vector2 nextPosition = Vector2.MoveTowards(transform.position, toPosition, speed * fixedDeltaTime);
			body.MovePosition(nextPosition);

			if (nextPosition.Equals(toPosition))
			{
				toPosition.x *= -1;
			}
		}
	}

	public Coroutine StartDie()
	{
		return behaviorDie = StartCoroutine(Die());
	}

	public IEnumerator Die()
	{
		// Stops the side-to-side motion first so the boulder holds still while it shakes.
		StopMoveAround();
		yield return boulderView.StartShake(shakeDuration, shakePower);
		if (callbackOnKilled != null)
			callbackOnKilled();
		// Runs the base death that this class's SetUpDie override delays.
		base.SetUpDie();
		behaviorDie = null;
	}

	public override void PlaySoundWhenDie()
	{
		AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.explosionBomb);
	}
}
