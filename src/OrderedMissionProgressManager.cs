/*
 * Shows a short-lived banner that animates one mission's progress from a start value to an end
 * value. CheckAndShow takes the queued progress records from the mission data, clears the queue
 * and displays the first record's mission. It then starts two coroutines: one hides the banner
 * after a 3.5 delay, and the other fills the bar over one second with a looping tick sound and
 * plays the completion animation when the target is reached. The static instance is found on
 * demand or set in Awake, which keeps the first instance and destroys any duplicates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MonsterTrainer;
using UnityEngine.UI;



public class OrderedMissionProgressManager : MonoBehaviour
{
	public CanvasGroup myCanvasGroup;
	public Animator anim;
	public Text txtName;
	public Text txtProgress;
	public Slider sliderProgress;
	[System.NonSerialized]
	int displayingMissionId;
	float displayingValue;
	float endValue;

	static OrderedMissionProgressManager instance;

	MissionInfomation GetDisplayingMissionInfo()
	{
		return DataManager.Instance.missionData.GetMissionInfo(displayingMissionId);
	}

	int GetTargetValue()
	{
		int targetValue = GetDisplayingMissionInfo().valueTarget;
		return targetValue;
	}

	public void CheckAndShow()
	{
		List<MissionProgress> progresses = DataManager.Instance.missionData.missionProgresses;

		// The queue is replaced before processing, so this call uses only the records present now.
		DataManager.Instance.missionData.missionProgresses = new List<MissionProgress>();

		if(progresses.Count>0)
		{
			MissionProgress progress = progresses[0];
			if(progress.missionId != displayingMissionId)
			{
				displayingMissionId = progress.missionId;
				displayingValue = progress.startValue;
			}
			// The end value comes from the last record for the first record's mission. For
			// example, records (id 3, 0→2) and (id 3, 2→5) animate from 0 to 5.
			endValue = progresses.FindLast(x => x.missionId == progress.missionId).endValue;

			myCanvasGroup.alpha = 1;
			this.gameObject.SetActive(true);
			anim.SetTrigger("Appear");
			RefreshProgress(displayingValue);
			txtName.text = GetDisplayingMissionInfo().myName;

			// Cancels any earlier hide timer and fill, so only this run's coroutines remain.
			StopAllCoroutines();
			StartCoroutine(HideAfter(3.5f));
			StartCoroutine(UpdateProgress());
		}
	}

	IEnumerator HideAfter(float second)
	{
		yield return Yielders.Get(second);
		anim.SetTrigger("Hide");
		yield return Yielders.Get(0.5f);
		this.gameObject.SetActive(false);
	}

	public void Hide()
	{
		this.StopCoroutine("HideAfter");
		StartCoroutine(HideAfter(0));
	}

	IEnumerator UpdateProgress()
	{
		yield return Yielders.Get(0.5f);

		IEnumerator progressSound = PlayProgressSoundLoop();
		StartCoroutine(progressSound);

		anim.SetTrigger("UpgradeProgress");
		float start = displayingValue;
		float end = endValue;
		float time = 1f;
		// The rate makes the fill cover the gap in one second; for example 2 to 5 gives 3 per
		// second. If the end is not above the start, the loop is skipped.
		float speed = (end - start) / time;

		while(displayingValue<end)
		{
			displayingValue += speed * Time.deltaTime;
			RefreshProgress(displayingValue);
			yield return null;
		}

		StopCoroutine(progressSound);

		// Snaps to the exact end value, because the last frame's step can overshoot it.
		displayingValue = endValue;
		RefreshProgress(displayingValue);

		// The completion animation and sound fire only when the end value equals the target
		// exactly.
		if(displayingValue == GetTargetValue())
		{
			AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.missionSuccess);
			anim.SetTrigger("ShowCompleted");
		}
	}

	public void PlayRewardBoxAppearEffect()
	{
		AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.missionSuccessRewardBox);
	}

	IEnumerator PlayProgressSoundLoop()
	{
		while(true)
		{
			AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.missionProgress);
			yield return Yielders.Get(0.1f);
		}
	}

	[ContextMenu("AAASSAD")]
	public void TestComplete()
	{
		MissionProgress progress = new MissionProgress();
		progress.startValue = 0;
		progress.missionId = 1;
		if(progress.missionId != displayingMissionId)
		{
			displayingMissionId = progress.missionId;
			displayingValue = progress.startValue;
		}
		progress.endValue = GetTargetValue();
		endValue = progress.endValue;

		myCanvasGroup.alpha = 1;
		this.gameObject.SetActive(true);
		anim.SetTrigger("Appear");
		RefreshProgress(displayingValue);
		txtName.text = GetDisplayingMissionInfo().myName;

		StopAllCoroutines();
		StartCoroutine(HideAfter(3.5f));
		StartCoroutine(UpdateProgress());
	}

	void RefreshProgress(float value)
	{
		// The text floors the animated value; for example 3.7 of 10 shows 3/10 while the slider
		// reads 0.37.
		txtProgress.text = Mathf.FloorToInt(value) + "/" + GetTargetValue();
		sliderProgress.value = (float)value / GetTargetValue();
	}

	public static OrderedMissionProgressManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = GameObject.FindObjectOfType<OrderedMissionProgressManager>();
			}
			return instance;
		}
	}

	public void Awake()
	{
		if(instance == null)
		{
			instance = this;
			// The first instance hides itself until CheckAndShow activates it.
			gameObject.SetActive(false);
		}
		else if(this != instance)
		{
			Destroy(this.gameObject);
			return;
		}
	}

	void OnDestroy()
	{
		instance = null;
	}
}
