/*
 * Describes one kind of item: its id, icon path and localization terms. Its properties load the
 * icon from Resources and translate the name and description through I2 Localization on every
 * read. The numeric id alone decides the category returned by ItemType. Static helpers convert
 * between Quadevia mount types and their soul stone ids in both directions. An Inspector
 * context-menu command fills the path and terms from the id's enum name.
 */
using System;
using UnityEngine;
using I2.Loc;

public class ItemInfo : DataObject<ItemInfo>
{
    /// <summary>
    /// Members without explicit numbers follow the previous value, so each group fills its own
    /// band: SoulStone_Quadevia_09 = 19, Equipment_Weapon_18 = 118, Equipment_Clothes_14 = 214,
    /// Equipment_Jewelry_20 = 320 and EventItemZ = 525. ItemType depends on these bands, so a new
    /// member must stay inside its group's hundred.
    /// </summary>
    public enum ItemID
    {
        none = -1,
        gold = 0,
        diamond = 1,
        bronzeKey = 2,
        exp = 3,
        socialPoint = 4,

        stamina = 5,
        vipPoint = 6,

        //cốt lõi quadevia > 10 -100
        SoulStone_Quadevia_00 = 10,
        SoulStone_Quadevia_01,
        SoulStone_Quadevia_02,
        SoulStone_Quadevia_03,
        SoulStone_Quadevia_04,
        SoulStone_Quadevia_05,
        SoulStone_Quadevia_06,
        SoulStone_Quadevia_07,
        SoulStone_Quadevia_08,
        SoulStone_Quadevia_09,

        mountLegendary00SoulStone = 98,
        originalMountSoulStone = 99,
        //Weapon
        Equipment_Weapon_00 = 100,
        Equipment_Weapon_01,
        Equipment_Weapon_02,
        Equipment_Weapon_03,
        Equipment_Weapon_04,
        Equipment_Weapon_05,
        Equipment_Weapon_06,
        Equipment_Weapon_07,
        Equipment_Weapon_08,
        Equipment_Weapon_09,
        Equipment_Weapon_10,
        Equipment_Weapon_11,
        Equipment_Weapon_12,
        Equipment_Weapon_13,
        Equipment_Weapon_14,
        Equipment_Weapon_15,
        Equipment_Weapon_16,
        Equipment_Weapon_17,
        Equipment_Weapon_18,


        //Cloth
        Equipment_Clothes_00 = 200,
        Equipment_Clothes_01,
        Equipment_Clothes_02,
        Equipment_Clothes_03,
        Equipment_Clothes_04,
        Equipment_Clothes_05,
        Equipment_Clothes_06,
        Equipment_Clothes_07,
        Equipment_Clothes_08,
        Equipment_Clothes_09,
        Equipment_Clothes_10,
        Equipment_Clothes_11,
        Equipment_Clothes_12,
        Equipment_Clothes_13,
        Equipment_Clothes_14,

        //Jewelry
        Equipment_Jewelry_00 = 300,
        Equipment_Jewelry_01,
        Equipment_Jewelry_02,
        Equipment_Jewelry_03,
        Equipment_Jewelry_04,
        Equipment_Jewelry_05,
        Equipment_Jewelry_06,
        Equipment_Jewelry_07,
        Equipment_Jewelry_08,
        Equipment_Jewelry_09,
        Equipment_Jewelry_10,
        Equipment_Jewelry_11,
        Equipment_Jewelry_12,
        Equipment_Jewelry_13,
        Equipment_Jewelry_14,
        Equipment_Jewelry_15,
        Equipment_Jewelry_16,
        Equipment_Jewelry_17,
        Equipment_Jewelry_18,
        Equipment_Jewelry_19,
        Equipment_Jewelry_20,
        //Event
        EventItemA=500,
        EventItemB,
        EventItemC,
        EventItemD,
        EventItemE,
        EventItemF,
        EventItemG,
        EventItemH,
        EventItemI,
        EventItemJ,
        EventItemK,
        EventItemL,
        EventItemM,
        EventItemN,
        EventItemO,
        EventItemP,
        EventItemQ,
        EventItemR,
        EventItemS,
        EventItemT,
        EventItemU,
        EventItemV,
        EventItemW,
        EventItemX,
        EventItemY,
        EventItemZ,
        //other item

        petEgg1 = 1000,
        petEgg2 = 1001,
        equipmentEgg1 =1002,
        equipmentEgg2 = 1003,
        socialEgg = 1004,
        petLegendaryEgg = 1005,

        silverEgg = 1010,
        goldEgg = 1011,
        MagicalEgg = 1012,
        SuperMagicalEgg = 1013,
        
        goldCollected = 10000,
        endlessModeTicket = 10003,
        equipmentBox=10004,
    }
    public ItemID id;
    /// <summary>
    /// Resources path without file extension. An empty string makes icon return null.
    /// </summary>
    public string pathIcon;
    public string nameTerm;
    public string descriptionTerm;

    #region method

    /// <summary>
    /// Equals is called on pathIcon, so it must not be null. The sprite is loaded again on each
    /// read, not cached.
    /// </summary>
    public Sprite icon {
        get {
            if (pathIcon.Equals(string.Empty)) {
                return null;
            }
            return Resources.Load<Sprite>(pathIcon);
        }
    }

    /// <summary>
    /// Both text properties translate on each read, so they follow the current language.
    /// </summary>
    public string myName {
        get {
            return LocalizationManager.GetTermTranslation(nameTerm);
        }
    }

    public string description {
        get {
            return LocalizationManager.GetTermTranslation(descriptionTerm);
        }
    }

    /// <summary>
    /// Classifies by numeric band. Below 10, including none = -1, is Other. 10–99 is
    /// MountSoulStone, which includes 98 and 99. Then 100–199 is Weapon, 200–299 Clothes, 300–399
    /// Jewelry and 500–599 Letter. Everything else is Other: the 400 band, eggs from 1000 and
    /// values from 10000. Example: EventItemC = 502 gives Letter, while equipmentEgg1 = 1002 falls
    /// through to Other.
    /// </summary>
    public ItemType ItemType {
        get {
            if (((int)id) < 10) {
                return ItemType.Other;
            }
            if (((int)id) < 100) {
                return ItemType.MountSoulStone;
            }
            if (((int)id) < 200) {
                return ItemType.Weapon;
            }
            if (((int)id) < 300) {
                return ItemType.Clothes;
            }
            if (((int)id) < 400) {
                return ItemType.Jewelry;
            }
            if (((int)id) >= 500 && ((int)id) < 600) {
                return ItemType.Letter;
            }
            return ItemType.Other;
        }
    }
    #endregion
    #region static method
    /// <summary>
    /// Quadevia_00 to Quadevia_09 map to the soul stones with the same suffix. QuadeviaLegendary_06
    /// maps to mountLegendary00SoulStone. Any other mount type falls back to SoulStone_Quadevia_00
    /// instead of failing.
    /// </summary>
    public static ItemInfo.ItemID SoulstoneIdOfQuadevia (IMountInfo.MountType mountType) {
        ItemInfo.ItemID _tmp = ItemInfo.ItemID.SoulStone_Quadevia_00;
        switch (mountType) {
            case IMountInfo.MountType.Quadevia_00:
                _tmp = ItemInfo.ItemID.SoulStone_Quadevia_00;
                break;
            case IMountInfo.MountType.Quadevia_01:
                _tmp = ItemInfo.ItemID.SoulStone_Quadevia_01;
                break;
            case IMountInfo.MountType.Quadevia_02:
                _tmp = ItemInfo.ItemID.SoulStone_Quadevia_02;
                break;
            case IMountInfo.MountType.Quadevia_03:
                _tmp = ItemInfo.ItemID.SoulStone_Quadevia_03;
                break;
            case IMountInfo.MountType.Quadevia_04:
                _tmp = ItemInfo.ItemID.SoulStone_Quadevia_04;
                break;
            case IMountInfo.MountType.Quadevia_05:
                _tmp = ItemInfo.ItemID.SoulStone_Quadevia_05;
                break;
            case IMountInfo.MountType.Quadevia_06:
                _tmp = ItemInfo.ItemID.SoulStone_Quadevia_06;
                break;
            case IMountInfo.MountType.Quadevia_07:
                _tmp = ItemInfo.ItemID.SoulStone_Quadevia_07;
                break;
            case IMountInfo.MountType.Quadevia_08:
                _tmp = ItemInfo.ItemID.SoulStone_Quadevia_08;
                break;
            case IMountInfo.MountType.Quadevia_09:
                _tmp = ItemInfo.ItemID.SoulStone_Quadevia_09;
                break;
            case IMountInfo.MountType.QuadeviaLegendary_06:
                _tmp = ItemInfo.ItemID.mountLegendary00SoulStone;
                break;
        }
        return _tmp;
    }


    /// <summary>
    /// Inverse of SoulstoneIdOfQuadevia. Ids not listed, such as originalMountSoulStone or any
    /// equipment, return Quadevia_00, so a caller cannot tell them apart from the real
    /// SoulStone_Quadevia_00.
    /// </summary>
    public static IMountInfo.MountType MountTypeOfSoulstone (ItemInfo.ItemID soulstone) {
        IMountInfo.MountType _tmp = IMountInfo.MountType.Quadevia_00;
        switch (soulstone) {
            case ItemInfo.ItemID.SoulStone_Quadevia_00:
                _tmp = IMountInfo.MountType.Quadevia_00;
                break;
            case ItemInfo.ItemID.SoulStone_Quadevia_01:
                _tmp = IMountInfo.MountType.Quadevia_01;
                break;
            case ItemInfo.ItemID.SoulStone_Quadevia_02:
                _tmp = IMountInfo.MountType.Quadevia_02;
                break;
            case ItemInfo.ItemID.SoulStone_Quadevia_03:
                _tmp = IMountInfo.MountType.Quadevia_03;
                break;
            case ItemInfo.ItemID.SoulStone_Quadevia_04:
                _tmp = IMountInfo.MountType.Quadevia_04;
                break;
            case ItemInfo.ItemID.SoulStone_Quadevia_05:
                _tmp = IMountInfo.MountType.Quadevia_05;
                break;
            case ItemInfo.ItemID.SoulStone_Quadevia_06:
                _tmp = IMountInfo.MountType.Quadevia_06;
                break;
            case ItemInfo.ItemID.SoulStone_Quadevia_07:
                _tmp = IMountInfo.MountType.Quadevia_07;
                break;
            case ItemInfo.ItemID.SoulStone_Quadevia_08:
                _tmp = IMountInfo.MountType.Quadevia_08;
                break;
            case ItemInfo.ItemID.SoulStone_Quadevia_09:
                _tmp = IMountInfo.MountType.Quadevia_09;
                break;
            case ItemInfo.ItemID.mountLegendary00SoulStone:
                _tmp = IMountInfo.MountType.QuadeviaLegendary_06;
                break;
        }
        return _tmp;
    }
    #endregion

    /// <summary>
    /// Runs from the component's Inspector menu and builds every string from the enum name,
    /// whatever the category. Example: id SoulStone_Quadevia_03 gives icon path
    /// Sprites/AvartarItems/SoulStones/SoulStone_Quadevia_03 and terms
    /// Item/SoulStone_Quadevia_03_Name and Item/SoulStone_Quadevia_03_Description.
    /// </summary>
    [ContextMenu("Reset Item Info")]
    public void ResetItemSoulStoneInfo () {
        pathIcon = "Sprites/AvartarItems/SoulStones/" + id.ToString();
        nameTerm = "Item/" + id.ToString() + "_Name";
        descriptionTerm = "Item/" + id.ToString() + "_Description";
    }
}
