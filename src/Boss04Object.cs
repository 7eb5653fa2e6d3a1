/*
 * Turns the fourth boss's animator into awaitable steps. Each coroutine sets a trigger and
 * installs a one-off callback that sets a local flag. It then waits until the flag is set.
 * Animation events call the matching On... method, and that method invokes the callback and
 * releases the waiter. The callbacks are single fields, so a second wait of the same kind replaces
 * the first waiter's callback, and the first wait never resumes. callbackOnShoot is public and
 * assigned by the owner, so it fires on the shoot event itself rather than at the end.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Boss04Object : MonoBehaviour
{
	public Animator animator;
	
	public Action callbackOnShoot;
	System.Action callbackOnFinishShoot;
	System.Action callbackOnFinishHide;
	System.Action callbackOnFinishUnhide;
	System.Action callbackOnFinishDie;
	System.Action<int> callbackOnDestroyPart;

	[Header("[Setup]")]
	public string triggerDie = "TriggerDie";

	public List<Transform> listDestroyPart;

	public void StartReset()
	{
		animator.Play("HideAnimation");
		animator.Play("IdleAnimation");
		// Updating with zero time applies the state change right away, without waiting for the
		// next frame.
		animator.Update(0);
	}

	public void OnFinishShoot()
	{
		if (callbackOnFinishShoot != null)
		{
			callbackOnFinishShoot();
		}
	}

	public void OnShoot()
	{
		if (callbackOnShoot != null)
		{
			callbackOnShoot();
		}
	}

	public void OnFinishHide()
	{
		if (callbackOnFinishHide != null)
		{
			callbackOnFinishHide();
		}
	}

	public void OnFinishUnhide()
	{
		if (callbackOnFinishUnhide != null)
		{
			callbackOnFinishUnhide();
		}
	}

	public void OnFinishDie()
	{
		if (callbackOnFinishDie != null)
		{
			callbackOnFinishDie();
		}
	}

	public void OnDestroyPart(int index)
	{
		if (callbackOnDestroyPart != null)
		{
			callbackOnDestroyPart(index);
		}
	}

	public Coroutine StartShoot()
	{
		return StartCoroutine(Shoot());
	}

	public IEnumerator Shoot()
	{
		animator.SetTrigger("Shoot");

		bool isFinished = false;
		// The shoot trigger must lead to an animation that raises OnFinishShoot; otherwise this
		// wait never ends.
		callbackOnFinishShoot = () => { isFinished = true; };
		yield return new WaitUntil(() => isFinished);
	}

	public Coroutine StartHide()
	{
		return StartCoroutine(Hide());
	}

	public IEnumerator Hide()
	{
		animator.SetTrigger("Hide");

		bool isFinished = false;
		callbackOnFinishHide = () => { isFinished = true; };
		yield return new WaitUntil(() => isFinished);
	}

	public Coroutine StartUnhide()
	{
		return StartCoroutine(Unhide());
	}

	public IEnumerator Unhide()
	{
		animator.SetTrigger("Unhide");

		bool isFinished = false;
		callbackOnFinishUnhide = () => { isFinished = true; };
		yield return new WaitUntil(() => isFinished);
	}

	public Coroutine StartDie(System.Action<int> newCallbackOnDestroyPart)
	{
		return StartCoroutine(Die(newCallbackOnDestroyPart));
	}

	public IEnumerator Die(System.Action<int> newCallbackOnDestroyPart)
	{
		// Stored for the die animation's part-destruction events, which pass the part index
		// through OnDestroyPart.
		callbackOnDestroyPart = newCallbackOnDestroyPart;
		animator.SetTrigger(triggerDie);
		bool isFinished = false;
		callbackOnFinishDie = () => { isFinished = true; };
		yield return new WaitUntil(() => isFinished);
	}
}
