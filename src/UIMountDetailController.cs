/*
 * Drives the mount detail screen by wiring the main, status, tab and equipment panels to its
 * handlers in Awake. Each button press becomes a coroutine that calls an asynchronous operation on
 * the shared mountDetail, waits until its callback stores a result object, and then refreshes the
 * panels. The skill-upgrade, evolution and equipment-detail sub-panels are loaded from Resources
 * on first use and kept in their fields. Back navigation is a list used as a stack: StartShow
 * appends a handler and each sub-panel inserts its own at the front, so OnClickButtonClose runs
 * the newest front entry first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System;

public class UIMountDetailController : MonoBehaviour {
	#region Constructor Object
	[Header ("[Setup]")]
	public UIMountDetailMainPanelController mainController;
	public UIMountDetailEquipmentPanelController equipmentController;
	public UIMountDetailTabGroupController tabsController;
	public UIMountDetailStatusPanelController detailsController;
	/// <summary>
	/// Supplies the parent holder for the lazily created sub-panels, the close button tweened on
	/// show and hide, and the canvas group toggled by StartShow and Hide.
	/// </summary>
	public UIMountDetailPanel mountDetaiPanel;
	#endregion
	#region Shortcut Object
	[Header ("[Debug]")]
	public UIMountDetailSkillupController skillupController;
	public string pathSkillupController = "Prefabs/UI/MountSkillupController";
	public UIMountDetailEvolutionController evolutionController;
	public string pathEvolutionController = "Prefabs/UI/MountEvolutionController";
	public EquipmentDetailController equipmentDetailController;
	/// <summary>
	/// Resources paths are relative to a Resources folder and carry no file extension.
	/// </summary>
	public string pathEquipmentDetailController = "Prefab/UI/MountEquipmentDetailController";
	#endregion
	#region Var
	/// <summary>
	/// The mount currently shown; handlers read this field when they run, so after SwitchMount
	/// every later operation targets the new mount.
	/// </summary>
	public MountDetail mountDetail;
	/// <summary>
	/// Index 0 is the next back action to run; sub-panels insert at 0 and StartShow appends, so
	/// sub-panel exits run before the screen's own exit.
	/// </summary>
	public List<Action> listCallbackOnBack = new List<Action>();
	public Action callbackOnClose;
	#endregion
	#region Unity Function
	/// <summary>
	/// Most callbacks are assigned with =, which replaces any earlier handler, while the back,
	/// show-equipment and item-click callbacks use +=, which chains onto existing ones;
	/// OnClickEquipment is reached from both the status panel and the equipment panel.
	/// </summary>
	public void Awake() {
		detailsController.gameObject.SetActive (true);
		mainController.gameObject.SetActive (true);
		tabsController.callbackOnChangeTab = OnChangeTab;
		mainController.callbackOnClictNext = OnChangeNextMount;
		mainController.callbackOnClickPrevious = OnChangePrevMount;
		detailsController.callbackOnCLickUpgradePassiveSkill = OnClickButtonUpgradePassiveSkill;
		detailsController.callbackOnCLickUpgradeActiveSkill = OnClickButtonUpgradeActiveSkill;
		detailsController.callbackOnFeed = OnClickButtonFeed;
		detailsController.callbackOnEvolve = OnClickButtonCheckEvolve;
		detailsController.callbackOnLevelUp = OnLevelUp;
		detailsController.callbackOnSummon = OnClickButtonSummon;
		detailsController.callbackOnClickButtonSelect = OnClickButtonSelect;
		detailsController.callbackOnClickButtonBack += OnCloseEquipmentDetail;
		detailsController.callbackOnShowEquipment += OnClickEquipment;
		detailsController.callbackOnExpandEquipmentSlot = OnClickExpandEquipmentSlot;
		equipmentController.callbackOnClickItem += OnClickEquipment;
	}
	#endregion
	#region Get Controller
	/// <summary>
	/// Returns the Coroutine so callers can yield on it and resume only after the load finishes.
	/// </summary>
	public Coroutine StartGetSkillupController() {
		return StartCoroutine (GetSkillupController ());
	}
	/// <summary>
	/// Loads only while the field is null, so repeat calls finish without loading again; the
	/// instance starts inactive, is parented with worldPositionStays false so it takes the holder's
	/// local layout, and has its submit callbacks routed to the upgrade coroutines.
	/// </summary>
	public IEnumerator GetSkillupController() {
		if (skillupController == null) {
			ResourceRequest request = Resources.LoadAsync<UIMountDetailSkillupController> (pathSkillupController);
			yield return request;
			skillupController = Instantiate ((UIMountDetailSkillupController)request.asset);
			skillupController.gameObject.SetActive (false);
			skillupController.transform.SetParent (mountDetaiPanel.panelUpgradeHolder, false);
			skillupController.callbackOnSubmitActiveSkill = OnUpgradeActiveSkill;
			skillupController.callbackOnSubmitPassiveSkill = OnUpgradePassiveSkill;
		}
	}
	public Coroutine StartGetEvolutionController() {
		return StartCoroutine (GetEvolutionController ());
	}

	public IEnumerator GetEvolutionController() {
		if (evolutionController == null) {
			ResourceRequest request = Resources.LoadAsync<UIMountDetailEvolutionController> (pathEvolutionController);
			yield return request;
			evolutionController = Instantiate ((UIMountDetailEvolutionController)request.asset);
			evolutionController.gameObject.SetActive (false);
			evolutionController.transform.SetParent (mountDetaiPanel.panelUpgradeHolder,false);
			evolutionController.callbackOnSubmit = OnEvolve;
		}
	}
	public Coroutine StartGetEquipmentDetailController() {
		return StartCoroutine (GetEquipmentDetailController ());
	}
	/// <summary>
	/// Unlike the other two sub-panels this one is not reparented under panelUpgradeHolder; closing
	/// it refreshes both equipment lists through OnCloseEquipmentDetail.
	/// </summary>
	public IEnumerator GetEquipmentDetailController() {
		if (equipmentDetailController == null) {
			ResourceRequest request = Resources.LoadAsync<EquipmentDetailController> (pathEquipmentDetailController);
			yield return request;
			equipmentDetailController = Instantiate ((EquipmentDetailController)request.asset);
			equipmentDetailController.gameObject.SetActive (false);
			equipmentDetailController.callbackOnChange = OnCloseEquipmentDetail;
		}
	}
	#endregion
	#region CALLBACK ON BUTTON
	#region Constructor Callback
	/// <summary>
	/// Hands the current mount to the status panel before the tab switch so it draws the mount now
	/// shown rather than an earlier one.
	/// </summary>
	public void OnChangeTab() {
		AudioManager.PlaySound (DataAudioList.Instance.listAudioInUi.switchTab, 1f);
		detailsController.mountDetail = mountDetail;
		detailsController.StartSwitchTab ();
		tabsController.Refresh ();
	}
	/// <summary>
	/// Adds one to the feed-until-level-up mission for each level-up the status panel reports, then
	/// plays the upgrade effect.
	/// </summary>
	public void OnLevelUp() {
		DataManager.Instance.missionData.AddValueToOrderedMission (MissionInfomation.MissionValueType.FeedQuadeviaTillUpLevel, 1);
		mainController.StartPlayUpgradeEffect ();
	}
	public void OnEvolve() {
		StartEvolve ();
	}
	public void OnUpgradeActiveSkill(ActiveSkillDetail activeSkill) {
		StartUpgradeActiveSkill (activeSkill);
	}
	public void OnUpgradePassiveSkill(PassiveSkillDetail passiveSkill) {
		StartUpgradePassiveSkill (passiveSkill);
	}
	#endregion
	public void OnClickButtonFeed() {
		StartFeed ();
	}
	/// <summary>
	/// Same as the feed button but passes true as isFakeService down to mountDetail.Feed.
	/// </summary>
	public void OnClickButtonFeedFake() {
		StartFeed (true);
	}
	#region Upgrade Action
	public void OnClickButtonCheckEvolve() {
		StartCheckEvolution ();
	}
	/// <summary>
	/// When summoning is not possible, soul stones are checked before gold, so a player short of
	/// both sees only the soul stone prompt.
	/// </summary>
	public void OnClickButtonSummon() {
		if (mountDetail.CanSummon ()) {
			StartSummon ();
		} else {
			if (mountDetail.soulStone < mountDetail.numSoulStonesNeedToSummon) {
				StartPromtForBuySoulstone ();
				return;
			}

			if (DataManager.Instance.playerData.gold < mountDetail.goldNeedToSummon) {
				ApplicationManager.instance.PromptForBuyGold ();
				return;
			}
		}
	}
	/// <summary>
	/// Runs the front back-action and then removes it. Example: after StartShow and CheckEvolution
	/// the list is [evolution back, show back]; the first close returns to the detail view, the
	/// second runs the screen's exit callback.
	/// </summary>
	public void OnClickButtonClose() {
		if (listCallbackOnBack.Count > 0) {
			listCallbackOnBack [0] ();
			listCallbackOnBack.RemoveAt (0);
		}
	}
	/// <summary>
	/// Compares by reference with the current main mount; only a different mount triggers
	/// SetCurrentMount, and the effects, toast and full refresh wait for its completion callback.
	/// </summary>
	public void OnClickButtonSelect() {
		if (DataManager.Instance.mountData.currentMountDetail == mountDetail) {
			PopupManager.Instance.CreateToast (string.Format (I2.Loc.LocalizationManager.GetTermTranslation ("MountPetDetail/Already main Quadevia"), mountDetail.myInfo.mountName));
		} else {
			DataManager.Instance.mountData.SetCurrentMount (mountDetail, () => {
				mainController.StartPlayFlashEffect ();
				mainController.StartPlayGlowEffect ();
				PopupManager.Instance.CreateToast (string.Format (I2.Loc.LocalizationManager.GetTermTranslation ("MountPetDetail/Is Main Quadevia now"), mountDetail.myInfo.mountName));
				StartRefresh ();
			});
		}
	}
	public void OnClickButtonUpgradePassiveSkill(PassiveSkillDetail skillDetail) {
		StartCheckUpgradePassiveSkill (skillDetail);
	}
	public void OnClickButtonUpgradeActiveSkill(ActiveSkillDetail skillDetail) {
		Debug.Log ("Active skill upgrade");
		StartCheckUpgradeActiveSkill (skillDetail);
	}
	#endregion
	#region Chang Mount
	public void OnChangeNextMount() {
		StartSwitchMount (1);
	}
	public void OnChangePrevMount() {
		StartSwitchMount (-1);
	}
	#endregion
	#region Equipment
	public void OnClickEquipment(EquipmentItemData equipmentData) {
		StartShowEquipment (equipmentData);
	}
	/// <summary>
	/// Refreshes both the equipment panel and the status panel's equipment list so changes made in
	/// the detail popup or by slot expansion appear.
	/// </summary>
	public void OnCloseEquipmentDetail() {
		equipmentController.StartRefresh ();
		detailsController.equipsController.equipmentList.StartChange ();
	}
	#endregion
	#region Tap
	public void OnClickBullet(){
		PopupManager.Instance.CreatePopupInfo (I2.Loc.LocalizationManager.GetTermTranslation ("MountPetDetail/BulletInfo"));
	}
	public void OnClickPowerLimit(){
		
	}
	public void OnClickLevel(){
		PopupManager.Instance.CreatePopupInfo (I2.Loc.LocalizationManager.GetTermTranslation ("MountPetDetail/GrowthLevelInfo"));
	}
	public void OnClickSoulStone(){
		PopupManager.Instance.CreatePopupInfo (I2.Loc.LocalizationManager.GetTermTranslation ("MountPetDetail/SoulStonesInfo"));
	}
	public void OnClickStars(){
		PopupManager.Instance.CreatePopupInfo (I2.Loc.LocalizationManager.GetTermTranslation ("MountPetDetail/QuadeviaGrade"));
	}
	public void OnClickExpandEquipmentSlot() {
		StartExpandEquipmentList ();
	}
	#endregion
	#endregion
	#region Main UI Action

	#region Change Mount Panel
	Coroutine StartSwitchMount(int direction) {
		return StartCoroutine (SwitchMount (direction));
	}
	/// <summary>
	/// Moves through the mount list with wrap-around. With 5 mounts at index 4 and direction 1,
	/// index 5 exceeds 4 and becomes 0; at index 0 with direction -1 it becomes 4. The list must
	/// hold at least one mount for the indexing to succeed.
	/// </summary>
	public IEnumerator SwitchMount(int direction) {
		List<MountDetail> listMountDetail = DataManager.Instance.mountData.listMountDetail;
		int index = listMountDetail.IndexOf (this.mountDetail);
		index += direction;
		if (index > listMountDetail.Count - 1) {
			index = 0;
		} else if (index < 0) {
			index = listMountDetail.Count - 1;
		}
		// The local shadows the field and is copied into it on the next line, so the panel calls
		// below see the new mount.
		MountDetail mountDetail = listMountDetail [index];
		this.mountDetail = mountDetail;
		AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.buttonClicked, 1f);
		tabsController.Refresh ();
		equipmentController.OnSwitch (this.mountDetail);
		mainController.StartSwitch (this.mountDetail, direction);
		detailsController.StartSwitchMount (this.mountDetail);
		// Every switch returns the view to the stat tab.
		tabsController.tabStat.isOn = true;
		// All the switching above runs during the coroutine's first step; this yield only ends it.
		yield return null;
	}
	#endregion
	/// <summary>
	/// Resets the mount's feed stack, updates the cash display, then gives each of the four panels
	/// the current mount before its refresh so none redraws an old one.
	/// </summary>
	void StartRefresh(){
		mountDetail.ResetStackFeed ();
		MainMenuScreenController.instance.UpdateCashValue ();
		tabsController.mountDetail = mountDetail;
		tabsController.Refresh ();
		mainController.mountDetail = mountDetail;
		mainController.StartRefresh ();
		detailsController.mountDetail = mountDetail;
		detailsController.StartRefresh ();
		equipmentController.mountDetail = mountDetail;
		equipmentController.StartRefresh ();
	}
	#region Show - Hide
	/// <summary>
	/// Activates the object and its canvas group before StartCoroutine, which Unity refuses on an
	/// inactive GameObject; the back-key registration here is paired with RemoveCurrentCallback in
	/// StartHide.
	/// </summary>
	public Coroutine StartShow(MountDetail newMountDetail,Action callbackOnBack = null,bool isShowEquipment = false) {
		gameObject.SetActive (true);
		mountDetaiPanel.SetCanvasGroupActive (true);
		PressBackKeyController.instance.RegisterNewCallback (OnClickButtonClose);
		return StartCoroutine (Show (newMountDetail, callbackOnBack,isShowEquipment));
	}
	/// <summary>
	/// Picks the starting tab, queues the exit handler, hides any equipment popup left open, and
	/// starts the three panels' shows; the coroutine itself waits only on the close button's scale
	/// tween from zero over 0.4 seconds.
	/// </summary>
	public IEnumerator Show(MountDetail newMountDetail,Action callbackOnBack,bool isShowEquipment) {
		mountDetail = newMountDetail;
		if (isShowEquipment) {
			tabsController.tabEquip.isOn = true;
		} else {
			tabsController.tabStat.isOn = true;
		}
		// Appended rather than inserted, so it runs after any sub-panel back actions; it clears
		// the new flag on every inventory equipment before calling the caller's callback, if one
		// was given.
		listCallbackOnBack.Add(()=>{
			DataManager.Instance.inventoryData.equipments.ForEach(delegate(EquipmentItemData equipment) {
				equipment.isNew = false;
			});
			if (callbackOnBack != null) {
				callbackOnBack();
			}
		});
		tabsController.mountDetail = newMountDetail;
		tabsController.Refresh ();
		if (equipmentDetailController != null) {
			equipmentDetailController.gameObject.SetActive(false);
		}
		var zoom = SmartTween.TweenScaleXY(mountDetaiPanel.buttonClose);
		zoom.fromValue = new Vector2(0,0);
		zoom.duration = 0.4f;
		if (GoogleAnalyticsV4.instance != null) {
			GoogleAnalyticsV4.instance.LogScreen ("MountDetail");
		}
		mainController.StartShow (newMountDetail);
		detailsController.StartShow (newMountDetail);
		equipmentController.StartShow (newMountDetail);
		yield return zoom.ResetRoutine();
	}

	public Coroutine StartHide(){
		PressBackKeyController.instance.RemoveCurrentCallback ();
		return StartCoroutine (Hide ());
	}
	/// <summary>
	/// Runs the equipment popup hide, both panel hides, the equipment panel hide and the close
	/// button shrink to zero together, waits for the group, waits one more frame, and only then
	/// disables the canvas group.
	/// </summary>
	public IEnumerator Hide() {
		var zoom = SmartTween.TweenScaleXY(mountDetaiPanel.buttonClose);
		zoom.toValue = new Vector2(0,0);
		zoom.duration = 0.4f;
		yield return SmartTween.RunParallel(
			SmartTween.Run(()=>{
				StartHideEquipmentController();
			}),
			SmartTween.Run(()=>{return detailsController.StartHide();}),
			SmartTween.Run(()=>{return mainController.StartHide();}),
			SmartTween.Run(()=>{
				equipmentController.OnHide();
			}),
			zoom
		).StartCoroutine (this);
		yield return null;
		mountDetaiPanel.SetCanvasGroupActive (false);
	}
	#endregion

	/// <summary>
	/// Yes opens the shop screen and hides this screen; No passes null, so it only closes the
	/// dialog.
	/// </summary>
	public void StartPromtForBuySoulstone() {
		PopupManager.Instance.CreatePopupDialog (Constant.kWarning, I2.Loc.LocalizationManager.GetTermTranslation ("Error/NotEnoughSoulStone"), Constant.kYes, Constant.kNo, () => {
			MainMenuScreenController.instance.GoToScreen (ScreenID.Shop);
			StartHide ();
		},null,true);
	}
	#region Equipment
	/// <summary>
	/// Returns null on every path; at the slot limit it shows an error, otherwise a dialog with the
	/// extension price and currency whose Buy button runs OnClickButtonSubmitEquipmentExpansion.
	/// </summary>
	public Coroutine StartExpandEquipmentList() {
		if (DataManager.Instance.inventoryData.equipmentSlotHasExtendedMax) {
			PopupManager.Instance.CreatePopupMessage (Constant.kError, I2.Loc.LocalizationManager.GetTermTranslation ("Error/EquipmentSlotReachedLimit"), Constant.kOk);
			return null;
		}
		PriceInfo priceInfoNeedToExtend = DataManager.Instance.inventoryData.basicSlotEquipmentInfo.priceInfoNeedToExtend;
		PopupManager.Instance.CreatePopupDialog (I2.Loc.LocalizationManager.GetTermTranslation ("MountPetDetail/Pettomon Slot Expansion"), string.Format (I2.Loc.LocalizationManager.GetTermTranslation ("MountPetDetail/DialogueExpandEquipmentList"), priceInfoNeedToExtend.price, priceInfoNeedToExtend.currency.ToString ()), I2.Loc.LocalizationManager.GetTermTranslation ("UI/Buy"), I2.Loc.LocalizationManager.GetTermTranslation("UI/Cancel"),OnClickButtonSubmitEquipmentExpansion,null,true);
		return null;
	}

	/// <summary>
	/// Success refreshes the equipment lists and cash; a diamond shortfall opens the buy-diamond
	/// prompt; any other status shows the server's error message.
	/// </summary>
	public void OnClickButtonSubmitEquipmentExpansion() {
		DataManager.Instance.inventoryData.ExtendEquipmentSlot ((ExtendEquipmentSlotResult result) => {
			if (result.status == ExtendEquipmentSlotResult.Status.Successful) {
				OnCloseEquipmentDetail ();
				MainMenuScreenController.instance.UpdateCashValue ();
			} else {
				if (result.status.Equals (ExtendEquipmentSlotResult.Status.NotEnoughDiamond)) {
					ApplicationManager.instance.PromptForBuyDiamond ();
				} else {
					PopupManager.Instance.CreatePopupMessage (Constant.kWarning, result.error.message, Constant.kOk);
				}
			}
		});
	}

	public Coroutine StartShowEquipment(EquipmentItemData equipmentData) {
		return StartCoroutine (ShowEquipment (equipmentData));
	}
	/// <summary>
	/// An unsummoned mount gets only a toast and no tab change; a null item switches to the
	/// equipment tab without opening the detail popup.
	/// </summary>
	public IEnumerator ShowEquipment(EquipmentItemData equipmentData) {
		if (!mountDetail.hasSummoned) {
			PopupManager.Instance.CreateToast (I2.Loc.LocalizationManager.GetTermTranslation ("MountPetDetail/Quadevia not summoned yet"));
			yield break;
		}
		tabsController.tabEquip.isOn = true;
		if (equipmentData == null) {
			yield break;
		}
		// Waits for the lazy load so the popup field is set before Show is called on it.
		yield return StartGetEquipmentDetailController ();
		equipmentDetailController.Show(mountDetail,equipmentData);
	}
	public void StartHideEquipmentController() {
		// Hides only a popup that exists and is active, so calling this during Hide is harmless
		// when none was opened.
		if ((equipmentDetailController != null)&&(equipmentDetailController.isActiveAndEnabled)) {
			equipmentDetailController.Hide (true);
		}
	}
	#endregion
	#region Upgrade Active Skill
	public Coroutine StartCheckUpgradeActiveSkill(ActiveSkillDetail skillDetail) {
		return StartCoroutine (CheckUpgradeActiveSkill (skillDetail));
	}
	/// <summary>
	/// Loads the skill panel first, then pushes its back action, hides the status, switcher and
	/// equipment views, and waits on the skill panel's Show.
	/// </summary>
	public IEnumerator CheckUpgradeActiveSkill(ActiveSkillDetail skillDetail) {
		yield return StartGetSkillupController ();
		listCallbackOnBack.Insert (0, OnClickBackUpgradeActiveSkill);
		detailsController.StartHide ();
		mainController.StartHideSwitcher ();
		equipmentController.OnHide ();
		yield return skillupController.Show (mountDetail, skillDetail);

	}
	/// <summary>
	/// Restores the three hidden views and deactivates the skill panel only after its hide
	/// animation reports completion.
	/// </summary>
	void OnClickBackUpgradeActiveSkill() {
		mainController.StartShowSwitcher ();
		detailsController.StartShow (mountDetail);
		equipmentController.StartShow (mountDetail);
		skillupController.Hide (OnFinishHideUpgradeActiveController);
	}
	void OnFinishHideUpgradeActiveController() {
		skillupController.gameObject.SetActive (false);
	}
	#endregion
	#region Upgrade Passive Skill
	public Coroutine StartCheckUpgradePassiveSkill(PassiveSkillDetail skillDetail) {
		return StartCoroutine (CheckUpgradePassiveSkill (skillDetail));
	}
	/// <summary>
	/// Mirrors the active-skill flow for a passive skill, sharing the same skill panel instance.
	/// </summary>
	public IEnumerator CheckUpgradePassiveSkill(PassiveSkillDetail skillDetail) {
		yield return StartGetSkillupController ();
		listCallbackOnBack.Insert (0, OnClickBackCheckUpgradePassiveSkill);
		detailsController.StartHide ();
		mainController.StartHideSwitcher ();
		equipmentController.OnHide ();
		yield return skillupController.Show (mountDetail, skillDetail);

	}
	void OnClickBackCheckUpgradePassiveSkill() {
		mainController.StartShowSwitcher ();
		detailsController.StartShow (mountDetail);
		equipmentController.StartShow (mountDetail);
		skillupController.Hide (OnFinishHideUpgradePassivieSkillController);
	}
	void OnFinishHideUpgradePassivieSkillController() {
		skillupController.gameObject.SetActive (false);
	}
	#endregion
	#region Evolve
	public Coroutine StartCheckEvolution() {
		return StartCoroutine (CheckEvolution ());
	}
	/// <summary>
	/// Same sequence as the skill panels, but evolutionController.Show is not waited on, so the
	/// coroutine ends right after starting it.
	/// </summary>
	public IEnumerator CheckEvolution() {
		yield return StartGetEvolutionController ();

		listCallbackOnBack.Insert (0, OnClickBackCheckEvolution);
		detailsController.StartHide ();
		mainController.StartHideSwitcher ();
		equipmentController.OnHide ();
		evolutionController.Show (mountDetail);

	}
	/// <summary>
	/// Restores the hidden views; the evolution panel's Hide gets no completion callback here.
	/// </summary>
	void OnClickBackCheckEvolution() {
		mainController.StartShowSwitcher ();
		detailsController.StartShow (mountDetail);
		equipmentController.StartShow (mountDetail);
		evolutionController.Hide ();
	}
	public Coroutine StartEvolve() {
		return StartCoroutine (Evolve ());
	}
	/// <summary>
	/// Raises the overlay, sends the evolve request, and plays the evolve animation before waiting
	/// for the result, so the animation always runs to its end even if the reply comes first. On
	/// success it refreshes the main and stats panels, counts the mission, updates cash and pops
	/// the evolution back action; failures map to a purchase prompt or a toast. The overlay is
	/// lowered on both paths.
	/// </summary>
	public IEnumerator Evolve() {
		ScreenOverlayCanvasManager.Instance.SetLayerVisible (true);
		EvolveMountResult result = null;
		mountDetail.Evolve ((EvolveMountResult newResult) => {
			result = newResult;
		});
		yield return mainController.StartEvolve ();
		// The coroutine goes on only after the evolve callback has stored a result.
		yield return new WaitUntil (() => result != null);
		if (result.status == EvolveMountResult.Status.Successful) {
			mainController.mountDetail = mountDetail;
			mainController.StartRefresh ();
			detailsController.statsController.particleBullet.Play ();
			DataManager.Instance.missionData.AddValueToOrderedMission (MissionInfomation.MissionValueType.EvolveQuadevia, 1);
			MainMenuScreenController.instance.UpdateCashValue ();
			detailsController.statsController.mountDetail = mountDetail;
			detailsController.statsController.StartRefresh ();
			OnClickButtonClose();
			#region GOOGLE ANALYTICS
			if (GoogleAnalyticsV4.instance != null) {
				// Logs the mount type as the label and the new evolution level as the event value.
				GoogleAnalyticsV4.instance.LogEvent ("Progression", "MountEvolve", mountDetail.mountType.ToString (), (long)mountDetail.levelEvolution);
			}
			#endregion
		} else {
			switch (result.status) {
			case EvolveMountResult.Status.NotEnoughGold:
			case EvolveMountResult.Status.NotEnoughDiamond:
				ApplicationManager.instance.PromptForBuyGold ();
				break;
			case EvolveMountResult.Status.NotEnoughSoulStone:
				PopupManager.Instance.CreateToast (I2.Loc.LocalizationManager.GetTermTranslation ("MountPetDetail/Not enough soulstones"));
				break;
			default:
				PopupManager.Instance.CreateToast ("Unknow error occured");
				break;
			}
		}
		ScreenOverlayCanvasManager.Instance.SetLayerVisible (false);
	}
	#endregion
	#region Upgrade Active Skill
	public Coroutine StartUpgradeActiveSkill(ActiveSkillDetail skillDetail) {
		return StartCoroutine (UpgradeActiveSkill (skillDetail));
	}

	/// <summary>
	/// Unlike Evolve, the overlay is raised only after the reply arrives. On success it refreshes
	/// all panels, waits for the upgrade effect, then pops the skill panel's back action, which
	/// restores the hidden views; on failure it toasts the status name.
	/// </summary>
	public IEnumerator UpgradeActiveSkill(ActiveSkillDetail skillDetail) {
		UpgradeActiveSkillMountResult result = null;
		mountDetail.UpgradeActiveSkill (skillDetail, (UpgradeActiveSkillMountResult newResult) => {
			result = newResult;
		});
		yield return new WaitUntil (() => result != null);
		ScreenOverlayCanvasManager.Instance.SetLayerVisible (true);
		if (result.status == UpgradeActiveSkillMountResult.Status.Successful) {
			StartRefresh ();
			yield return mainController.StartPlayUpgradeEffect ();
			OnClickButtonClose ();
		} else {
			PopupManager.Instance.CreateToast (result.status.ToString ());
		}
		ScreenOverlayCanvasManager.Instance.SetLayerVisible (false);
	}
	#endregion
	#region Upgrade Passive Skill
	public Coroutine StartUpgradePassiveSkill(PassiveSkillDetail skillDetail) {
		return StartCoroutine (UpgradePassiveSkill (skillDetail));
	}

	/// <summary>
	/// Same flow as the active skill upgrade, using the passive skill result type.
	/// </summary>
	public IEnumerator UpgradePassiveSkill(PassiveSkillDetail skillDetail) {
		UpgradePassiveSkillMountResult result = null;
		mountDetail.UpgradePassiveSkill (skillDetail, (UpgradePassiveSkillMountResult newResult) => {
			result = newResult;
		});
		yield return new WaitUntil (() => result != null);
		ScreenOverlayCanvasManager.Instance.SetLayerVisible (true);
		if (result.status == UpgradePassiveSkillMountResult.Status.Successful) {
			StartRefresh ();
			yield return mainController.StartPlayUpgradeEffect ();
			OnClickButtonClose ();
		} else {
			PopupManager.Instance.CreateToast (result.status.ToString ());
		}
		ScreenOverlayCanvasManager.Instance.SetLayerVisible (false);
	}
	#endregion
	#region Feed
	public Coroutine StartFeed(bool isFakeService = false) {
		return StartCoroutine (Feed (isFakeService));
	}

	/// <summary>
	/// Feeds a quarter of the level's exp limit by integer division and requires the same amount of
	/// gold. Example: expLimit 1000 gives exp 250 and a cost of 250 gold; expLimit 3 gives 0 for
	/// both. Too little gold ends the coroutine before the overlay is raised.
	/// </summary>
	public IEnumerator Feed(bool isFakeService) {
		int exp = mountDetail.expLimit/4;
		int gold = exp;
		FeedMountResult result = null;
		if (DataManager.Instance.playerData.gold < gold) {
			yield break;
		}
		ScreenOverlayCanvasManager.Instance.SetLayerVisible (true);
		// Read before the feed request so the stats panel receives the values from before feeding
		// for its OnFeed update.
		int levelBefore = mountDetail.level;
		int expBefore = mountDetail.exp;
		int expLimitBefore = mountDetail.expLimit;
		mountDetail.Feed (exp,(FeedMountResult newResult)=>{
			result = newResult;
		},isFakeService,OnFeedError);
		yield return new WaitUntil (()=>result!=null);
		// Sound and effects play only on success; the overlay is lowered on every path that raised
		// it.
		if(result.status == FeedMountResult.Status.Successful) {
			AudioManager.PlaySound (DataAudioList.Instance.listAudioInUi.feed.GetRandom (), 1f);
			detailsController.statsController.OnFeed (levelBefore, expBefore, expLimitBefore);
			mainController.StartFeedEffect();
		}
		ScreenOverlayCanvasManager.Instance.SetLayerVisible (false);
	}
	/// <summary>
	/// Passed to mountDetail.Feed as its error handler; it starts a resync of the mount with the
	/// server.
	/// </summary>
	public void OnFeedError() {
		StartUpdateWhenFeedError ();
	}
	public Coroutine StartUpdateWhenFeedError() {
		return StartCoroutine (UpdateWhenFeedError ());
	}
	/// <summary>
	/// Shows the loading canvas, waits on Yielders.Get(2f), then requests fresh mount information.
	/// </summary>
	public IEnumerator UpdateWhenFeedError() {
		LoadingCanvas.Instance.Show ();
		yield return Yielders.Get (2f);
		mountDetail.RefreshInfomation (OnRefreshFeedMountResult);
	}
	/// <summary>
	/// Only a successful reply overwrites exp and level, but the refresh and the loading canvas
	/// hide run either way, so the canvas shown in UpdateWhenFeedError is always closed.
	/// </summary>
	void OnRefreshFeedMountResult(RefreshFeedMountResult result) {
		if (result.status == RefreshFeedMountResult.Status.Successful) {
			mountDetail.exp = result.newExp;
			mountDetail.level = result.newLevel;
		}
		StartRefresh ();
		MainMenuScreenController.instance.UpdateCashValue ();
		LoadingCanvas.Instance.Hide ();
	}
	#endregion
	#region Summon

	public Coroutine StartSummon() {
		return StartCoroutine (Summon ());
	}

	/// <summary>
	/// Checks CanSummon again and, if allowed, raises the overlay and starts the effect, sound and
	/// mission count at once. It then waits 2 seconds and shows the loading canvas until the summon
	/// callback stores a result, after which both are hidden; success refreshes the panels and
	/// cash, and failure shows the status name.
	/// </summary>
	public IEnumerator Summon() {
		if (!mountDetail.CanSummon ()) {
			PopupManager.Instance.CreateToast (I2.Loc.LocalizationManager.GetTermTranslation ("MountPetDetail/Can't summon Quadevia"));
			yield break;
		}
		ScreenOverlayCanvasManager.Instance.SetLayerVisible (true);
		mainController.particleEvolution.Play ();
		AudioManager.PlaySound (DataAudioList.Instance.listAudioInUi.mountEvolution, 1f);
		DataManager.Instance.missionData.AddValueToOrderedMission (MissionInfomation.MissionValueType.SummonQuadevia, 1);
		SummonMountResult result = null;
		mountDetail.Summon ((SummonMountResult _result) => {
			result = _result;
		});
		yield return Yielders.Get (2f);
		LoadingCanvas.Instance.Show ();
		yield return new WaitUntil (() => result != null);
		ScreenOverlayCanvasManager.Instance.SetLayerVisible (false);
		LoadingCanvas.Instance.Hide ();
		if (result != null) {
			if (result.status == SummonMountResult.Status.Successfull) {
				StartRefresh ();
				if (MainMenuScreenController.instance != null) {
					MainMenuScreenController.instance.UpdateCashValue ();
				}
			} else {
				PopupManager.Instance.CreatePopupMessage (Constant.kError, result.status.ToString (), Constant.kOk);
			}
		}
	}
	#endregion
	#endregion
}
