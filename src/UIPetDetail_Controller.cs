/*
 * Drives the pet detail screen. It shows and hides the main, status and background sub-controllers
 * together, and can swap the status panel for a leveling, evolution or skill-up panel, each
 * created on first use. listCallbackOnBack works as a stack of back actions: Show,
 * StartShowLeveling, StartShowEvolution and StartShowSkillup each insert at index 0 the action
 * that undoes them. OnClickButtonClose, which is also registered with the back key, runs and
 * removes that top action. Slot, sell and unequip actions go through DataManager's pet data and
 * then close the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine.UI;
using System;

public class UIPetDetail_Controller : MonoBehaviour {

	[Header("[Setup]")]
	public string pathLevelingController;
	public string pathEvolutionController;
	public string pathskillupController;
	public UIPetDetail_Panel viewObject;
	public UIPetDetailMain_Controller mainController;
	public UIPetDetailStatus_Controller statusController;
	public UIPetDetailBackground_Controller backgroundController;

	[Header("[Debug]")]
	public UIPetDetailUpgrade_Controller_Leveling levelingController;
	public UIPetDetailUpgrade_Controller_Evolution evolutionController;
	public UIPetDetailUpgrade_Controller_Skillup skillupController;
	public PetDetail petDetail;
	public List<Action> listCallbackOnBack = new List<Action>();

	//================================================================================
	public void Awake () {
		// The status panel starts inactive, and its skill, feed and evolve buttons are routed to
		// the upgrade flows below.
		statusController.callbackOnClickUpgradeSkill = OnClickButtonUpgradeSkill;
		statusController.callbackOnCliclFeed = OnClickButtonFeed;
		statusController.callbackOnClickEvolve = OnClickButtonEvolve;
		statusController.gameObject.SetActive(false);
	}

	//======================================= EVENT
	public void OnClickButtonUsePet (int index) {
		// Index -1 means the left slot and 1 the right slot; any other value does nothing. The
		// screen closes only when the pet data calls back.
		switch (index) {
		case -1:
			DataManager.Instance.petData.SetPetOnLeftSlot(petDetail, ()=> {
				OnClickButtonClose();
			}, false);
			break;
		case 1:
			DataManager.Instance.petData.SetPetOnRightSlot(petDetail, ()=> {
				OnClickButtonClose();
			}, false);
			break;
		}
	}

	//================================================================================
	public void OnClickButtonUsePetFake (int index) {
		// Uses the same slot mapping as OnClickButtonUsePet, but passes true with no callback and
		// closes right away instead of waiting for the pet data.
		switch (index) {
		case -1:
			DataManager.Instance.petData.SetPetOnLeftSlot(petDetail, null, true);
			OnClickButtonClose();
			break;
		case 1:
			DataManager.Instance.petData.SetPetOnRightSlot(petDetail, null, true);
			OnClickButtonClose();
			break;
		}
	}

	//================================================================================
	public void OnClickButtonClose () {
		// Pops the top back action, and an empty list does nothing. RemoveAt runs after Invoke, so
		// a back action must not insert into this list itself, or the wrong entry would be
		// removed.
		if (listCallbackOnBack.Count > 0) {
			listCallbackOnBack[0].Invoke();
			listCallbackOnBack.RemoveAt(0);
		}
	}

	//================================================================================
	public void OnClickButtonSell () {
		// The sale price is formatted into the localized confirmation text, and the sale only runs
		// in the action handed to the dialog.
		int price = petDetail.GetSalePrice();
		PopupManager.Instance.CreatePopupDialog(Constant.kWarning, string.Format(LocalizationManager.GetTermTranslation("MountPetDetail/SellPet"), price), Constant.kCancel, LocalizationManager.GetTermTranslation("UI/Sell"), null, ()=> {
			DataManager.Instance.petData.Sell(petDetail, (SellPetResult _result)=> {
				// Sell Successful
				if (_result.status == SellPetResult.Status.Successful) {
					AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.shopCoin, 1);
					if (MainMenuScreenController.instance != null) {
						MainMenuScreenController.instance.UpdateCashValue();
					}
					OnClickButtonClose();
				}
			});
		}, true);
	}

	//================================================================================
	public void OnClickButtonRemove () {
		// Checks the equipped left pet first, then the right one. If the pet is in neither slot,
		// nothing happens and the screen stays open.
		if (DataManager.Instance.petData.currentPetOnLeftDetail == petDetail) {
			DataManager.Instance.petData.SetUnEquipPetOnLeft(()=> {
				OnClickButtonClose();
			});
		} else if (DataManager.Instance.petData.currentPetOnRightDetail == petDetail) {
			DataManager.Instance.petData.SetUnEquipPetOnRight(()=> {
				OnClickButtonClose();
			});
		}
	}

	//================================================================================
	public void OnClickButtonLock () {
		// SetLockStatus calls back OnChangeLockStatus, which shows a toast and refreshes the
		// panels.
		petDetail.SetLockStatus(OnChangeLockStatus);
	}

	//================================================================================
	public void OnClickButtonFeed () {
		StartShowLeveling();
	}

	//================================================================================
	public void OnClickButtonEvolve () {
		StartShowEvolution();
	}

	//================================================================================
	public void OnClickButtonUpgradeSkill (PassiveSkillDetail passiveSkillDetail) {
		// A skill already at max level opens no skill-up panel.
		if (passiveSkillDetail.IsMaxLevel()) {
			return;
		}
		StartShowSkillup(passiveSkillDetail);
	}

	//================================================================================
	public void OnChangeLockStatus () {
		// Show notice
		if (petDetail.isLocked) {
			PopupManager.Instance.CreateToast(LocalizationManager.GetTermTranslation("MountPetDetail/PetLocked"));
		} else {
			PopupManager.Instance.CreateToast(LocalizationManager.GetTermTranslation("MountPetDetail/PetUnlocked"));
		}

		StartRefresh();
	}

	//======================================= UTILS
	public UIPetDetailUpgrade_Controller_Leveling CreateLevelingController () {
		// Loads the prefab from Resources and instantiates it under the upgrade holder, keeping
		// its local layout (worldPositionStays is false). The caller caches the result, so this
		// runs once per screen.
		UIPetDetailUpgrade_Controller_Leveling controller = GameObject.Instantiate(Resources.Load<UIPetDetailUpgrade_Controller_Leveling>(pathLevelingController), viewObject.panelUpgradeHolder, false) as UIPetDetailUpgrade_Controller_Leveling;
		
		return controller; 
	}

	//================================================================================
	public UIPetDetailUpgrade_Controller_Evolution CreateEvolutionController () {
		UIPetDetailUpgrade_Controller_Evolution controller = GameObject.Instantiate(Resources.Load<UIPetDetailUpgrade_Controller_Evolution>(pathEvolutionController), viewObject.panelUpgradeHolder, false) as UIPetDetailUpgrade_Controller_Evolution;
		// Refreshes the main and status views after evolving, so they show the evolved pet.
		controller.callbackOnEvolved = () => {
			StartRefresh();
		};

		return controller; 
	}

	//================================================================================
	public UIPetDetailUpgrade_Controller_Skillup CreateSkillupController () {
		UIPetDetailUpgrade_Controller_Skillup controller = GameObject.Instantiate(Resources.Load<UIPetDetailUpgrade_Controller_Skillup>(pathskillupController), viewObject.panelUpgradeHolder, false) as UIPetDetailUpgrade_Controller_Skillup;
		
		return controller; 
	}

	//================================================================================
	public Coroutine StartRefresh () {
		// Activates this object first, because Unity cannot start a coroutine on an inactive
		// GameObject.
		this.gameObject.SetActive(true);
		return StartCoroutine(Refresh());
	}

	//================================================================================
	public IEnumerator Refresh () {
		// Hands the current pet to both views and finishes in the same frame, with no wait.
		mainController.petDetail = petDetail;
		mainController.StartRefresh();

		statusController.petDetail = petDetail;
		statusController.StartRefresh();

		yield break;
	}

	//================================================================================
	public Coroutine StartShow (PetDetail newPetDetail, Action newCallbackOnClose = null) {
		// Registers OnClickButtonClose with the back key, so the hardware back button pops the
		// same stack as the close button.
		if (GoogleAnalyticsV4.instance != null) {
			GoogleAnalyticsV4.instance.LogScreen("PetDetail");
		}
		PressBackKeyController.instance.RegisterNewCallback(OnClickButtonClose);

		return StartCoroutine(Show(newPetDetail, newCallbackOnClose));
	}

	//================================================================================
	public IEnumerator Show (PetDetail newPetDetail, Action newCallbackOnClose) {
		// The close action (hide, then the caller's onClose) goes on top of the stack. Example:
		// after Show and then Feed, the list is [hide leveling, close screen]; the first back
		// hides leveling and the second closes the screen.
		petDetail = newPetDetail;
		float duration = 0.4f;

		listCallbackOnBack.Insert(0,()=> {
			StartClose();
			if (newCallbackOnClose != null) {
				newCallbackOnClose.Invoke();
			}
		});

		// Each show resets the status panel to its basic tab.
		statusController.tabsController.tabBasic.isOn = true;

		// The overlay layer stays visible for the fixed 0.4 s of the show animations, then it is
		// hidden.
		ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);
		mainController.StartShow(newPetDetail);
		statusController.StartShow(newPetDetail);
		backgroundController.StartShow();
		yield return Yielders.Get(duration);
		ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);
	}

	//================================================================================
	public Coroutine StartHide () {
		// Unregisters the back-key callback that StartShow registered before the hide animation
		// runs.
		PressBackKeyController.instance.RemoveCurrentCallback();
		return StartCoroutine(Hide());
	}

	//================================================================================
	public IEnumerator Hide () {
		float duration = 0.4f;

		ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);
		mainController.StartHide();
		statusController.StartHide();
		backgroundController.StartHide();
		yield return Yielders.Get(duration);
		ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);
	}

	//================================================================================
	public Coroutine StartClose () {
		return StartCoroutine(Close());
	}

	//================================================================================
	public IEnumerator Close () {
		// Waits for the 0.4 s hide to finish before deactivating, so the animations are not cut
		// off.
		yield return StartHide();
		this.gameObject.SetActive(false);
	}

	//================================================================================
	public Coroutine StartShowLeveling () {
		// Pushes the undo action, hides the status panel and creates the leveling panel on first
		// use.
		listCallbackOnBack.Insert(0,()=> {
			StartHideLeveling();
		});
		
		statusController.StartHide();
		if (levelingController == null) {
			levelingController = CreateLevelingController();
		}
		return levelingController.StartShow(petDetail);
	}

	//================================================================================
	public Coroutine StartHideLeveling () {
		// Reverses StartShowLeveling: it refreshes the views, shows the status panel again, and
		// deactivates the leveling panel once its hide completes.
		StartRefresh();
		statusController.StartShow(petDetail);
		return levelingController.StartHide(()=>{
			levelingController.gameObject.SetActive(false);
		});
	}

	//================================================================================
	public Coroutine StartShowEvolution () {
		// Updates the cached leveling panel's pet, if one exists, so it stays in step with the
		// current pet.
		if (levelingController != null) {
			levelingController.petDetail = petDetail;
		}

		listCallbackOnBack.Insert(0,()=> {
			StartHideEvolution();
		});
		
		statusController.StartHide();
		if (evolutionController == null) {
			evolutionController = CreateEvolutionController();
		}
		evolutionController.StartShow(petDetail);
		// The evolution panel's show is not awaited, so null is returned instead of a coroutine.
		return null;
	}

	//================================================================================
	public Coroutine StartHideEvolution () {
		StartRefresh();
		statusController.StartShow(petDetail);
		return evolutionController.StartHide(()=>{
			evolutionController.gameObject.SetActive(false);
		});
	}

	//================================================================================
	public Coroutine StartShowSkillup (PassiveSkillDetail passiveSkill) {
		if (levelingController != null) {
			levelingController.petDetail = petDetail;
		}

		listCallbackOnBack.Insert(0,()=> {
			StartHideSkillup();
		});
		
		statusController.StartHide();
		if (skillupController == null) {
			skillupController = CreateSkillupController();
		}
		// The skill-up panel opens for the chosen skill through a plain Show call, not a
		// coroutine.
		skillupController.Show(petDetail, passiveSkill);
		return null;
	}

	//================================================================================
	public Coroutine StartHideSkillup () {
		// Same return path as StartHideLeveling, but for the skill-up panel.
		StartRefresh();
		statusController.StartShow(petDetail);
		return skillupController.StartHide(()=>{
			skillupController.gameObject.SetActive(false);
		});
	}
}
