/*
 * Detail popup for one treasure land, where the player picks an idle mount and starts a hunt. Show
 * stores the land data, resets the selection, builds the reward cells and fills the mount picker.
 * Clicking an idle mount cell sets selectedMount, and RefreshSelectedQuadevia recomputes
 * miningPower and timeMining for that mount. OnStartClicked sends the selection to the server and,
 * on success, writes those values into the land data before firing onStart and closing. Show must
 * run before any refresh because every refresh reads the stored land data, and each Show registers
 * a back-key callback that OnCloseClicked later removes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using MonsterTrainer;
using UnityEngine;
using UnityEngine.UI;

public class TreasureHuntDetailController : MonoBehaviour {
    /// <summary>
    /// Raised after the hide tween ends; onStart is raised only after the server accepts a hunt,
    /// just before the popup closes.
    /// </summary>
    public Action<TreasureHuntDetailController> onClose;
    public Action<TreasureHuntDetailController> onStart;
    public DataDialogueList treasureHuntTut;

    public Text txtName;

    public RewardCellController posibleRewardCellPrefab;
    public Transform posibleRewardContainer;
    /// <summary>
    /// Destroyed and rebuilt on every Show, so the cells only ever hold the current land's rewards.
    /// </summary>
    public List<RewardCellController> posibleRewardCells;

    [Space(10)]
    public IMountInfo.MountType selectedMount;
    public Image imgSelectedQuadevia;
    public Image imgSelectedQuadeviaBorder;
    public Sprite sprNormalBorder;
    public Sprite sprWoodBorder;
    public Sprite sprFireBorder;
    public Sprite sprWaterBorder;
    public Text txtMiningPower;
    public Text txtTimeMining;
    public GameObject miningPowerPanel;
    public GameObject timeMiningPanel;

    public IdleQuadeviaCell idleQuadeviaCellPrefab;
    public Transform idleQuadeviaCellContainer;
    /// <summary>
    /// A reused pool that RefreshSelectedQuadevia grows or trims to the slot count, unlike the
    /// reward cells.
    /// </summary>
    public List<IdleQuadeviaCell> idleQuadeviaCells = new List<IdleQuadeviaCell>();

    [Space(10)]
    public int miningPower;
    public int timeMining;

    [Header("Show/Hide Anim")]
    public RectTransform panelContents;
    public Image imageBackground;
    public Button buttonBack;

    /// <summary>
    /// Set by Show and read by both refreshes and by the start request.
    /// </summary>
    TreasureLandData data;

    public void Show(TreasureLandData data) {
        // Pairs with RemoveCurrentCallback in OnCloseClicked, so each Show must end in exactly one
        // close.
        PressBackKeyController.instance.RegisterNewCallback(OnCloseClicked);
        // Clears the previous land's selection before the refresh reads it.
        selectedMount = IMountInfo.MountType.None;
        miningPower = 0;
        timeMining = 0;
        this.data = data;
        gameObject.SetActive(true);
        txtName.text = data.myInfo.nameOfLand;
        RefreshPosibleReward();
        RefreshSelectedQuadevia();
        StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack, null));

        if (!DataManager.Instance.didShowTreasureHuntTutorial) {
            StartCoroutine(ShowTutorial());
        }

        if (GoogleAnalyticsV4.instance != null) {
            GoogleAnalyticsV4.instance.LogScreen("TreasureHuntDetail");
        }
    }

    IEnumerator ShowTutorial() {
        yield return DialogueManager.ShowDialogueList(treasureHuntTut);
        // The flag is set only after the whole dialogue list has finished. The panel's red-notice
        // count reads this flag, so the badges are recalculated afterwards.
        DataManager.Instance.didShowTreasureHuntTutorial = true;
        MainMenuScreenController.instance.CalculateNotificationBadge();
    }

    private void RefreshPosibleReward() {
        // Null only before first use; after that the old cells are destroyed and the list is
        // replaced.
        if (posibleRewardCells != null) {
            for (int i = 0; i < posibleRewardCells.Count; i++) {
                Destroy(posibleRewardCells[i].gameObject);
            }
        }
        posibleRewardCells = new List<RewardCellController>();
        for (int i = 0; i < data.rewards.Count; i++) {            
            RewardCellController c = Instantiate(posibleRewardCellPrefab);
            c.transform.SetParent(posibleRewardContainer);
            c.transform.localScale = Vector3.one;
            ItemInfo itemInfo = GameInformation.instance.GetItemInfo(data.rewards[i]);
            RewardCellController.Type type = RewardCellController.Type.iconNormal;
            // Weapons, clothes and jewelry use the full-icon cell layout; every other item type
            // uses the normal layout.
            if (itemInfo.ItemType == ItemType.Weapon || itemInfo.ItemType == ItemType.Clothes || itemInfo.ItemType == ItemType.Jewelry) {
                type = RewardCellController.Type.iconFull;
            }
            c.SetData(itemInfo.icon, itemInfo.myName, itemInfo.description, 0, type);
            posibleRewardCells.Add(c);
        }
    }

    private void RefreshSelectedQuadevia() {
        if (selectedMount == IMountInfo.MountType.None) {
            imgSelectedQuadevia.gameObject.SetActive(false);
            imgSelectedQuadeviaBorder.sprite = sprNormalBorder;
            txtMiningPower.text = "0";
            txtTimeMining.text = "00:00:00";
        }
        else {
            MountDetail md = DataManager.Instance.mountData.GetMountDetail(selectedMount);
            imgSelectedQuadevia.gameObject.SetActive(true);
            imgSelectedQuadevia.sprite = md.GetCurrentModelInfo().icon;
            // The border follows the mount element: wood and fire have their own sprites, and any
            // other element gets the water border.
            imgSelectedQuadeviaBorder.sprite = (md.element == ICharacterController.Element.wood ? sprWoodBorder : (
                                             md.element == ICharacterController.Element.fire ? sprFireBorder : sprWaterBorder));

            // +0.3, -0.3 or 0, depending on the mount's element against the land's element.
            float elemBonus = ElementBonus(md.element, data.element);
            // This mount type always gets the +0.3 bonus, whatever the land element.
            if (md.mountType == IMountInfo.MountType.Quadevia_09) {
                elemBonus = 0.3f;
            }
            float bonusFromItem = 0;
            float bonusTimeFromItem = 0f;
            // Power bonuses add up percentage points: the every-land stat always counts, and each
            // element stat counts only on a land of that element. Time stats add up a reduction in
            // seconds.
            List<EquipmentItemStatData> stats = md.GetListStatFromEquipment ();
            for (int i = 0; i < stats.Count; i++) {
                if (stats[i].id == EquipmentItemStatId.IncreaseMiningPowerOnEveryLand) {
                    bonusFromItem += stats[i].value;
                }
                else if (stats[i].id == EquipmentItemStatId.IncreaseMiningPowerOnFireLand && data.element == ICharacterController.Element.fire) {
                    bonusFromItem += stats[i].value;
                }
                else if (stats[i].id == EquipmentItemStatId.IncreaseMiningPowerOnWaterLand && data.element == ICharacterController.Element.water) {
                    bonusFromItem += stats[i].value;
                }
                else if (stats[i].id == EquipmentItemStatId.IncreaseMiningPowerOnWoodLand && data.element == ICharacterController.Element.wood) {
                    bonusFromItem += stats[i].value;
                }
                else if (stats[i].id == EquipmentItemStatId.DecreaseMiningTimeByMinune) {
                    // The stat is in minutes, so it is converted to seconds.
                    bonusTimeFromItem += stats[i].value * 60;
                }
                else if (stats[i].id == EquipmentItemStatId.DecreaseMiningTimeByPercent) {
                    // A percentage of the land's base hunting time.
                    bonusTimeFromItem += stats[i].value / 100 * data.myInfo.time;
                }
            }

            // Example: level 10 and growth 2.5 give a base of 125. A wood mount on a water land
            // (+0.3) with a 20-point item bonus gives ceil(125 × 1.5) = 188.
            int basePower = 100 + Mathf.CeilToInt (md.level * md.growthValue);
            miningPower = Mathf.CeilToInt(basePower * (1 + elemBonus + bonusFromItem / 100f));
            // The reduction is truncated to whole seconds and then subtracted from the land's base
            // time.
            timeMining = data.myInfo.time - (int)bonusTimeFromItem;
            txtMiningPower.text = miningPower.ToString();
            // Hours:minutes:seconds, for example 5400 gives 01:30:00.
            txtTimeMining.text = string.Format("{0:00}:{1:00}:{2:00}", timeMining / 60 / 60, (timeMining / 60) % 60, timeMining % 60);
        }

        // refresh idle quadevia cell
        List<MountDetail> availableMounts = new List<MountDetail>(DataManager.Instance.mountData.listMountDetail);
        // The picker lists summoned mounts, excluding the one already selected and any mount
        // already on a hunt.
        availableMounts.RemoveAll(x => x.mountType == selectedMount || !x.hasSummoned);
        availableMounts.RemoveAll(x => DataManager.Instance.treasureHuntData.isQuadeviaHunting(x.mountType));
        // Slots come in rows of five, with at least two rows and always room beyond a full row: 3
        // mounts give 10 slots, 10 mounts give 15, and 12 mounts give 15.
        int numberOfSlotAvailable = Mathf.Max((availableMounts.Count / 5 + 1), 2) * 5;
        if (idleQuadeviaCells == null) {
            idleQuadeviaCells = new List<IdleQuadeviaCell>();
        }
        // Surplus cells are destroyed first and then removed from the list, so the pool matches
        // the slot count exactly.
        for (int i = numberOfSlotAvailable; i < idleQuadeviaCells.Count; i++) {
            Destroy(idleQuadeviaCells[i].gameObject);
        }
        if (idleQuadeviaCells.Count > numberOfSlotAvailable) idleQuadeviaCells.RemoveRange(numberOfSlotAvailable, idleQuadeviaCells.Count - numberOfSlotAvailable);
        for (int i = idleQuadeviaCells.Count; i < numberOfSlotAvailable; i++) {
            IdleQuadeviaCell cell = Instantiate(idleQuadeviaCellPrefab);
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position.
            cell.transform.SetParent(idleQuadeviaCellContainer, false);
            cell.transform.localScale = Vector3.one;
            cell.onClick = OnIdleQuadeviaClicked;
            idleQuadeviaCells.Add(cell);
        }
        // The first cells get mounts and the rest are set to null, which shows them as empty
        // slots.
        for (int i = 0; i < numberOfSlotAvailable; i++) {
            if (i < availableMounts.Count) {
                idleQuadeviaCells[i].SetData(availableMounts[i]);
            }
            else {
                idleQuadeviaCells[i].SetData(null);
            }
        }
    }

    /// <summary>
    /// The element triangle: fire beats wood, water beats fire and wood beats water for +0.3. The
    /// reverse pairs give -0.3, and any other pair gives 0.
    /// </summary>
    float ElementBonus(ICharacterController.Element fromE, ICharacterController.Element toE) {
        if ((fromE == ICharacterController.Element.fire && toE == ICharacterController.Element.wood) ||
            (fromE == ICharacterController.Element.water && toE == ICharacterController.Element.fire) ||
            (fromE == ICharacterController.Element.wood && toE == ICharacterController.Element.water)) {
            return 0.3f;
        }
        if ((fromE == ICharacterController.Element.wood && toE == ICharacterController.Element.fire) ||
            (fromE == ICharacterController.Element.fire && toE == ICharacterController.Element.water) ||
            (fromE == ICharacterController.Element.water && toE == ICharacterController.Element.wood)) {
            return -0.3f;
        }
        return 0;
    }

    void OnIdleQuadeviaClicked(IdleQuadeviaCell cell) {
        // Changing the selection and refreshing puts the previously chosen mount back into the
        // picker, because the filter excludes only the current selection.
        selectedMount = cell.data.mountType;
        RefreshSelectedQuadevia();
    }

    public void OnStartClicked() {
        if (selectedMount == IMountInfo.MountType.None) {
            // Without a mount, only a warning is shown and no request is sent.
            PopupManager.Instance.CreatePopupMessage(Constant.kWarning, LocalizationManager.GetTermTranslation("Error/PleaseSelectQuadevia"), Constant.kOk);
            return;
        }
        LoadingCanvas.Instance.Show();
        WebserviceHelper.Instance.StartHunting(data.id, selectedMount, (success, error, response) => {
            LoadingCanvas.Instance.Hide();
            if (success) {
                DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.StartTreasureHunt, 1);
                // The locally computed power and time are stored first; the server's timeLeft then
                // overrides the remaining time.
                data.StartHunting(selectedMount, miningPower, timeMining);
                data.timeLeft = response.timeLeft;
                // The owner is told before the close, so its row is updated before onClose fires.
                if (onStart != null) {
                    onStart(this);
                }
                OnCloseClicked();
            }
            else if (error != null) {
                PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk);
            }
        });
    }

    public void OnCloseClicked() {
        // Pops the back-key callback pushed in Show.
        PressBackKeyController.instance.RemoveCurrentCallback();
        // The object is deactivated only after the hide tween completes, and onClose follows it.
        StartCoroutine(CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack, () => {
            gameObject.SetActive(false);
            if (onClose != null) {
                onClose(this);
            }
        }));
    }
}
