using UnityEngine;
using System.Collections;

public static class AnimatorExtension
{
	/// <summary>
	/// Determines whether animator playing in base layer specific state is finished
	/// </summary>
	/// <returns><c>true</c> if animation is finished; otherwise, <c>false</c>.</returns>
	/// <param name="animator">Animator.</param>
	/// <param name="stateName">Animation clip name at layer 0</param>
	public static bool IsFinished(this Animator animator, string stateName = null) {
		// A missing animator counts as finished, so callers waiting on it do not block.
		if (animator == null) {
			return true;
		}

		AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		// normalizedTime reaches 1 at the end of the first pass and keeps rising on looping
		// states, so a loop counts as finished after one pass.
		if (stateInfo.normalizedTime < 1) {
			return false;
		}
		
		if (stateName == null) {
			return true;
		}

		// With a name given, a finished state that is a different state returns false.
		return stateInfo.IsName(stateName);
	}

	public static IEnumerator WaitForFinish(this Animator animator) {
		if (animator == null) {
			yield break;
		}
		
		AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		while (stateInfo.normalizedTime < 1) {
			yield return null;
			stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		}
	}

	/// <summary>
	/// Waits for animated clip in Animator base layer (layer 0) is finished
	/// </summary>
	/// <returns>Coroutine</returns>
	/// <param name="animator">Animator to use</param>
	/// <param name="stateName">Animation clip name to wait</param>
	public static IEnumerator WaitForFinish(this Animator animator, string stateName) {
		if (animator == null) {
			yield break;
		}
		
		AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);

		// First wait until the named state becomes current on layer 0.
		while (!stateInfo.IsName(stateName)) {//not found clip
			yield return null;
			stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		}
		stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		// Leaving the state also ends the wait, so a transition out before normalizedTime 1 does
		// not hang the coroutine.
		while (stateInfo.normalizedTime < 1 && stateInfo.IsName(stateName)) {
			yield return null;
			stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		}
	}
}
