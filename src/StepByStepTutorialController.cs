/*
 * Runs the scripted onboarding as a chain of coroutines. Start blocks input, CheckForTutorial
 * picks a sequence from the saved tutorial stage, and each sequence alternates dialogue lists with
 * forced clicks on real UI controls. Every forced step follows the same pattern: the code waits on
 * ShowFocusOnRectTransform for a control, then calls that control's handler or a fake variant
 * itself. Pets and equipment are created locally, and FinishTutorial then reports the stage to the
 * web service and swaps in the ids and pet the server returns. The static isPlaying flag marks
 * that a sequence is running.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using Facebook.Unity;
using System.Collections.Generic;

public class StepByStepTutorialController : MonoBehaviour
{
	public GameObject blockInteractionMask;
	public ForcedTutorialController forcedClickController;
	public HomePanelController homePanel;
	public ShopPanelController shopPanel;
	public TabbarPanelController tabPanel;
    public GameObject btnSkip;

    /// <summary>
    /// Dialogue lists are played by index: 0 to 3 belong to the first sequence and 4 to 6 to the
    /// second, so at least seven entries are needed.
    /// </summary>
    public DataDialogueList[] Dialogs;
	/// <summary>
	/// Set true for the whole of CheckForTutorial, including stages that run no sequence.
	/// </summary>
	public static bool isPlaying = false;

	/// <summary>
	/// Shows the interaction mask first, waits 0.2 seconds and runs the tutorial check to
	/// completion, then deactivates this object. The skip button is shown only in test game mode.
	/// </summary>
	IEnumerator Start()
	{
		blockInteractionMask.SetActive(true);

        yield return WaitForSecond(0.2f);

        yield return StartCoroutine(CheckForTutorial());

        gameObject.SetActive(false);
		if (GameSetting.gameMode == GameSetting.GameMode.test)
		{
			btnSkip.SetActive(true);
		}
		else
		{
			btnSkip.SetActive(false);
		}
	}

	IEnumerator CheckForTutorial()
	{
        // The back key stays disabled for the whole sequence so it cannot leave the scripted
        // screens midway, and it is turned back on at the end.
        PressBackKeyController.instance.enableCheckBackKey = false;
        isPlaying = true;
		// Only stages _01 and _18 have a sequence; any other stage just toggles the flags. The
		// controllers are fetched first because later steps reach into the UIMountDetailManager
		// and UIPetListManager controllers.
		if (DataManager.Instance.stepByStepTutorialStage == StepByStepTutorialStage._01)
		{
			yield return UIMountDetailManager.instance.StartGetController();
			yield return UIPetListManager.instance.StartGetController();
			DataManager.Instance.missionData.InitFirstMission();
			OrderedMissionProgressManager.Instance.CheckAndShow();
			yield return StartCoroutine(FeedQuadeviaAndPet1());
			// Set only after the sequence ends, so FinishTutorial inside it still reports and
			// branches on _01.
			DataManager.Instance.stepByStepTutorialStage = StepByStepTutorialStage.GamePlay;
		}
		else if (DataManager.Instance.stepByStepTutorialStage == StepByStepTutorialStage._18)
		{
			yield return UIMountDetailManager.instance.StartGetController();
			yield return UIPetListManager.instance.StartGetController();
			yield return StartCoroutine(EggAndPet2AndEquipment());
            // Likewise still _18 while FinishTutorial runs; None marks the tutorial as done.
            DataManager.Instance.stepByStepTutorialStage = StepByStepTutorialStage.None;
		}
		isPlaying = false;
        // Re-enables the back key one frame after isPlaying clears.
        yield return null;
		PressBackKeyController.instance.enableCheckBackKey = true;
	}

	[ContextMenu("Finish All Tutorial")]
	public void FinishAllTutorial()
	{
		WebserviceHelper.Instance.FinishTutorial(DataManager.Instance.stepByStepTutorialStage, (success, error, response) =>
		{
			if (success)
			{
				DataManager.Instance.stepByStepTutorialStage =  DataManager.Instance.stepByStepTutorialStage + 1;

				if (DataManager.Instance.stepByStepTutorialStage == StepByStepTutorialStage.None)
				{
					DialogueManager.StopDialog();
					DataManager.Instance.missionData.InitFirstMission();
					ApplicationManager.instance.BackToSceneLogin();
					if (GameSetting.gameMode == GameSetting.GameMode.test)
					{
						btnSkip.SetActive(false);
					}
				}
				else
				{
					FinishAllTutorial();
				}
			}
		});
	}


	/// <summary>
	/// First sequence, in three rounds of dialogue, mission, Go button and action: feed the mount,
	/// buy and equip a pet, then start a battle. Round one opens the mission list by its button,
	/// while later rounds use ShowMission. The last round collects no reward, because
	/// GoToBattleAndFinishTutorial submits the stage instead.
	/// </summary>
	IEnumerator FeedQuadeviaAndPet1()
	{
//Step1: FeedQuadevia
		yield return DialogueManager.ShowDialogueList(Dialogs[0]);

		yield return DialogueManager.ShowDialogueList(Dialogs[1]);
		MainMenuScreenController.instance.UpdateCashValue();
		
		yield return StartCoroutine(ClickOnMission());
		yield return WaitForSecond(1f);
		yield return StartCoroutine(ClickGo());
		yield return StartCoroutine(FeedQuadeviaToLevel2());
		yield return StartCoroutine(OpenMissionAndReceiveReward());
	
//Step2: // Buy Pet
		yield return DialogueManager.ShowDialogueList(Dialogs[2]);
		yield return StartCoroutine(ShowMission());
		yield return WaitForSecond(1f);
		yield return StartCoroutine(ClickGo());
		yield return StartCoroutine(BuyPet());
		// Position 0 targets the left pet slot, which FinishTutorial fills with the server's pet
		// at stage _01.
		yield return StartCoroutine(EquipPet(0));
		yield return StartCoroutine(OpenMissionAndReceiveReward());
		
//Step3: Finish Tutorial 1 Battle

		yield return DialogueManager.ShowDialogueList(Dialogs[3]); 
		yield return StartCoroutine(ShowMission());
		yield return WaitForSecond(1f);
		yield return StartCoroutine(ClickGo());
		yield return StartCoroutine(GoToBattleAndFinishTutorial());
        yield return null;
    }

    /// <summary>
    /// Second sequence. It first collects a mission reward that is already pending, then hatches an
    /// egg and equips that pet in the right slot, then buys and equips jewelry, collecting a reward
    /// after each. FinishTutorial runs before the last ShowMission, so the stage is reported while
    /// still _18.
    /// </summary>
    IEnumerator EggAndPet2AndEquipment()
    {
        yield return StartCoroutine(OpenMissionAndReceiveReward());
        yield return DialogueManager.ShowDialogueList(Dialogs[4]);
        yield return StartCoroutine(ShowMission());
        yield return WaitForSecond(1f);
        yield return StartCoroutine(ClickGo());
        yield return StartCoroutine(HatchAndSpeedUpEgg());
        yield return StartCoroutine(EquipPet2());
        yield return StartCoroutine(OpenMissionAndReceiveReward());

        yield return DialogueManager.ShowDialogueList(Dialogs[5]);
        yield return StartCoroutine(ShowMission());
        yield return WaitForSecond(1f);
        yield return StartCoroutine(ClickGo());
        yield return StartCoroutine(BuyEquipment());
        yield return StartCoroutine(EquipEquipment());
        yield return StartCoroutine(OpenMissionAndReceiveReward());

        yield return DialogueManager.ShowDialogueList(Dialogs[6]);
        yield return StartCoroutine(FinishTutorial());
        yield return StartCoroutine(ShowMission());
    }

    /// <summary>
    /// The first speed-up press hatches the egg through the egg store data directly. The second
    /// press is prepared by relabelling the button and setting isFreeSpeedUp before it is focused.
    /// </summary>
    IEnumerator HatchAndSpeedUpEgg()
    {
        yield return null;

        //Hatch Egg
        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(homePanel.eggs[0].imgEgg.transform as RectTransform, false, true, false));
        homePanel.eggs[0].OnClick();

        yield return WaitForSecond(0.3f);

        //Speed Up Egg

        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(homePanel.eggDetail.btnSpeedUp.transform as RectTransform, false, true, false));

        // The slot index comes from finding the egg shown in the detail view within the store's
        // slot list.
        DataManager.Instance.inventoryData.eggStoreData.HatchEgg(DataManager.Instance.inventoryData.eggStoreData.slots.IndexOf(homePanel.eggDetail.data));
        homePanel.SetEggsData();
        homePanel.CalculateNotificationBadge();
        MainMenuScreenController.instance.CalculateNotificationBadge();

        homePanel.eggDetail.Refresh();

        // Puts the localized free text on the button and sets isFreeSpeedUp before the second
        // focus.
        homePanel.eggDetail.txtSpeedUpDiamond.text = I2.Loc.LocalizationManager.GetTermTranslation("UI/Free");
        homePanel.eggDetail.isFreeSpeedUp = true;
        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(homePanel.eggDetail.btnSpeedUp.transform as RectTransform, false, true, false));
        // After the second press the slot is emptied, the detail is hidden and the egg views are
        // rebuilt.
        homePanel.eggDetail.data.status = EggStatus.Empty;
        homePanel.eggDetail.Hide();
        homePanel.SetEggsData();

        DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.OpenEgg);

        var petData = DataManager.Instance.petData;
        // The pet is created locally as Pet_00. FinishTutorial later replaces the last list entry
        // with the server's pet and puts it in the right slot.
        var pet = petData.AddNewPet(IPetInfo.PetType.Pet_00);
        yield return PopupManager.Instance.CreatePopupReward(pet);
        homePanel.CalculateNotificationBadge();
        MainMenuScreenController.instance.CalculateNotificationBadge();
    }

    /// <summary>
    /// Returns EquipPet's enumerator directly; the caller's StartCoroutine runs it the same way as
    /// a nested coroutine.
    /// </summary>
    IEnumerator EquipPet2()
    {
        return EquipPet(1);
    }

    /// <summary>
    /// Opens the first tab and waits out a fixed delay and the loading canvas. It then checks that
    /// the soulstone shop has rows before switching to toggle 2 and buying equipmentEgg1.
    /// </summary>
    IEnumerator BuyEquipment()
    {
        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(tabPanel.tabButtons[0].transform as RectTransform, false, true, false));
        tabPanel.OnTabButtonClicked(tabPanel.tabButtons[0].GetComponent<Button>());
        yield return WaitForSecond(1f);
        while (LoadingCanvas.Instance.isActiveAndEnabled)
        {
            yield return null;
        }

        yield return WaitForSecond(0.2f);

        var soulstoneShop = shopPanel.controllers[0] as ShopSoulstoneTabController;
        // Empty soulstone rows show an error whose OK returns to login; the coroutine itself
        // carries on.
        if (soulstoneShop.rows == null || soulstoneShop.rows.Count == 0)
        {
            PopupManager.Instance.CreatePopupMessage(Constant.kError, WebserviceHelper.nullResponseError.message, Constant.kOk, () =>
            {
                ApplicationManager.instance.BackToSceneLogin();
            });
        }

        yield return WaitForSecond(0.3f);
        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(shopPanel.toggles[2].transform as RectTransform, false, true, false));
        shopPanel.toggles[2].isOn = true;

        var equipmentShop = shopPanel.controllers[2] as ShopEggTabController;
        // Polls every frame until the equipment shop has rows, since the FindIndex below searches
        // them.
        while (equipmentShop.rows == null || equipmentShop.rows.Count == 0)
        {
            yield return null;
        }

        var index = equipmentShop.rows.FindIndex(x => x.eggInfo.id == ItemInfo.ItemID.equipmentEgg1);

        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(equipmentShop.rows[index].imgBtn1WhiteEgg.transform as RectTransform, false, true, false));
        equipmentShop.rows[index].eggLog.LogOpenFreeChest();

        // Re-initialises the shop's countdown data after the free chest is logged.
        equipmentShop.InitCountdownData();
        // The purchase is simulated by adding a common jewelry to the inventory, with primary stat
        // IncreaseMountCriticalRate at 5 and no substats. Its id of "1" is overwritten when
        // FinishTutorial receives a server id and writes it into equipments[0].
        var jewelry = new EquipmentItemData();
        jewelry.id = "1";
        jewelry.infoId = ItemInfo.ItemID.Equipment_Jewelry_00;
        jewelry.primaryStat = new EquipmentItemStatData
        {
            id = EquipmentItemStatId.IncreaseMountCriticalRate,
            value = 5
        };
        jewelry.rarity = Rarity.Common;
        jewelry.substats = new List<EquipmentItemStatData>();
        DataManager.Instance.inventoryData.AddEquipment(jewelry);
        DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.BuyEquipment);
        yield return PopupManager.Instance.CreatePopupReward(jewelry);
        MainMenuScreenController.instance.CalculateNotificationBadge();

        // Switches to the second tab and waits a second before the next step.
        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(tabPanel.tabButtons[1].transform as RectTransform, false, true, false));
        tabPanel.OnTabButtonClicked(tabPanel.tabButtons[1].GetComponent<Button>());
        yield return WaitForSecond(1f);
    }

    /// <summary>
    /// Opens the mount detail with the last argument true, unlike the feed step. It then taps the
    /// second item of the first equipment row, equips it through the fake equip handler and closes
    /// the panel.
    /// </summary>
    IEnumerator EquipEquipment()
    {
        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(homePanel.btnEquipment.transform as RectTransform, false, true, false));
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.buttonClicked);
        yield return UIMountDetailManager.instance.StartShow(DataManager.Instance.mountData.currentMountDetail, () =>
        {
            MainMenuScreenController.instance.DidHidePopUp();
        }
        , true);


        // listItem[0] is the first scroll row, and listItemController[1] is that row's second
        // item.
        var item1InList = UIMountDetailManager.instance.controller.detailsController.equipsController.equipmentList.scrollViewOptimizer.listItem[0]
                                        .GetComponent<EquipmentScrollviewRowController>().listItemController[1]
                                        .transform as RectTransform;


        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(item1InList, false, true, false));
        item1InList.GetComponent<EquipmentScrollviewItemController>().OnClick();
        yield return StartCoroutine(WaitForSecond(0.3f));
        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(UIMountDetailManager.instance.controller.equipmentDetailController.btnEquip.transform as RectTransform, false, true, false));
        UIMountDetailManager.instance.controller.equipmentDetailController.OnButtonEquipClickFake();
        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(UIMountDetailManager.instance.controller.mountDetaiPanel.buttonClose, false, true, false));
        UIMountDetailManager.instance.controller.OnClickButtonClose();
    }
    
    /// <summary>
    /// Collecting can finish after ClickCollectAndHideMission returns, so the local flag is cleared
    /// by the onFinished callback and polled every frame.
    /// </summary>
    IEnumerator OpenMissionAndReceiveReward()
    {
        yield return StartCoroutine(ClickOnMission());
        
        var isWaitingForMission = true;
        yield return StartCoroutine(ClickCollectAndHideMission(() =>
        {
            isWaitingForMission = false;
        }));
        while (isWaitingForMission)
        {
            yield return null;
        }
    }
    
    /// <summary>
    /// Opens the mount detail, then keeps the focus on the feed button while each tap feeds once
    /// through the fake feed handler.
    /// </summary>
    IEnumerator FeedQuadeviaToLevel2()
    {
        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(homePanel.btnMount.transform as RectTransform, false, true, false));
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.buttonClicked);
        yield return UIMountDetailManager.instance.StartShow(DataManager.Instance.mountData.currentMountDetail, () =>
                                                    {
                                                        MainMenuScreenController.instance.DidHidePopUp();
                                                    }
                                                    , false);
        yield return StartCoroutine(WaitForSecond(0.1f));

        // Set before focusing. Each tap feeds, and once the current mount reaches level 2 or
        // higher the callback removes itself and hides the focus. A mount at level 1 therefore
        // keeps the focus until a feed brings it to level 2.
        forcedClickController.onFocusOnRectClicked = () =>
        {
            UIMountDetailManager.instance.controller.OnClickButtonFeedFake();
            if (DataManager.Instance.mountData.currentMountDetail.level >= 2)
            {
                forcedClickController.onFocusOnRectClicked = null;
                forcedClickController.Hide();
            }
        };
        // This is the only focus call here with the third argument false, and taps are handled by
        // the callback above.
        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(UIMountDetailManager.instance.controller.detailsController.statsController.buttonFeed.transform as RectTransform, false, false, false));

        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(UIMountDetailManager.instance.controller.mountDetaiPanel.buttonClose, false, true, false));
        UIMountDetailManager.instance.controller.OnClickButtonClose();
    }

    /// <summary>
    /// Follows the same flow as BuyEquipment, but with toggle 1 and petEgg1. The pet is added
    /// locally as Pet_01 and counted toward the BuyPet mission.
    /// </summary>
    IEnumerator BuyPet()
    {
        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(tabPanel.tabButtons[0].transform as RectTransform, false, true, false));
        tabPanel.OnTabButtonClicked(tabPanel.tabButtons[0].GetComponent<Button>());
        yield return WaitForSecond(1f);
        while (LoadingCanvas.Instance.isActiveAndEnabled)
        {
            yield return null;
        }

        yield return WaitForSecond(0.2f);

        var soulstoneShop = shopPanel.controllers[0] as ShopSoulstoneTabController;
        if (soulstoneShop.rows == null || soulstoneShop.rows.Count == 0)
        {
            PopupManager.Instance.CreatePopupMessage(Constant.kError, WebserviceHelper.nullResponseError.message, Constant.kOk, () =>
            {
                ApplicationManager.instance.BackToSceneLogin();
            });
        }

        yield return WaitForSecond(0.3f);
        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(shopPanel.toggles[1].transform as RectTransform, false, true, false));
        shopPanel.toggles[1].isOn = true;

        var petShop = shopPanel.controllers[1] as ShopEggTabController;
        while (petShop.rows == null || petShop.rows.Count == 0)
        {
            yield return null;
        }
        var index = petShop.rows.FindIndex(x => x.eggInfo.id == ItemInfo.ItemID.petEgg1);

        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(petShop.rows[index].imgBtn1WhiteEgg.transform as RectTransform, false, true, false));
        petShop.rows[index].eggLog.LogOpenFreeChest();

        petShop.InitCountdownData();
        var petData = DataManager.Instance.petData;
        // At stage _01, FinishTutorial later removes this last list entry and places the server's
        // pet in the left slot.
        var pet = petData.AddNewPet(IPetInfo.PetType.Pet_01);
        DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.BuyPet);
        yield return PopupManager.Instance.CreatePopupReward(pet);
        MainMenuScreenController.instance.CalculateNotificationBadge();

        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(tabPanel.tabButtons[1].transform as RectTransform, false, true, false));
        tabPanel.OnTabButtonClicked(tabPanel.tabButtons[1].GetComponent<Button>());
        yield return WaitForSecond(1f);
    }


    /// <summary>
    /// Opens the pet list and waits for the loading canvas. It picks the left slot for position 0
    /// and the right slot for any other value, swaps in the second item of the first scroll row,
    /// then closes the list.
    /// </summary>
    IEnumerator EquipPet(int position = 0)
    {
        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(homePanel.btnPet.transform as RectTransform, false, true, false));
        homePanel.OnButtonPetsClicked();
        yield return StartCoroutine(WaitForSecond(0.3f));

        while (LoadingCanvas.Instance.isActiveAndEnabled)
        {
            yield return null;
        }
        var pet = position == 0 ? UIPetListManager._instance.controller.groupPetUsingController.petLeft : UIPetListManager._instance.controller.groupPetUsingController.petRight;
        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(pet.buttonChange.transform as RectTransform, false, true, false));

        UIPetListManager._instance.controller.OnClickButtonChangePet(pet);

        var item1InList = UIPetListManager._instance.controller.scrollviewController.scrollRect.listItem[0]
                                            .GetComponent<UIPetScrollViewRowController>().listItem[1]
                                            .transform as RectTransform;
        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(item1InList, false, true, false));

        // Passes the focused item's petDetail to the fake pet handler.
        UIPetListManager._instance.controller.OnClickPetFake(item1InList.GetComponent<UIPetScrollViewItemController>().petDetail);

        yield return StartCoroutine(WaitForSecond(0.3f));

        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(UIPetListManager.instance.controller.buttonClose.transform as RectTransform, false, true, false));
        UIPetListManager.instance.controller.OnClickButtonClose();
        yield return null;
    }

    IEnumerator ClickOnMission()
    {
        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(homePanel.btnMissions.transform as RectTransform, false, true, false));
        homePanel.OnButtonMissionsClicked();
    }

    IEnumerator ClickGo()
    {
        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(homePanel.missionDetailController.btnGo.transform as RectTransform, false, true, false));
        homePanel.missionDetailController.OnButtonOKClick();
    }

	/// <summary>
	/// onFinished is handed to the fake collect, which decides when it runs.
	/// </summary>
	IEnumerator ClickCollectAndHideMission(Action onFinished)
	{
        yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(homePanel.missionDetailController.btnCollect.transform as RectTransform, false, true, false));
        homePanel.missionDetailController.CollectRewardFakeAndHideMission(onFinished);
    }

    /// <summary>
    /// Returns the mission controller's enumerator; callers run it through StartCoroutine.
    /// </summary>
    IEnumerator ShowMission()
    {
		return homePanel.missionDetailController.ShowMission();
    }

	/// <summary>
	/// FinishTutorial runs between the focus on Play and the Play handler. The stage is therefore
	/// submitted, and any returned pet placed, before the battle starts.
	/// </summary>
	IEnumerator GoToBattleAndFinishTutorial()
	{
		yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(homePanel.btnBattle.transform as RectTransform, false, true, false));
		homePanel.OnButtonBattleClicked();
        yield return StartCoroutine(WaitForSecond(0.3f));
        while (LoadingCanvas.Instance.isActiveAndEnabled)
		{
			yield return null;
		}
		yield return StartCoroutine(forcedClickController.ShowFocusOnRectTransform(homePanel.endlessModeDetailController.buttonPlay.transform as RectTransform, false, true, false));
		yield return StartCoroutine(FinishTutorial());
		
		homePanel.endlessModeDetailController.OnButtonPlayClick();
	}

	/// <summary>
	/// Submits the current stage behind the loading canvas and polls each frame until a successful
	/// callback clears the flag. On success it logs a Facebook app event when the SDK is
	/// initialised and a rich event through XCTManager when an instance exists, then applies the
	/// response. On failure the flag stays set, and the error popup's OK clears the login info and
	/// returns to login.
	/// </summary>
	IEnumerator FinishTutorial()
	{
		var waitingForSubmit = true;
		LoadingCanvas.Instance.Show();
		WebserviceHelper.Instance.FinishTutorial(DataManager.Instance.stepByStepTutorialStage, (success, error, response) =>
		{
			LoadingCanvas.Instance.Hide();
			if (success)
			{
                if (FB.IsInitialized)
                {
                    var donation = new Dictionary<string, object>();
                    donation["fb_description"] = "Stage " + DataManager.Instance.stepByStepTutorialStage.ToString();
                    FB.LogAppEvent(AppEventName.CompletedTutorial, parameters: donation);
                }

                if(XCTManager.Instance != null)
                {
                    var additionalInfo = new Dictionary<string, string>();
                    additionalInfo["af_content_type"] = "Stage " + DataManager.Instance.stepByStepTutorialStage.ToString();
                    XCTManager.Instance.TrackRichEvent("af_tutorial_completion", additionalInfo);
                }
                
				waitingForSubmit = false;
				// A returned id replaces the local jewelry id both on the current mount and on the
				// first inventory equipment.
				if (response.id != null)
				{
					DataManager.Instance.mountData.currentMountDetail.jewelryId = response.id;
					DataManager.Instance.inventoryData.equipments[0].id = response.id;
				}

				if (response.pet != null)
				{
					var pet = new PetDetail(response.pet);
					pet.isNew = false;
					// Drops the last pet in the list, which is the one BuyPet or
					// HatchAndSpeedUpEgg added if no pet was added since, and then adds the
					// server's pet marked as not new.
					DataManager.Instance.petData.listPetDetail.RemoveAt(DataManager.Instance.petData.listPetDetail.Count - 1);
					DataManager.Instance.petData.AddNewPet(pet);
					// The stage is still the one being finished: _01 puts the pet in the left
					// slot, matching EquipPet(0), and _18 in the right, matching EquipPet(1).
					if (DataManager.Instance.stepByStepTutorialStage == StepByStepTutorialStage._01)
					{
						DataManager.Instance.petData.SetPetOnLeftSlot(pet);
					}
					else if (DataManager.Instance.stepByStepTutorialStage == StepByStepTutorialStage._18)
					{
						DataManager.Instance.petData.SetPetOnRightSlot(pet);
					}
				}
			}
			else
			{
				PopupManager.Instance.CreatePopupMessage(Constant.kError, new WSError(9002).message, Constant.kOk, () =>
				 {
					 ApplicationManager.ClearLoginInfo();
					 ApplicationManager.instance.BackToSceneLogin();
				 });
			}

		});
		while (waitingForSubmit)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Wraps Yielders.Get for the delay. Callers yield it either directly or through
	/// StartCoroutine, and both wait the full time.
	/// </summary>
	IEnumerator WaitForSecond(float second)
	{
		yield return Yielders.Get(second);
	}
}
