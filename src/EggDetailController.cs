/*
 * Shows a detail panel for one egg slot. Show stores the slot, registers the back key, moves the
 * pointer arrow to the caller's x position, fills the panel with Refresh and tweens it in. Hide
 * removes the back-key callback, tweens the panel out, deactivates it and then calls onBack.
 * Refresh shows one of four containers by status and prices instant opening in diamonds, with a
 * percent discount when a MetaEvent_13 is active. While the egg is hatching, a once-a-second
 * countdown updates the timer, the clock and the speed-up price, then calls Refresh again when
 * time runs out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using PathologicalGames;
using MonsterTrainer;
using I2.Loc;

public class EggDetailController : MonoBehaviour
{

	public Action	onBack;
	public Action<EggSlotData>	onClickHatch;
	public Action<EggSlotData>	onClickOpen;
	public Action<EggSlotData>	onClickOpenNow;

	public Image	imgEgg;
    public Text     txtName;
    public Text     txtDescription;
	public Transform eggPointer;

	[SpaceAttribute(5)]
	public GameObject newEggContainer;
	public Text	txtDuration;

	[SpaceAttribute(5)]
	public GameObject anotherEggIsBeingHatchedContainer;
	public Text	txtOpenNowDiamond;

	[SpaceAttribute(5)]
	public GameObject hatchingInProgressContainer;
	public Text	txtCountdown;
	public ClockController clock;
	public Text	txtSpeedUpDiamond;
	public Button btnSpeedUp;

	[SpaceAttribute(5)]
	public GameObject hatchedContainer;

	public EggSlotData	data;

	[HeaderAttribute("Show/Hide Anim")]
	public RectTransform panelContents;
	public Image	imageBackground;
	public Button	buttonBack;

	public bool isFreeSpeedUp = true;

	public void Show(EggSlotData data, float arrowPositionX) {
		this.data = data;
		// Paired with RemoveCurrentCallback in Hide, so the back key closes this panel while it is
		// shown.
		PressBackKeyController.instance.RegisterNewCallback(OnButtonBackClicked);

		if (GoogleAnalyticsV4.instance != null)
			GoogleAnalyticsV4.instance.LogScreen("EggDetail");

		// Reset on every Show, so the speed-up price is shown in diamonds unless this flag is set
		// to true after Show.
		isFreeSpeedUp = false;

		gameObject.SetActive(true);
		Vector3 newPos = eggPointer.transform.position;
		newPos.x = arrowPositionX;
		eggPointer.transform.position = newPos;

		Refresh();

		StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack, null, false));
	}

	public void Hide() {
		PressBackKeyController.instance.RemoveCurrentCallback();
		StartCoroutine(CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack, () => {
			gameObject.SetActive(false);
			// Restores the panel's scale after the hide tween, so the next Show starts from the
			// normal scale.
			panelContents.localScale = Vector3.one;
			if (onBack != null)
				onBack();
		}, false));
	}

	public void Refresh() {
		// Refresh needs a non-empty slot. Otherwise it logs an error and leaves the panel as it
		// was.
		if (data == null || data.status == EggStatus.Null) {
			Debug.LogError("Something Error Here!");
			return;
		}

		imgEgg.gameObject.SetActive(true);
		imgEgg.sprite = GameInformation.instance.GetItemInfo(data.egg).icon;

		txtName.text = GameInformation.instance.GetItemInfo(data.egg).myName;
		txtDescription.text = GameInformation.instance.GetItemInfo(data.egg).description;

        // All four containers are hidden first, so after the switch exactly one of them is
        // visible.
        newEggContainer.SetActive(false);
		anotherEggIsBeingHatchedContainer.SetActive(false);
		hatchingInProgressContainer.SetActive(false);
		hatchedContainer.SetActive(false);
		switch (data.status) {
		case EggStatus.NewEgg:
			if (DataManager.Instance.inventoryData.eggStoreData.canHatchEgg) {
				newEggContainer.SetActive(true);
				txtDuration.text = ((EggInfo)GameInformation.instance.GetItemInfo(data.egg)).hatchTime / 60 / 60 + "h";
			} else {
				anotherEggIsBeingHatchedContainer.SetActive(true);
				EggInfo info = (EggInfo)GameInformation.instance.GetItemInfo(data.egg);
				float discount = 0.0f;
				IEventData temp = DataManager.Instance.GetAvailableMetaEventWithType(IEventData.Type.MetaEvent_13);
				if (temp != null) {
					WSEventMeta_13_Data h13Data = (WSEventMeta_13_Data)temp.eventDetail;
					discount = (float)h13Data.percentDiscount;
				}
				// Diamonds = ceil(hatchTime / timeFor1Diamond × (1 − discount/100)). For example,
				// hatchTime 3600, timeFor1Diamond 60 and a 25% discount give 45. A hatchTime of
				// 3601 gives 45.01, which rounds up to 46.
				txtOpenNowDiamond.text = "" + Mathf.CeilToInt((float)info.hatchTime / (float)GameInformation.instance.timeFor1Diamond * (1 - discount / 100.0f));
			}
			break;
		case EggStatus.Hatching:
			hatchingInProgressContainer.SetActive(true);
			StartCountdownHatchTime();
			break;
		case EggStatus.Hatched:
		default:
			hatchedContainer.SetActive(true);
			break;
		}
	}

	private void StartCountdownHatchTime() {
		StopAllCoroutines();
		StartCoroutine(CountdownHatchTime());
	}

	IEnumerator CountdownHatchTime() {
		int timeLeft = 0;
		EggInfo info = (EggInfo)GameInformation.instance.GetItemInfo(data.egg);
		timeLeft = (int)Math.Floor((data.endTime - DateTime.Now).TotalSeconds);
		UpdateTextCountdown(timeLeft);
		// If the countdown starts with time already up, it waits a second before calling Refresh.
		// While the status is still Hatching, Refresh restarts this countdown, so it polls once a
		// second instead of calling Refresh again in the same frame.
		if (timeLeft <= 0)
			yield return Yielders.Get(1f);
		while (timeLeft > 0) {
			yield return Yielders.Get(1f);
			timeLeft = (int)Math.Floor((data.endTime - DateTime.Now).TotalSeconds);
			UpdateTextCountdown(timeLeft);
			// The clock is ticked only on loop ticks, not on the first text update.
			clock.Tick();
		}
		Refresh();
	}

	#region Events

	public void OnButtonHatchClick() {
		if (onClickHatch != null)
			onClickHatch(data);
	}

	public void OnButtonOpenClick() {
		if (onClickOpen != null)
			onClickOpen(data);
	}

	public void OnButtonOpenNowClick() {
		if (onClickOpenNow != null)
			onClickOpenNow(data);
	}

	#endregion
		
	void UpdateTextCountdown(int timeLeft) {
        txtCountdown.text = String.Format("{0:00}:{1:00}:{2:00}", (timeLeft / 60 / 60), ((timeLeft / 60) % 60), (timeLeft % 60));

		if (isFreeSpeedUp) 
		{
			txtSpeedUpDiamond.text = LocalizationManager.GetTermTranslation("UI/Free");
		} 
		else 
		{
			float discount = 0.0f;
			IEventData temp = DataManager.Instance.GetAvailableMetaEventWithType(IEventData.Type.MetaEvent_13);
			if (temp != null) 
			{
				WSEventMeta_13_Data h13Data = (WSEventMeta_13_Data)temp.eventDetail;
				discount = (float)h13Data.percentDiscount;
			}
			// Uses the same formula as the open-now price, but with the seconds left, so the
			// speed-up cost falls as the countdown runs.
			txtSpeedUpDiamond.text = "" + Mathf.CeilToInt((float)timeLeft / (float)GameInformation.instance.timeFor1Diamond * (1 - discount / 100.0f));
		}
	}

	public void OnButtonBackClicked ()
	{
		Hide ();
	}
}
