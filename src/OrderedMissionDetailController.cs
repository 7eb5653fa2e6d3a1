/*
 * Shows a mission panel in one of three layouts, chosen from the mission data: the current ordered
 * mission with its progress and reward cells, a list of daily missions, or a come-back-later
 * message. Show registers the back-key handler, builds the layout and plays the show tween, and
 * OnButtonOKClick removes that registration and hides the panel. A claim goes to the web service,
 * and on success each reward is added to inventory. If a reward is exp, the exp effect's finish
 * callback reopens the panel through ShowMission; otherwise HideAndShow hides the panel and
 * reopens it. RefreshUI fills rewardCells, and the claim paths read it by reward index for effect
 * start positions.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using MonsterTrainer;

public class OrderedMissionDetailController : MonoBehaviour
{
	public GameObject panelContainer;
	/// <summary>
	/// RefreshUI never sets this; HideMission drops it to 0.01 and ShowMission sets it back to 1.
	/// </summary>
	public CanvasGroup maskCanvasGroup;
	/// <summary>
	/// Invoked after the hide tween completes, just before the object is deactivated.
	/// </summary>
	public System.Action onClosed;
	/// <summary>
	/// Raised after a successful claim, once inventory and mission data have been updated.
	/// </summary>
	public System.Action onCollectMissionReward;
	public CanvasGroup canvasGroup;
	/// <summary>
	/// RefreshUI resizes and repositions this for whichever of the three layouts it picks.
	/// </summary>
	public RectTransform mainPanelRect;

	[Header("Main Mission")]
	public GameObject mainMissionContainer;
	public Text txtName;
	public Text txtDescription;
	public Text txtProgress;
	public Slider sliderProgress;
	[Space(5)]
	public RewardCellController rewardCellPrefab;
	public Transform rewardContainer;
	/// <summary>
	/// One cell per reward of the current main mission, in the same order as its reward list, so
	/// claim code can use the same index for both.
	/// </summary>
	public List<RewardCellController> rewardCells;

	[Header("DailyMission")]
	public GameObject dailyMissionContainer;
	public DailyMissionListController dailyMissionList;
	public Text txtDailyMissionDescription;

	[Header("Mission Unavailable")]
	public GameObject noMissionContainer;
	public Text txtNoMissionDescription;

	[Space(5)]
	public Button btnGo;
	public Button btnCollect;
	public Button btnOk;
	public Button btnBack;
	public Button btnClose;

	[Header("Show/Hide Anim")]
	public RectTransform panelContents;
	public Image imageBackground;
	public Button buttonBack;

	public void Show()
	{
		// The back key then acts like OK; OnButtonOKClick removes the current callback, so each
		// Show is expected to be paired with one close.
		PressBackKeyController.instance.RegisterNewCallback(OnButtonOKClick);
		this.gameObject.SetActive(true);

		// The layout is built before the tween starts, so the panel animates in with its final
		// size and content.
		RefreshUI();

		StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack));

		if(GoogleAnalyticsV4.instance != null)
		{
			GoogleAnalyticsV4.instance.LogScreen("Mission");
		}
	}

	/// <summary>
	/// A current ordered mission takes priority; without one, daily missions are listed if any
	/// exist, otherwise the no-mission message is shown. Each branch sets the panel height and
	/// offset and enables exactly one of the three containers.
	/// </summary>
	public void RefreshUI()
	{
		WSOrderedMissionDetail mission = DataManager.Instance.missionData.currentMission;
		if(mission != null)
		{
			mainPanelRect.SetHeight(436.0f);
			mainPanelRect.anchoredPosition = new Vector2(0, 0);

			mainMissionContainer.SetActive(true);
			dailyMissionContainer.SetActive(false);
			noMissionContainer.SetActive(false);

			MissionInfomation info = mission.GetMissionInfo();
			txtName.text = info.myName;

			// The description is a format string that receives the target as {0}; for example
			// "Kill {0} monsters" with a target of 50 gives "Kill 50 monsters".
			txtDescription.text = string.Format(info.description, info.valueTarget);

			// Old cells are destroyed and the list is rebuilt, so repeated refreshes do not stack
			// cells left from an earlier mission.
			if(rewardCells != null)
			{
				for(int i=0; i<rewardCells.Count; i++)
				{
					Destroy(rewardCells[i].gameObject);
				}
			}
			rewardCells = new List<RewardCellController>();
			for(int i=0; i<info.rewards.Count; i++)
			{
				RewardCellController rewardCell = Instantiate(rewardCellPrefab) as RewardCellController;
				// Passing false keeps the prefab's local layout values instead of preserving its
				// world position under the new parent.
				rewardCell.transform.SetParent(rewardContainer, false);
				rewardCell.transform.localScale = Vector3.one;
				rewardCell.SetData(info.rewards[i]);
				rewardCells.Add(rewardCell);
			}

			float progressValue = mission.currentValue;
			// Progress can pass the target, so it is clamped for the text and the slider; for
			// example current 130 with target 100 shows 100/100 and a full slider.
			progressValue = Mathf.Clamp( progressValue, 0, info.valueTarget );
			txtProgress.text = progressValue + "/" + info.valueTarget;
			sliderProgress.value = progressValue / (float)info.valueTarget;

			// A completed mission swaps Go for Collect, so exactly one of the two buttons is
			// active.
			if(mission.IsCompleted())
			{
				btnGo.gameObject.SetActive(false);
				btnCollect.gameObject.SetActive(true);
			}
			else
			{
				btnGo.gameObject.SetActive(true);
				btnCollect.gameObject.SetActive(false);
			}
		}
		else 
		{
			if(DataManager.Instance.missionData.dailyMissions.Count>0)
			{
				mainPanelRect.SetHeight(808f);
				mainPanelRect.anchoredPosition = new Vector2(0, -51f);

				mainMissionContainer.SetActive(false);
				dailyMissionContainer.SetActive(true);
				noMissionContainer.SetActive(false);

				txtDailyMissionDescription.text = I2.Loc.LocalizationManager.GetTermTranslation("Mission/DailyMission");
				dailyMissionList.Show(DataManager.Instance.missionData.dailyMissions);
				// This handler is reassigned on every refresh. It closes this panel and then jumps
				// to the screen that matches the row's mission type.
				dailyMissionList.onGoClicked = (missionRow)=>{
					OnButtonOKClick();
					var screen = GetScreenIdFromMissionType(missionRow.missionDetail.GetMissionInfo().type);
					MainMenuScreenController.instance.GoToScreen(screen);
				};
				// Daily claims use a separate handler that works on the clicked row instead of
				// reading currentMission.
				dailyMissionList.onClaimClicked = OnButtonCollectClickOnDailyRow;
			}
			else
			{
				mainPanelRect.SetHeight(263.0f);
				mainPanelRect.anchoredPosition = new Vector2(0, 0);

				mainMissionContainer.SetActive(false);
				dailyMissionContainer.SetActive(false);
				noMissionContainer.SetActive(true);
				txtNoMissionDescription.text = I2.Loc.LocalizationManager.GetTermTranslation("Mission/PleaseComback");
			}
		}
	}

	/// <summary>
	/// Closes the panel. The back-key callback is removed first; after the hide tween, onClosed is
	/// raised and the object is deactivated.
	/// </summary>
	public void OnButtonOKClick()
	{
		PressBackKeyController.instance.RemoveCurrentCallback();
		StartCoroutine(CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack, ()=>{
			if(onClosed != null)
			{
				onClosed();
			}
			this.gameObject.SetActive(false);
		}));
	}

	/// <summary>
	/// The Go button is shown only in the main-mission layout, so currentMission is set whenever
	/// this button can be clicked.
	/// </summary>
	public void OnButtonGoClick()
	{
		OnButtonOKClick();

		var mission = DataManager.Instance.missionData.currentMission;
		MainMenuScreenController.instance.GoToScreen(GetScreenIdFromMissionType(mission.GetMissionInfo().type));
	}

	/// <summary>
	/// Maps a mission type to the screen where the player can make progress on it. Unlisted types
	/// fall back to Home, as do OpenEgg and HatchEgg; for example SendEnergy leads to
	/// LeaderboardFriend and KillBoss to LeaderboardGlobal.
	/// </summary>
	private ScreenID GetScreenIdFromMissionType(MissionInfomation.MissionValueType missionType)
	{
		ScreenID screenId = ScreenID.Home;
		switch (missionType) {
		//SHOP
		case MissionInfomation.MissionValueType.BuyPet:
		case MissionInfomation.MissionValueType.BuyEgg:
			screenId = ScreenID.ShopPet;
			break;
		case MissionInfomation.MissionValueType.BuyEquipment:
			screenId = ScreenID.ShopEquipment;
			break;
		
		//QUADEVIA
		case MissionInfomation.MissionValueType.SummonQuadevia:
		case MissionInfomation.MissionValueType.EvolveQuadevia:
		case MissionInfomation.MissionValueType.FeedQuadeviaTillUpLevel:
			screenId = ScreenID.QuadeviaDetail;
			break;
		case MissionInfomation.MissionValueType.UpgrageSkillQuadevia:
			screenId = ScreenID.QuadeviaDetailSkill;
			break;
			
		//FRIENDS
		case MissionInfomation.MissionValueType.InviteFriend:
		case MissionInfomation.MissionValueType.SendEnergy:
			screenId = ScreenID.LeaderboardFriend;
			break;

		//PETS
		case MissionInfomation.MissionValueType.EvolvePet:
		case MissionInfomation.MissionValueType.FeedPet:
		case MissionInfomation.MissionValueType.UpgradeSkillPet:
			screenId = ScreenID.PetList;
			break;
		
		case MissionInfomation.MissionValueType.PlayEndless:
		case MissionInfomation.MissionValueType.KillMonster:
		case MissionInfomation.MissionValueType.CollectGold:
		case MissionInfomation.MissionValueType.GetHighScore:
		case MissionInfomation.MissionValueType.KillBoss:
		case MissionInfomation.MissionValueType.CollectPowerUp:
		case MissionInfomation.MissionValueType.CollectDoubleScorePowerUp:
		case MissionInfomation.MissionValueType.CollectTeamPowerUp:
		case MissionInfomation.MissionValueType.CollectDualShotPowerUp:
		case MissionInfomation.MissionValueType.BuyConsumableItem:
		case MissionInfomation.MissionValueType.CollectSpecialSkill:
		case MissionInfomation.MissionValueType.UseSpecialSkill:
		case MissionInfomation.MissionValueType.OpenGameChest:
			screenId = ScreenID.LeaderboardGlobal;
			break;
			
		case MissionInfomation.MissionValueType.OpenEgg:
		case MissionInfomation.MissionValueType.HatchEgg:
			screenId = ScreenID.Home;
			break;
		case MissionInfomation.MissionValueType.StartTreasureHunt:
			screenId = ScreenID.TreasureHunt;
			break;
		}
		return screenId;
	}

	/// <summary>
	/// Claims one daily row's reward through the web service while a loading overlay is shown. On
	/// success the rewards go to inventory, any exp reward starts the gain effect from the row's
	/// icon, the mission is marked claimed and removed from the daily list, and the panel hides. On
	/// a failure that carries an error, a warning popup shows its message.
	/// </summary>
	private void OnButtonCollectClickOnDailyRow(DailyMissionListRowController row)
	{
		LoadingCanvas.Instance.Show();
		WebserviceHelper.Instance.ClaimMissionReward(row.missionDetail.missionId+"", 
		(bool success, WSError error, WSClaimMissionRewardResponse response)=>{
			LoadingCanvas.Instance.Hide();
			if(success)
			{
				for(int i=0; i<row.missionDetail.GetMissionInfo().rewards.Count; i++)
				{
					DataManager.Instance.inventoryData.AddStackableItem(row.missionDetail.GetMissionInfo().rewards[i].rewardItem.id
					                                                    , row.missionDetail.GetMissionInfo().rewards[i].numberOfRewardItem);
				}
				bool hasExp = false;
				for(int i=0; i<row.missionDetail.GetMissionInfo().rewards.Count; i++)
				{
					if(row.missionDetail.GetMissionInfo().rewards[i].rewardItem.id == ItemInfo.ItemID.exp)
					{
						hasExp = true;
						// The effect starts at the row's icon for reward i, so listGroupReward is
						// read in the same order as the reward list.
						MainMenuScreenController.instance.ShowEffectAndGainExp(
							row.missionDetail.GetMissionInfo().rewards[i].numberOfRewardItem,
							row.listGroupReward[i].imageIcon.transform.position, response.levelUpRewards);
						// The finish callback reopens the panel and then clears itself, so a later
						// exp effect does not trigger this panel again.
						MainMenuScreenController.instance.onShowGainExpEffectFinished = ()=>{
							OnExpAndLevelUpEffectFinished();
							MainMenuScreenController.instance.onShowGainExpEffectFinished = null;
						};
					}
				}
				MainMenuScreenController.instance.UpdateCashValue();

				row.missionDetail.isClaimedReward = true;
				// After the claimed entry is removed, the next RefreshUI lists only the remaining
				// missions, or shows the no-mission layout if this was the last one.
				DataManager.Instance.missionData.dailyMissions.Remove(row.missionDetail);

				if(onCollectMissionReward != null)
				{
					onCollectMissionReward();
				}

				// With exp, the panel only hides here, and ShowMission runs later from the
				// effect's finish callback. Without exp, the panel hides and reopens in one
				// sequence.
				if(hasExp)
				{
					StartCoroutine(HideMission());
				}
				else
				{
					StartCoroutine(HideAndShow());
				}
			}
			else if(error != null)
			{
				PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk);
			}
		});
	}

	/// <summary>
	/// Same claim flow for the current main mission, with an added sound. After a successful claim
	/// it advances to the next ordered mission and lets the progress banner show any queued
	/// progress.
	/// </summary>
	public void OnButtonCollectClick()
	{
		LoadingCanvas.Instance.Show();
		// The mission is captured before the request, so the callback credits this mission rather
		// than whatever currentMission holds when the response arrives.
		WSOrderedMissionDetail mission = DataManager.Instance.missionData.currentMission;
		WebserviceHelper.Instance.ClaimMissionReward(mission.missionId+"", 
		(bool success, WSError error, WSClaimMissionRewardResponse response)=>{
			LoadingCanvas.Instance.Hide();
			if(success)
			{
				AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.collectReward);
				for(int i=0; i<mission.GetMissionInfo().rewards.Count; i++)
				{
					DataManager.Instance.inventoryData.AddStackableItem(mission.GetMissionInfo().rewards[i].rewardItem.id
					                                                    , mission.GetMissionInfo().rewards[i].numberOfRewardItem);
				}
				bool hasExp = false;
				for(int i=0; i<mission.GetMissionInfo().rewards.Count; i++)
				{
					if(mission.GetMissionInfo().rewards[i].rewardItem.id == ItemInfo.ItemID.exp)
					{
						hasExp = true;
						MainMenuScreenController.instance.ShowEffectAndGainExp(
							mission.GetMissionInfo().rewards[i].numberOfRewardItem,
							rewardCells[i].transform.position, response.levelUpRewards);
						MainMenuScreenController.instance.onShowGainExpEffectFinished = ()=>{
							OnExpAndLevelUpEffectFinished();
							MainMenuScreenController.instance.onShowGainExpEffectFinished = null;
						};
					}
				}
				MainMenuScreenController.instance.UpdateCashValue();

				// The mission is advanced before ShowMission calls RefreshUI, so the reopened
				// panel shows the next mission.
				DataManager.Instance.missionData.GoToNextMission();
				OrderedMissionProgressManager.Instance.CheckAndShow();

				onCollectMissionReward();

				if(hasExp)
				{
					StartCoroutine(HideMission());
				}
				else
				{
					StartCoroutine(HideAndShow());
				}
			}
			else if(error != null)
			{
				PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk);
			}
		});
	}

	/// <summary>
	/// Grants the current mission's rewards without a server call, then advances the mission and
	/// hides the panel, which is not reopened here. onFinished runs when the exp effect ends or, if
	/// there is no exp reward, after the hide completes.
	/// </summary>
	public void CollectRewardFakeAndHideMission(System.Action onFinished)
	{
		MissionInfomation info = GameInformation.instance.missionInfos.Find(x=>DataManager.Instance.missionData.currentMission.missionId == x.id);
		List<StackableItemData> rewards = new List<StackableItemData>();
		// Rewards are copied into StackableItemData, so the loop below reads id and quantity from
		// one list; reward i lines up with rewardCells[i].
		info.rewards.ForEach(x=>{rewards.Add(new StackableItemData(x.rewardItem.id, x.numberOfRewardItem));});
		bool hasExp = false;
		for(int i=0; i<rewards.Count; i++)
		{
			DataManager.Instance.inventoryData.AddStackableItem(rewards[i].infoId, rewards[i].quantity);
			if(rewards[i].infoId == ItemInfo.ItemID.exp)
			{
				hasExp = true;
				// Null is passed for the level-up rewards because no server response exists on
				// this path.
				MainMenuScreenController.instance.ShowEffectAndGainExp(rewards[i].quantity, rewardCells[i].transform.position, null);
				MainMenuScreenController.instance.onShowGainExpEffectFinished = ()=>{
					onFinished();
					MainMenuScreenController.instance.onShowGainExpEffectFinished = null;
				};
			}
		}
		DataManager.Instance.missionData.GoToNextMission();
		OrderedMissionProgressManager.Instance.CheckAndShow();

		MainMenuScreenController.instance.UpdateCashValue();

		if(onCollectMissionReward != null)
		{
			onCollectMissionReward();
		}
		if(hasExp)
		{
			StartCoroutine(HideMission());
		}
		else
		{
			StartCoroutine(HideMissionThen(onFinished));
		}
	}

	/// <summary>
	/// onFinished runs only after the whole hide, including its delay, has completed.
	/// </summary>
	private IEnumerator HideMissionThen(System.Action onFinished)
	{
		yield return StartCoroutine(HideMission());
		onFinished();
	}

	/// <summary>
	/// The reopen waits for the hide coroutine to finish before it starts.
	/// </summary>
	IEnumerator HideAndShow()
	{
		yield return StartCoroutine(HideMission());
		yield return StartCoroutine(ShowMission());
	}

	IEnumerator HideMission()
	{
		yield return Yielders.Get(0.3f);
		yield return StartCoroutine(CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack));
		// The mask stays almost transparent until ShowMission sets it back to full alpha.
		maskCanvasGroup.alpha = 0.01f;
	}

	/// <summary>
	/// Reopens the panel once the exp effect started by a claim has finished.
	/// </summary>
	void OnExpAndLevelUpEffectFinished()
	{
		StartCoroutine(ShowMission());
	}

	/// <summary>
	/// Pauses, reactivates the container, rebuilds through RefreshUI so the layout reflects the
	/// claim, restores the mask and plays the show tween.
	/// </summary>
	public IEnumerator ShowMission()
	{
		yield return Yielders.Get(0.3f);
		panelContainer.SetActive(true);
		RefreshUI();
		maskCanvasGroup.alpha = 1f;
		yield return StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack));
	}
}
