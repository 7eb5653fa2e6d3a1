/*
 * Shows a value on a slider with an "n/max" label. The value is set either at once or by lerping
 * from currentValue over 0.4 seconds, and onReachMaxBar fires when an animated step first reaches
 * the maximum.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ProgressBarController : MonoBehaviour
{
	public Action onReachMaxBar;
	public Slider slider;
	public Text txtProgress;
	/// <summary>
	/// currentValue can exceed the slider maximum; the slider is clamped but the label shows the
	/// raw value.
	/// </summary>
	public float currentValue;

	public float maxValue
	{
		get
		{
			return slider.maxValue;
		}
		set
		{
			slider.maxValue = value;
		}
	}

	public void Init(float minValue, float maxValue)
	{
		slider.maxValue = maxValue;
		slider.minValue = minValue;
	}

	public void SetValue(float value, bool animated)
	{
		if(animated)
		{
			// A new animated set cancels any running animation and restarts from wherever
			// currentValue had reached.
			StopAllCoroutines();
			StartCoroutine(CoroutineSetValue(value));
		}
		else
		{
			UpdateValue(value);
		}
	}

	IEnumerator CoroutineSetValue(float value)
	{
		var start = currentValue;
		var end = value;
		var time = 0.4f;
		var animatedTime = 0f;
		while (animatedTime < time)
		{
			animatedTime += Time.deltaTime;
			var tValue = Mathf.Lerp(start, end, animatedTime / time);
			// Comparing against the previous currentValue fires the callback only on the step that
			// crosses the maximum.
			if (currentValue < slider.maxValue && tValue >= slider.maxValue)
			{
				if(onReachMaxBar != null)
				{
					onReachMaxBar();
				}
			}
			UpdateValue(tValue);
			yield return null;
		}
	}

	void UpdateValue(float value)
	{
		currentValue = value;
		// The casts truncate, so 7.9 of 10 shows as "7/10".
		txtProgress.text = (int)value + "/" + (int)slider.maxValue;
		slider.value = Mathf.Clamp(value, slider.minValue, slider.maxValue);
	}
}
