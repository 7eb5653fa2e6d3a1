/*
 * Runs a lucky-wheel popup. Show loads the wheel data, fills the reward cells and places the
 * highlight, and OnCloseClicked hides the popup again. A spin can be paid with diamonds or a free
 * roll, or earned by a rewarded video. StartRolling starts the roll coroutine at once while the
 * server request runs, and the server's answer picks the cell to stop on. StopRoll then slows the
 * highlight to that cell, blinks it, and runs a callback that updates counters, rewards and
 * currency. The coroutines share currentSelectedPosition, currentRollSpeed, stopRolling and
 * destPosition, and a countdown coroutine shows how long until the next video spin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Facebook.Unity;
using System;

public class LuckyWheelController : MonoBehaviour
{
	/// <summary>
	/// Speeds are in cells per second, and accelerateSpeed is added per second, so starting from
	/// zero the wheel reaches full speed after 18/12 = 1.5 s; minRollTime is in seconds.
	/// </summary>
	const float rollSpeed = 18;
	const float accelerateSpeed = 12;
	const float minRollTime = 3;
	public Action onBack;
	public List<RewardCellController> rewardCells;
	public Image selectedReward;
	[Space(5)]
	public Text txtSpinDiamond;

	[Space(5)]
	public Button btnVideoSpin;
	public GameObject videoSpinCountDownContainer;
	public Text txtVideoSpinCountdown;
	public GameObject videoSpinReadyContainer;

	[Space(5)]
	public Toggle toggleDontShowAgainToday;

	[Header("Show/Hide Anim")]
	public RectTransform panelContents;
	public Image imageBackground;
	public Button buttonBack;

	LuckyWheelData data;
	LuckyWheelInfo info;

	/// <summary>
	/// This is a fractional cell index; its floor selects the entry of rewardCells that the
	/// highlight sits on.
	/// </summary>
	float currentSelectedPosition = 0f;
	bool didRollLuckyWheelVideo = false;
	bool isVideoAdsReady = false; // Client check READY, but didnt good reward to server, play again later

	Action onRollFinished = null;
	IEnumerator rollCoroutine;
	float currentRollSpeed;
	bool stopRolling;
	int destPosition;

	IEnumerator coroutineCountdown;

	public void Show()
	{
		data = DataManager.Instance.luckyWheelData;
		info = data.myInfo;
		gameObject.SetActive(true);

		didRollLuckyWheelVideo = false;
		isVideoAdsReady = false;

		// This is the same availability test RefreshVideoSpinButton uses; OnCloseClicked reads the
		// flag to know whether a video spin was offered when the popup opened.
		if ( ( DateTime.Now - data.lastWatchAdsTime ).TotalSeconds > info.delayBetweenAds && data.numberOfAdsWatched < info.maxAdsPerDay )
		{
			if ( Advertisement.IsReady( "rewardedVideo" ) )
				isVideoAdsReady = true;
		}

		currentSelectedPosition = data.currentSelectedPosition;

		RefreshUI();

		PressBackKeyController.instance.RegisterNewCallback(OnCloseClicked);

		StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack ));
	}

	void RefreshUI()
	{
		// Cells with no matching reward keep their previous data, and rewards beyond the cell
		// count are not shown.
		for( int i = 0; i < rewardCells.Count; i++ )
		{
			if( i < info.rewards.Count )
			{
				rewardCells[i].SetData( info.rewards[i] );
			}
		}

		txtSpinDiamond.text = data.numberOfFreeRoll > 0 ? I2.Loc.LocalizationManager.GetTermTranslation("UI/Free") : info.diamondCost.ToString();

		toggleDontShowAgainToday.isOn = data.dontShowAgainToday;

		UpdateSelectedPosition();
		RefreshVideoSpinButton();
	}

	void RefreshVideoSpinButton()
	{
		if ( ( DateTime.Now - data.lastWatchAdsTime ).TotalSeconds > info.delayBetweenAds && data.numberOfAdsWatched < info.maxAdsPerDay )
		{
			//can watch more ads
			videoSpinReadyContainer.SetActive( true );
			videoSpinCountDownContainer.SetActive(false);
			if ( Advertisement.IsReady( "rewardedVideo" ) )
				btnVideoSpin.interactable = true;
			else
				btnVideoSpin.interactable = false;
		}
		else
		{
			btnVideoSpin.interactable = false;
			videoSpinCountDownContainer.SetActive(true);
			videoSpinReadyContainer.SetActive( false );
			// Every refresh that finds the video spin unavailable restarts the countdown.
			StartCountDown();
		}
	}

	void UpdateSelectedPosition()
	{
		selectedReward.transform.position = rewardCells[Mathf.FloorToInt(currentSelectedPosition)].transform.position;
	}

	void StartRolling( int type ) // 0: diamond, 1: video
	{
		ScreenOverlayCanvasManager.Instance.SetLayerVisible( true );

		if ( type == 1 )
			didRollLuckyWheelVideo = true;

		// The roll state is reset before the request is sent, so the wheel starts spinning at once
		// instead of waiting for the server.
		stopRolling = false;
		destPosition = 0;
		currentRollSpeed = 0;
		rollCoroutine = roll();
		StartCoroutine( rollCoroutine );

		// On success, the state changes and the reward are applied only in the callback, after the
		// stop animation has finished.
		WebserviceHelper.Instance.RollRoulet( type, (bool success, WSError error, MonsterTrainer.WSRollRouletResponse response) =>
		{
			if ( success )
			{
				StopAndRollToPosition( response.position, () => {
					if ( type == 0 )
					{
						// A paid spin's diamonds were already taken in OnButtonSpinDiamondClicked,
						// so only a free roll is counted here.
						if ( data.numberOfFreeRoll > 0 )
						{
							data.numberOfFreeRoll--;
							RefreshUI();
						}

					}
					else
					{
						data.lastWatchAdsTime = DateTime.Now;
						data.numberOfAdsWatched++;
						RefreshVideoSpinButton();
					}

					var rewardData = response.reward;
					if ( rewardData.equipment != null )
					{
						var equipmentData = rewardData.equipment;
						DataManager.Instance.inventoryData.AddEquipment(equipmentData);
						PopupManager.Instance.CreatePopupReward(equipmentData);
					} 
					else if ( rewardData.item != null )
					{
						var item = rewardData.item;
						DataManager.Instance.inventoryData.AddStackableItem(item.infoId, item.quantity);
						PopupManager.Instance.CreatePopupReward(item);
					} 
					else if ( rewardData.pet != null )
					{
						var petDetail = new PetDetail(rewardData.pet, true);
						DataManager.Instance.petData.AddNewPet(petDetail);
						PopupManager.Instance.CreatePopupReward(petDetail);
					}

					// The cell where the wheel stopped is stored so that the next Show starts from
					// it.
					data.currentSelectedPosition = (int)currentSelectedPosition;

					// The server's gold and diamond values overwrite the local values, including
					// the diamond deduction made before the request.
					DataManager.Instance.playerData.gold = response.gold;
					DataManager.Instance.playerData.diamond = response.diamond;
					MainMenuScreenController.instance.UpdateCashValue();
					MainMenuScreenController.instance.StartCountDownEnergy();	//for extra energy reward

					ScreenOverlayCanvasManager.Instance.SetLayerVisible( false );
				} );
			}
			else if ( error != null )
			{
				ScreenOverlayCanvasManager.Instance.SetLayerVisible( false );

				PopupManager.Instance.CreatePopupMessage( Constant.kError, error.message, Constant.kClose );

				// On error the roll is cancelled and the highlight jumps back to the stored
				// position.
				StopCoroutine( rollCoroutine );//immediately stop
				currentSelectedPosition = data.currentSelectedPosition;
				UpdateSelectedPosition();

				// This refund mirrors the deduction in OnButtonSpinDiamondClicked, which only
				// takes diamonds when no free roll is left; the free-roll count is unchanged on
				// this path.
				if ( type == 0 && data.numberOfFreeRoll <= 0 )
				{
					DataManager.Instance.playerData.diamond += info.diamondCost;
					MainMenuScreenController.instance.UpdateCashValue();
				}
			}
		} );
	}

	/// <summary>
	/// Nothing stops here directly; the roll coroutine polls stopRolling every frame and hands over
	/// to StopRoll.
	/// </summary>
	void StopAndRollToPosition( int destPosition, Action onFinished )
	{
		stopRolling = true;
		this.destPosition = destPosition;
		onRollFinished = onFinished;
	}

	IEnumerator roll()
	{
		UpdateSelectedPosition();

		float rolledTime = 0;
		while( true )
		{
			yield return null;
			rolledTime += Time.deltaTime;

			// The wheel stops only once the server has answered and at least minRollTime seconds
			// have passed, so even a fast reply still gives a spin of over 3 s.
			if ( stopRolling && rolledTime > minRollTime )
			{
				StartCoroutine( StopRoll() );

				break;
			}
			else
			{
				// Speed grows linearly by accelerateSpeed times the frame time until it is clamped
				// at rollSpeed.
				if ( currentRollSpeed >= rollSpeed )
				{
					currentRollSpeed = rollSpeed;
				}
				else
				{
					currentRollSpeed = currentRollSpeed + accelerateSpeed * Time.deltaTime;
				}

				var oldPos = Mathf.FloorToInt( currentSelectedPosition );
				currentSelectedPosition = currentSelectedPosition + currentRollSpeed * Time.deltaTime;
				// When the position passes the cell count it wraps to 0, and the fractional
				// overshoot is dropped.
				if ( currentSelectedPosition > rewardCells.Count )
				{
					currentSelectedPosition = 0;
				}

				var newPos = Mathf.FloorToInt( currentSelectedPosition );
				// The tick sound plays at most once per frame, even if several cells were crossed
				// in that frame.
				if ( oldPos != newPos )
					AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.luckyWheelRolling, 1f);
			}

			UpdateSelectedPosition();
		}
	}

	IEnumerator StopRoll()
	{
		// The integer Random.Range excludes its upper bound, so the ease type is 0 to 2 and the
		// deceleration distance is 32 to 39 cells.
		int stopEaseType = UnityEngine.Random.Range(0, 3);
		int stopRollDistance = UnityEngine.Random.Range(32, 40);
		bool reachedStopPoint = false;

		// stopPoint is the cell stopRollDistance steps before the target. With destPosition 2,
		// distance 35 and 10 cells: -33 becomes -23, then -13, then -3, then 7.
		int stopPoint = destPosition - stopRollDistance;
		while ( stopPoint < 0 )
			stopPoint += rewardCells.Count;

		int countToDesPoint = 0;
		int old = 0;
		while( true )
		{
			yield return null;

			// Until stopPoint is reached the wheel keeps its current speed; after that, each cell
			// crossed is counted toward the target.
			old = Mathf.FloorToInt( currentSelectedPosition );
			currentSelectedPosition = currentSelectedPosition + currentRollSpeed * Time.deltaTime;
			if ( currentSelectedPosition > rewardCells.Count )
			{
				currentSelectedPosition = 0;
			}
			
			int newPos = Mathf.FloorToInt( currentSelectedPosition );
			UpdateSelectedPosition();

			if ( old != newPos )
				AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.luckyWheelRolling, 1f);

			if ( reachedStopPoint )
			{
				if ( old != newPos )
				{
					// A step across the wrap is made positive: going from cell 9 to cell 0 with 10
					// cells gives -9 + 10 = 1.
					int movedPoint = newPos - old;
					while ( movedPoint < 0 )
						movedPoint += rewardCells.Count;

					countToDesPoint += movedPoint;
				}
				
				// Once the count equals the distance, the highlight sits on destPosition; from 7,
				// 35 steps on 10 cells ends on 2.
				if ( countToDesPoint == stopRollDistance )
				{
					//reach destpoint
					yield return Yielders.Get( 0.2f );
					var baseColor = selectedReward.color;
					// The highlight blinks eight times at 0.2 s intervals; the last pass (i = 7)
					// sets alpha to 1, so it ends fully opaque.
					for( int i = 0; i < 8; i++ )
					{
						yield return Yielders.Get( 0.2f );

						AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.luckWheelSuccess, 1f);


						baseColor.a = i % 2 == 0 ? 0.5f : 1;
						selectedReward.color = baseColor;
					}

					yield return Yielders.Get( 0.3f );

					if ( onRollFinished != null )
						onRollFinished();

					break;
				}

				// The speed is rollSpeed × (1 − curve(progress)). With the linear curve, halfway
				// (17/34) gives 9 cells per second. The ease-in curves keep the speed higher early
				// and cut it later.
				if ( stopEaseType == 0 )
				{
					currentRollSpeed = rollSpeed - rollSpeed*Linear( (float)countToDesPoint/(float)stopRollDistance );
				}
				else if ( stopEaseType == 1 )
				{
					currentRollSpeed = rollSpeed - rollSpeed*EaseInSine( (float)countToDesPoint/(float)stopRollDistance );
				}
				else
				{
					currentRollSpeed = rollSpeed - rollSpeed*EaseInQuad( (float)countToDesPoint/(float)stopRollDistance );
				}
			}
			else if ( Mathf.FloorToInt( currentSelectedPosition ) == stopPoint )
			{
				reachedStopPoint = true;
				continue;
			}
		}
	}

	float EaseInQuad( float time )
	{
		// Each curve maps 0 to 0 and 1 to 1: EaseInQuad is t², EaseInSine is 1 − cos(tπ/2) and
		// Linear is t.
		return 1 * time * time;
	}

	float EaseInSine( float time )
	{
		return -1 * Mathf.Cos( time * (float)Math.PI/2 ) + 1;
	}

	float Linear( float time )
	{
		return 1 * time;
	}

	public void OnButtonSpinDiamondClicked()
	{
		// The analytics events are logged before diamonds are taken, and diamonds are taken only
		// when no free roll remains.
		if ( DataManager.Instance.playerData.diamond >= info.diamondCost || data.numberOfFreeRoll > 0 )
		{

			if (FB.IsInitialized)
			{
				var fbParam = new Dictionary<string, object>();
				fbParam [AppEventParameterName.Description] = "Roll Lucky Wheel";
				fbParam ["Amount"] = info.diamondCost;
				FB.LogAppEvent (
					AppEventName.SpentCredits, info.diamondCost, fbParam
				);
			}

			if (XCTManager.Instance != null)
			{
				var tracking_params = new Dictionary<string, string>();
				tracking_params["af_content_type"] = "Roll Lucky Wheel";
				tracking_params["af_price"] = info.diamondCost.ToString();
				XCTManager.Instance.TrackRichEvent("af_spent_credits", tracking_params);
			}

			if ( data.numberOfFreeRoll <= 0 )
				DataManager.Instance.playerData.diamond -= info.diamondCost;

			MainMenuScreenController.instance.UpdateCashValue();
			StartRolling ( 0 );
		}
		else
		{
			ApplicationManager.instance.PromptForBuyDiamond(null);
		}
	}

	public void OnButtonSpinVideoClicked()
	{
		if ( Advertisement.IsReady( "rewardedVideo" ) )
		{
			// Saving is off while the ad plays; HandleShowResult1 turns it back on 0.5 s after the
			// result arrives.
			ApplicationManager.instance.enableSave = false;

			var options = new ShowOptions();
			options.resultCallback = HandleShowResult;
			Advertisement.Show( "rewardedVideo", options );
		}
	}

	private void HandleShowResult (ShowResult result)
	{
		Invoke( "HandleShowResult1", 0.5f );

		// A finished or skipped ad both grant a video spin, and a failed ad grants nothing.
		switch (result)
		{
		case ShowResult.Finished:
			StartRolling( 1 );
			break;
		case ShowResult.Skipped:
			StartRolling( 1 );
			break;
		case ShowResult.Failed:
			break;
		}
	}

	private void HandleShowResult1( )
	{
		ApplicationManager.instance.enableSave = true;
	}

	public void OnClickToggle()
	{
		// Turning the flag on closes the popup after 0.1 s.
		data.dontShowAgainToday = !data.dontShowAgainToday;
		toggleDontShowAgainToday.isOn = data.dontShowAgainToday;

		if ( data.dontShowAgainToday )
		{
			Invoke("OnCloseClicked", 0.1f);
		}
	}

	public void OnCloseClicked()
	{
		// If a video spin was offered but not used, gameCountLeft gets 4, 5 or 6; otherwise it
		// gets 0.
		if ( !didRollLuckyWheelVideo && isVideoAdsReady )
		{
			data.gameCountLeft = UnityEngine.Random.Range(4, 7);
		}
		else
		{
			data.gameCountLeft = 0;
		}

		// This removes the back-key callback registered in Show.
		PressBackKeyController.instance.RemoveCurrentCallback();

		StartCoroutine(CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack, () =>
		{
			gameObject.SetActive(false);

			if (onBack != null)
				onBack();

			// The scale is reset after the hide tween, ready for the next Show.
			panelContents.localScale = Vector3.one;
		}));
	}

	public void StartCountDown()
	{
		// Stopping the old coroutine first keeps two countdowns from running at once.
		StopCountDown();
		coroutineCountdown = countDown();
		StartCoroutine( coroutineCountdown );
	}

	private void StopCountDown()
	{
		if ( coroutineCountdown != null )
		{
			StopCoroutine( coroutineCountdown );
			coroutineCountdown = null;
		}
	}

	IEnumerator countDown()
	{
		DateTime dest;
		// Below the daily limit the target is the end of the ad delay; once the limit is reached,
		// the target is the next midnight in server time.
		if ( data.numberOfAdsWatched < info.maxAdsPerDay )
		{
			dest = data.lastWatchAdsTime.AddSeconds( info.delayBetweenAds );
		}
		else
		{
			// Example: server offset 7, local offset 2, local time 20:00. Server time is then
			// 01:00 the next day, so midnight is 23 h away and the target is 19:00 local the next
			// day.
			var localOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalHours;
			var serverDate = DateTime.Now.AddHours ( DataManager.Instance.timezoneOffset - localOffset );
			DateTime today = serverDate.Date;
			DateTime tomorrow = today.AddDays(1);
			dest = DateTime.Now + (tomorrow - serverDate);
		}

		while( true )
		{
			TimeSpan timeLeft = dest - DateTime.Now;

			if ( timeLeft.TotalSeconds > 0 )
			{
				UpdateCountdownTime( timeLeft );
			}
			else
			{
				// When time is up, availability is checked again; if the spin is still blocked,
				// RefreshVideoSpinButton starts a new countdown.
				if ( ( DateTime.Now - data.lastWatchAdsTime ).TotalSeconds > info.delayBetweenAds && data.numberOfAdsWatched < info.maxAdsPerDay )
				{
					if ( Advertisement.IsReady("rewardedVideo") )
						isVideoAdsReady = true;
				}

				RefreshVideoSpinButton();
				break;
			}

			yield return new WaitForSeconds (1);
		}
	}

	void UpdateCountdownTime( TimeSpan timeLeft )
	{
		// Hours is the hour component of timeLeft; 1 h 5 m 9 s shows as "1:5:09", and 4 m 9 s
		// shows as "4:09".
		if ( timeLeft.Hours > 0 )
		{
			txtVideoSpinCountdown.text = string.Format("{0:0}:{1:0}:{2:00}", Math.Floor ( timeLeft.TotalHours ), timeLeft.Minutes, timeLeft.Seconds);
		}
		else
		{
			txtVideoSpinCountdown.text = string.Format("{0:0}:{1:00}", Math.Floor ( timeLeft.TotalMinutes ), timeLeft.Seconds);
		}
	}
}
