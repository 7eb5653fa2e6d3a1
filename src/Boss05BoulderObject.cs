/*
 * Shakes the boulder view by moving it to a new random offset each frame for the given duration,
 * then returns it to the local origin while keeping its z.
 */
using System.Collections;
using UnityEngine;

public class Boss05BoulderObject : MonoBehaviour
{
	public Animator mecanim;
	public Coroutine StartShake(float duration, float power)
	{
		return StartCoroutine(Shake(duration, power));
	}

	public IEnumerator Shake(float duration, float power)
	{
		float t = 0;
		while (t < 1)
		{
			transform.localPosition = new Vector3(Random.Range(-power, power), Random.Range(-power, power), transform.localPosition.z);
			yield return null;
			// t counts from 0 to 1 over duration seconds; at 60 frames per second, 0.3 seconds is
			// about 18 frames.
			t += Time.deltaTime / duration;
		}
		transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
	}
}
