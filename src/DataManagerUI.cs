/*
 * Mirrors the game's saved data into one Inspector-visible component and offers context-menu
 * actions that change that data while testing. Create builds the single instance from a Resources
 * prefab only when GameSetting.gameMode is test, keeps it across scene loads and fills its fields
 * through RefreshData, which reads them from DataManager.Instance. Most actions write through
 * DataManager.Instance rather than through these fields, so RefreshData is what brings the fields
 * back in line after a change. The mount, pet and tutorial actions end with DataManager.Save,
 * while the equipment, egg, level and stamina actions leave saving to other code.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataManagerUI : MonoBehaviour
{
    /// <summary>
    /// Each field RefreshData sets here is read from DataManager.Instance. The fields are a view
    /// for the Inspector, and nothing in this class copies them back into DataManager.
    /// </summary>
    [Header ("Variable")]
    public MountData mountData;
    public PetData petdata;
    public PlayerData playerData;
    public MissionData missionData;
    public InventoryData inventoryData;
    /// <summary>
    /// Taken from inventoryData in RefreshData, together with eggStoreData, rather than straight
    /// from DataManager.Instance.
    /// </summary>
    public List<EquipmentItemData> equipments;
    public EggStoreData eggStoreData;
    public ConsumableItemData consumableItemData;
    public List<ConsumableItemDetail> listConsumableItemDetail;
    /// <summary>
    /// Holds the last non-null current mount that RefreshData saw. If DataManager later has no
    /// current mount, this keeps the older value, and CheatMaxLevelToMount still acts on it.
    /// </summary>
    public MountDetail currentMountDetail;
    public StoryModeData storyModeData;
    /// <summary>
    /// These lists are set together from the current mount's own skill lists, and only when a
    /// current mount exists at refresh time.
    /// </summary>
    [Header ("PassiveSkill vs ActiveSkill Of Mount")]
    public List<PassiveSkillDetail> passiveSkillOfMount;
    public List<int> levelPassiveSkillOfMount;
    public List<ActiveSkillDetail> activeSkillOfMount;
    [Header ("Event In Game Info")]
    public EventInGameData eventInGameData;
    [Header ("List Dungeon Event Data Info")]
    public List<DungeonEventData> listDungeonEventData;
    /// <summary>
    /// Backing field for instance. Awake sets it on every DataManagerUI that wakes, so the last one
    /// to wake wins, and Create assigns it again after instantiating.
    /// </summary>
    private static DataManagerUI _ins;

    /// <summary>
    /// Returns _ins as is. Outside test mode Create never sets it, so it stays null unless some
    /// DataManagerUI has run Awake.
    /// </summary>
    public static DataManagerUI instance
    {
        get
        {
            return _ins;
        }
    }

    /// <summary>
    /// Test-mode-only entry point that makes sure one instance exists and then refreshes it. The
    /// first call loads and instantiates the prefab, and later calls reuse _ins, so repeated calls
    /// only reread data. When the prefab is active, Instantiate runs Awake on the new object, which
    /// already sets _ins, and the assignment then stores that same object.
    /// </summary>
    public static void Create()
    {
        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            if (_ins == null)
            {
                _ins = Instantiate(Resources.Load<DataManagerUI>("Prefabs/DataManagerUI"));
                // Keeps the object when scenes change, so _ins stays non-null and the check above
                // does not load a second copy on a later Create.
                DontDestroyOnLoad(_ins.gameObject);
            }
            // Runs on every Create call, not only the first, so each call rereads
            // DataManager.Instance.
            _ins.RefreshData();
        }
    }

    /// <summary>
    /// Sets the singleton even for instances placed in a scene rather than made by Create. There is
    /// no check against an existing _ins, so a later Awake replaces it.
    /// </summary>
    void Awake()
    {
        _ins = this;
    }

    /// <summary>
    /// Callable from Create or from the component's Inspector context menu. DataManager.Instance
    /// and its inventoryData must be non-null, because their members are read here without checks.
    /// </summary>
    [ContextMenu("Refresh Data")]
    public void RefreshData()
    {
        mountData = DataManager.Instance.mountData;
        petdata = DataManager.Instance.petData;
        playerData = DataManager.Instance.playerData;
        missionData = DataManager.Instance.missionData;
        inventoryData = DataManager.Instance.inventoryData;
        // eggStoreData and equipments come from the inventoryData read on the line above, so all
        // three reflect the same inventory object.
        eggStoreData = inventoryData.eggStoreData;
        equipments = inventoryData.equipments;
        consumableItemData = DataManager.Instance.consumableItemData;
        storyModeData = DataManager.Instance.storyModeData;

        // When no mount is current, currentMountDetail and both skill lists keep their old values
        // instead of being cleared. For example, if mount 00 was shown and DataManager then has no
        // current mount, a second refresh still shows mount 00 and its skills.
        if (DataManager.Instance.mountData.currentMountDetail != null)
        {
            currentMountDetail = DataManager.Instance.mountData.currentMountDetail;
            passiveSkillOfMount = DataManager.Instance.mountData.currentMountDetail.passiveSkills;
            activeSkillOfMount = DataManager.Instance.mountData.currentMountDetail.activeSkills;
        }

        if (DataManager.Instance.eventInGameData != null)
        {
            eventInGameData = DataManager.Instance.eventInGameData;
        }

        // As with eventInGameData, a null list from DataManager leaves the previously shown list
        // in place.
        if (DataManager.Instance.listDungeonEventData != null)
        {
            listDungeonEventData = DataManager.Instance.listDungeonEventData;
        }        
    }

    /// <summary>
    /// Wipes every PlayerPrefs key, not only those DataManager writes, and then rebuilds
    /// DataManager's data from defaults.
    /// </summary>
    [ContextMenu("Clear All SavedData")]
    public void DeleteAllSavedData()
    {
        PlayerPrefs.DeleteAll();
        // Writes the emptied store to disk now rather than when the application quits, so the wipe
        // holds even if the session ends abruptly.
        PlayerPrefs.Save();
        // The fields of this component are not reread here, so the Inspector view shows the old
        // data until RefreshData runs again.
        DataManager.ResetToDefault();
        DataManager.Instance.LoadDefaultFromGameInfomation();
    }
    #region Mount summon
    /// <summary>
    /// Selects Quadevia_00 only if GetMountDetail returns it. When it returns null, nothing changes
    /// except that DataManager.Save still runs.
    /// </summary>
    [ContextMenu("Choose Mount 00")]
    public void TestChooseMount00()
    {
        MountDetail mount = DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_00);
        if (mount != null)
        {
            // ForcedSummon runs before the mount is made current, so the detail assigned below has
            // already been summoned.
            mount.ForcedSummon();
            DataManager.Instance.mountData.currentMountDetail = mount;
        }
        // Runs whether or not a mount was found, the same as in every mount action.
        DataManager.Save();
    }

    /// <summary>
    /// Same flow as TestChooseMount00, for Quadevia_01. A mount that is not found is skipped, not
    /// created.
    /// </summary>
    [ContextMenu("Choose Mount 01")]
    public void TestChooseMount01()
    {
        MountDetail mount = DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_01);
        if (mount != null)
        {
            mount.ForcedSummon();
            DataManager.Instance.mountData.currentMountDetail = mount;
        }
        DataManager.Save();
    }

    [ContextMenu("Choose Mount 02")]
    public void TestChooseMount02()
    {
        MountDetail mount = DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_02);
        if (mount != null)
        {
            mount.ForcedSummon();
            DataManager.Instance.mountData.currentMountDetail = mount;
        }
        DataManager.Save();
    }

    /// <summary>
    /// Same flow as TestChooseMount00, for Quadevia_03.
    /// </summary>
    [ContextMenu("Choose Mount 03")]
    public void TestChooseMount03()
    {
        MountDetail mount = DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_03);
        if (mount != null)
        {
            mount.ForcedSummon();
            DataManager.Instance.mountData.currentMountDetail = mount;
        }
        DataManager.Save();
    }

    /// <summary>
    /// Unlike mounts 00 to 03, 06, 08 and 09, a missing Quadevia_04 is created with AddNewMount and
    /// then summoned. This choice therefore ends with Quadevia_04 current, provided AddNewMount
    /// returns a detail.
    /// </summary>
    [ContextMenu("Choose Mount 04")]
    public void TestChooseMount04()
    {
        MountDetail mount = DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_04);
        if (mount != null)
        {
            mount.ForcedSummon();
            DataManager.Instance.mountData.currentMountDetail = mount;
        }
        else
        {
            // AddNewMount must return a non-null detail here, because ForcedSummon is called on it
            // directly.
            mount = DataManager.Instance.mountData.AddNewMount(IMountInfo.MountType.Quadevia_04);
            mount.ForcedSummon();
            DataManager.Instance.mountData.currentMountDetail = mount;
        }
        DataManager.Save();
    }

    /// <summary>
    /// Uses the same create-if-missing fallback as TestChooseMount04, for Quadevia_05.
    /// </summary>
    [ContextMenu("Choose Mount 05")]
    public void TestChooseMount05()
    {
        MountDetail mount = DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_05);
        if (mount != null)
        {
            mount.ForcedSummon();
            DataManager.Instance.mountData.currentMountDetail = mount;
        }
        else
        {
            mount = DataManager.Instance.mountData.AddNewMount(IMountInfo.MountType.Quadevia_05);
            mount.ForcedSummon();
            DataManager.Instance.mountData.currentMountDetail = mount;
        }
        DataManager.Save();
    }

    /// <summary>
    /// Plain flow with no fallback: if Quadevia_06 is not found, the current mount is left
    /// unchanged.
    /// </summary>
    [ContextMenu("Choose Mount 06")]
    public void TestChooseMount06()
    {
        MountDetail mount = DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_06);
        if (mount != null)
        {
            mount.ForcedSummon();
            DataManager.Instance.mountData.currentMountDetail = mount;
        }
        DataManager.Save();
    }

    /// <summary>
    /// Uses the same create-if-missing fallback as TestChooseMount04, for Quadevia_07.
    /// </summary>
    [ContextMenu("Choose Mount 07")]
    public void TestChooseMount07()
    {
        MountDetail mount = DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_07);
        if (mount != null)
        {
            mount.ForcedSummon();
            DataManager.Instance.mountData.currentMountDetail = mount;
        }
        else
        {
            mount = DataManager.Instance.mountData.AddNewMount(IMountInfo.MountType.Quadevia_07);
            mount.ForcedSummon();
            DataManager.Instance.mountData.currentMountDetail = mount;
        }
        DataManager.Save();
    }

    /// <summary>
    /// Plain flow with no fallback, as for mounts 00 to 03.
    /// </summary>
    [ContextMenu("Choose Mount 08")]
    public void TestChooseMount08()
    {
        MountDetail mount = DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_08);
        if (mount != null)
        {
            mount.ForcedSummon();
            DataManager.Instance.mountData.currentMountDetail = mount;
        }
        DataManager.Save();
    }
    /// <summary>
    /// Plain flow with no fallback. This is the last of the mount actions.
    /// </summary>
    [ContextMenu("Choose Mount 09")]
    public void TestChooseMount09()
    {
        MountDetail mount = DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_09);
        if (mount != null)
        {
            mount.ForcedSummon();
            DataManager.Instance.mountData.currentMountDetail = mount;
        }
        DataManager.Save();
    }
    #endregion

    #region Pet 
    /// <summary>
    /// Each pet action adds one pet with AddNewPet, puts the returned detail into a fixed slot
    /// chosen by the method, either left or right, and saves. The pet type does not decide the
    /// slot.
    /// </summary>
    [ContextMenu("Add Pet00: Sâu bắn thường")]
    public void TestAddPet00()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_00);
        // Whatever AddNewPet returns goes into the left slot as is. The right slot keeps its pet.
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet01: Con Voi bắn băng")]
    public void TestAddPet01()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_01);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet02: Thu mo vit")]
    public void TestAddPet02()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_02);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    /// <summary>
    /// Fills the right slot, so adding this pet replaces only the right-hand current pet and leaves
    /// the left one.
    /// </summary>
    [ContextMenu("Add Pet03: Cá đuối điện bay")]
    public void TestAddPet03()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_03);
        DataManager.Instance.petData.currentPetOnRightDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet04: Bướm Carot")]
    public void TestAddPet04()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_04);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    /// <summary>
    /// Right slot, like Pet03, Pet07 and Pet09.
    /// </summary>
    [ContextMenu("Add Pet05: Chuột túi Quokka hệ Fire, bắn boomerang")]
    public void TestAddPet05()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_05);
        DataManager.Instance.petData.currentPetOnRightDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet06: Con chim thủy tinh")]
    public void TestAddPet06()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_06);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet07: Mèo Sét, bắn chain lightning")]
    public void TestAddPet07()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_07);
        DataManager.Instance.petData.currentPetOnRightDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet08: Hà mã đầu Tê giác")]
    public void TestAddPet08()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_08);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet09: Golem quăng đá")]
    public void TestAddPet09()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_09);
        DataManager.Instance.petData.currentPetOnRightDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet10: Gấu bắc cực, bắn nova")]
    public void TestAddPet10()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_10);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    /// <summary>
    /// Pet11 and Pet12 both fill the right slot, so running both in turn leaves Pet12 there.
    /// </summary>
    [ContextMenu("Add Pet11: doi 3 tia")]
    public void TestAddPet11()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_11);
        DataManager.Instance.petData.currentPetOnRightDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet12: Cua 2 càng là 2 nòng súng xanh đỏ")]
    public void TestAddPet12()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_12);
        DataManager.Instance.petData.currentPetOnRightDetail = petDetail;
        DataManager.Save();
    }

    /// <summary>
    /// Back to the left slot.
    /// </summary>
    [ContextMenu("Add Pet13: Con chó lửa bắn đạn nổ")]
    public void TestAddPet13()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_13);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet14: Tôm hùm mình đỏ")]
    public void TestAddPet14()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_14);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet15: Thỏ bông lông xù tròn trĩnh")]
    public void TestAddPet15()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_15);
        DataManager.Instance.petData.currentPetOnRightDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet16: Con Ninja bắn dí")]
    public void TestAddPet16()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_16);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet17: Cây phun đậu (giống PvZ)")]
    public void TestAddPet17()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_17);
        DataManager.Instance.petData.currentPetOnRightDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet18: Gà cây, bắn lông!")]
    public void TestAddPet18()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_18);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet19: Khỉ con, Ném tuyết!")]
    public void TestAddPet19()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_19);
        DataManager.Instance.petData.currentPetOnRightDetail = petDetail;
        DataManager.Save();
    }

    /// <summary>
    /// Left slot. Pet20 and Pet21 alternate sides like most of the pets before them.
    /// </summary>
    [ContextMenu("Add Pet20: Quả trứng màu trắng có cánh, có 2 mắt, lụm power up!")]
    public void TestAddPet20()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_20);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet21: Trái tim quỷ, lụm power up!")]
    public void TestAddPet21()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_21);
        DataManager.Instance.petData.currentPetOnRightDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet22: Rồng bóng tối, bắn dark hole!")]
    public void TestAddPet22()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_22);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet23: Người tuyết Yeti, bắn đạn nổ băng phạm vi!")]
    public void TestAddPet23()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_23);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet24: Hổ trắng 2 đuôi, Đạn 2 viên xoáy đóng băng!")]
    public void TestAddPet24()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_24);
        DataManager.Instance.petData.currentPetOnRightDetail = petDetail;
        DataManager.Save();
    }
    /// <summary>
    /// Right slot, the same as Pet24 just above it.
    /// </summary>
    [ContextMenu("Add Pet25: Ốc sên, Bắn độc nổ lan!")]
    public void TestAddPet25()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_25);
        DataManager.Instance.petData.currentPetOnRightDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet26: Hoa trinh nữ, gồng năng lượtng - bắn rẽ quạt!")]
    public void TestAddPet26()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_26);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet27: Trái bắp, gồng năng lượtng - bắn thẳng!")]
    public void TestAddPet27()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_27);
        DataManager.Instance.petData.currentPetOnRightDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet28: Con cá mủi neo, Bắn xuyên, lôi quái theo đạn có tỉ lệ thành công, Bay đến khi chạm mép màn hình thì ngung!")]
    public void TestAddPet28()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_28);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet29: Bo hung quang cuc shit")]
    public void TestAddPet29()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_29);
        DataManager.Instance.petData.currentPetOnRightDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet30: Ảo thuật gia thỏ trắng, ném item!")]
    public void TestAddPet30()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_30);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    /// <summary>
    /// From here to Pet55, every pet fills the left slot except Pet39.
    /// </summary>
    [ContextMenu("Add Pet31: Ngôi sao vàng, có hai cánh, bắn ngôi sao vàng.")]
    public void TestAddPet31()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_31);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet32: Mèo tài lộc ném vàng, có tỷ lệ ném vàng.")]
    public void TestAddPet32()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_32);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet33: Con chất lỏng slime, bắn đạn pingpong.")]
    public void TestAddPet33()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_33);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet34: Chim cánh cụt ném tuyết, bắn đạn pingpong có tỷ lệ đóng băng.")]
    public void TestAddPet34()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_34);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet35: Con nhím, bắn đạn xoắn ốc counter")]
    public void TestAddPet35()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_35);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet36: Chó tuyết Husky, bảo vệ chủ!")]
    public void TestAddPet36()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_36);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet37: Con nợn lòi, bảo vệ chủ!")]
    public void TestAddPet37()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_37);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet38: Rông lửa, phun lửa!")]
    public void TestAddPet38()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_38);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    /// <summary>
    /// The only pet from Pet31 onward that fills the right slot.
    /// </summary>
    [ContextMenu("Add Pet39: Rồng băng, phun băng!")]
    public void TestAddPet39()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_39);
        DataManager.Instance.petData.currentPetOnRightDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet40: Cây xương rồng, Bắn đạn nổ ra bẫy!")]
    public void TestAddPet40()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_40);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet41: Bạch tuộc nấm, Bắn nấm độc!")]
    public void TestAddPet41()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_41);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet42: Con Sò, bắn tỏa!")]
    public void TestAddPet42()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_42);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet43: Con Ma Lửa, bắn ma dí!")]
    public void TestAddPet43()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_43);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet44: Con Ma băng, bắn ma dí!")]
    public void TestAddPet44()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_44);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet45: Con Ma cây, bắn ma dí!")]
    public void TestAddPet45()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_45);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet46: Rồng ánh sáng, bắn viên đạn ánh sáng!")]
    public void TestAddPet46()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_46);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet47: Ninja gấu trúc, tạo phân thân!")]
    public void TestAddPet47()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_47);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet48: Ninja Mèo Đen, phóng phi tiêu + tạo phân thân!")]
    public void TestAddPet48()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_48);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet49: Con Lười, bắn lửa điện!")]
    public void TestAddPet49()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_49);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet50: Con tôm tạo shield")]
    public void TestAddPet50()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_50);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet51: Hoa bắn đạn tách đôi!")]
    public void TestAddPet51()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_51);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet52: Lươn Điện!")]
    public void TestAddPet52()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_52);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet53: Pet quăng chuối!")]
    public void TestAddPet53()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_53);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    [ContextMenu("Add Pet54: Pet Chuột chũi băng!")]
    public void TestAddPet54()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_54);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }

    /// <summary>
    /// Last pet action. Like the others, it saves right after replacing the slot.
    /// </summary>
    [ContextMenu("Add Pet55: Bọ ngựa chém chém samurai!")]
    public void TestAddPet55()
    {
        PetDetail petDetail = DataManager.Instance.petData.AddNewPet(IPetInfo.PetType.Pet_55);
        DataManager.Instance.petData.currentPetOnLeftDetail = petDetail;
        DataManager.Save();
    }
    #endregion
    #region just for testing some feature

    /// <summary>
    /// Works on this component's cached currentMountDetail field, not on DataManager's current
    /// mount. It therefore needs an earlier RefreshData that found a current mount, and it does not
    /// call DataManager.Save.
    /// </summary>
    [ContextMenu("Cheat Max Level To Mount")]
    public void CheatMaxLevelToMount()
    {
        // Sets evolution before level, each to its own maximum. For example, with
        // levelEvolutionMax 5 and levelMax 60, the mount ends at evolution 5 and level 60 whatever
        // its earlier values were.
        currentMountDetail.levelEvolution = currentMountDetail.levelEvolutionMax;
        currentMountDetail.level = currentMountDetail.levelMax;
    }
    #region equipment test
    /// <summary>
    /// Builds one equipment item in code, adds it to DataManager's inventory and equips it on the
    /// current mount by storing its id as weaponId. The primary stat raises mount attack by 9, and
    /// only the id of the single substat is set. Nothing here saves.
    /// </summary>
    [ContextMenu("Add Weapon With Fireball")]
    public void AddWeaponFireBall()
    {
        var equip = new EquipmentItemData();
        // A fixed id string, so running this twice passes two items with id 10000 to AddEquipment.
        // How a repeated id is treated is decided there, not here.
        equip.id = "10000";
        equip.infoId = ItemInfo.ItemID.Equipment_Weapon_00;
        equip.primaryStat = new EquipmentItemStatData();
        equip.primaryStat.id = EquipmentItemStatId.IncreaseMountAttack;
        equip.primaryStat.value = 9f;
        equip.substats = new List<EquipmentItemStatData>();
        var substat = new EquipmentItemStatData();
        substat.id = EquipmentItemStatId.ShootDancingSabre;

        equip.substats.Add(substat);

        DataManager.Instance.inventoryData.AddEquipment(equip);
        // weaponId refers to the item through the same string set on equip.id, so the two must
        // match; here both are 10000. DataManager's current mount must be non-null at this point.
        DataManager.Instance.mountData.currentMountDetail.weaponId = equip.id;

    }
    /// <summary>
    /// Same build as AddWeaponFireBall, with id 10001 and the ShootMagicalBolts substat.
    /// </summary>
    [ContextMenu("Add Weapon With Frost ball")]
    public void AddWeaponFrostBall()
    {
        var equip = new EquipmentItemData();
        equip.id = "10001";
        equip.infoId = ItemInfo.ItemID.Equipment_Weapon_00;
        equip.primaryStat = new EquipmentItemStatData();
        equip.primaryStat.id = EquipmentItemStatId.IncreaseMountAttack;
        equip.primaryStat.value = 9f;
        equip.substats = new List<EquipmentItemStatData>();
        var substat = new EquipmentItemStatData();
        substat.id = EquipmentItemStatId.ShootMagicalBolts;

        equip.substats.Add(substat);

        DataManager.Instance.inventoryData.AddEquipment(equip);
        DataManager.Instance.mountData.currentMountDetail.weaponId = equip.id;


    }
    /// <summary>
    /// Same build as AddWeaponFireBall, with id 10002 and the ShootPiercingSword substat.
    /// </summary>
    [ContextMenu("Add Weapon With Leaf")]
    public void AddWeaponLeaf()
    {
        var equip = new EquipmentItemData();
        equip.id = "10002";
        equip.infoId = ItemInfo.ItemID.Equipment_Weapon_00;
        equip.primaryStat = new EquipmentItemStatData();
        equip.primaryStat.id = EquipmentItemStatId.IncreaseMountAttack;
        equip.primaryStat.value = 9f;
        equip.substats = new List<EquipmentItemStatData>();
        var substat = new EquipmentItemStatData();
        substat.id = EquipmentItemStatId.ShootPiercingSword;

        equip.substats.Add(substat);

        DataManager.Instance.inventoryData.AddEquipment(equip);
        DataManager.Instance.mountData.currentMountDetail.weaponId = equip.id;
    }
    /// <summary>
    /// Built like the weapon helpers, but the primary stat is IncreaseGold with value 5 instead of
    /// mount attack. The item is still stored as the current mount's weaponId.
    /// </summary>
    [ContextMenu("Add amulet + gold")]
    public void AddAmuletIncreaseGold()
    {
        var equip = new EquipmentItemData();
        equip.id = "10001";
        equip.infoId = ItemInfo.ItemID.Equipment_Weapon_00;
        equip.primaryStat = new EquipmentItemStatData();
        equip.primaryStat.id = EquipmentItemStatId.IncreaseGold;
        equip.primaryStat.value = 5f;
        equip.substats = new List<EquipmentItemStatData>();
        var substat = new EquipmentItemStatData();
        substat.id = EquipmentItemStatId.ShootMagicalBolts;

        equip.substats.Add(substat);

        DataManager.Instance.inventoryData.AddEquipment(equip);
        DataManager.Instance.mountData.currentMountDetail.weaponId = equip.id;
    }
    #endregion

    #region Egg
    /// <summary>
    /// Each egg action passes one item id to eggStoreData.AddEgg on DataManager's inventory. The
    /// egg actions do not save or refresh this component's fields.
    /// </summary>
    [ContextMenu("Add Silver Egg")]
    public void TestAddSilverEgg()
    {
        DataManager.Instance.inventoryData.eggStoreData.AddEgg(ItemInfo.ItemID.silverEgg);
    }

    [ContextMenu("Add Gold Egg")]
    public void TestAddGoldEgg()
    {
        DataManager.Instance.inventoryData.eggStoreData.AddEgg(ItemInfo.ItemID.gold);
    }

    [ContextMenu("Add Magical Egg")]
    public void TestAddMagicalEgg()
    {
        DataManager.Instance.inventoryData.eggStoreData.AddEgg(ItemInfo.ItemID.MagicalEgg);
    }

    [ContextMenu("Add Super Magical Egg")]
    public void TestAddSuperMagicalEgg()
    {
        DataManager.Instance.inventoryData.eggStoreData.AddEgg(ItemInfo.ItemID.SuperMagicalEgg);
    }

    #endregion

    /// <summary>
    /// Ends the step-by-step tutorial by setting its stage to None and sets up the first mission.
    /// InitFirstMission runs before CheckAndShow, so the progress check sees the mission just
    /// created. Save comes last, after both changes.
    /// </summary>
    [ContextMenu("Skip Step By Step Tutorial")]
    public void SkipSBSTut()
    {
        DataManager.Instance.stepByStepTutorialStage = StepByStepTutorialStage.None;
        DataManager.Instance.missionData.InitFirstMission();

        // OrderedMissionProgressManager.Instance is used without a check, so this action needs
        // that manager to exist when it runs.
        OrderedMissionProgressManager.Instance.CheckAndShow();
        DataManager.Save();

    }

    /// <summary>
    /// Adds 1000 to the current stamina with no cap applied here. For example, 20 stamina becomes
    /// 1020. The change stays in memory until other code calls DataManager.Save.
    /// </summary>
    [ContextMenu("1000 Stamina")]
    public void Get1000Stamina()
    {
        DataManager.Instance.playerData.staminaInfo.stamina += 1000;
    }
    #endregion
}
