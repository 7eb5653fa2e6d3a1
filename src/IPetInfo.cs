/*
 * Holds one pet's definition: its type, element, localization term keys, model resource paths,
 * basic attack info and a main-stat template. Name and description are looked up through I2
 * Localization on each read, so only the term keys are stored. MainStat builds a fresh stat for a
 * given level from the template. The context-menu reset methods rebuild term keys and resource
 * paths from the petType name, so petType must be set before they run.
 */
using System.Collections.Generic;
using UnityEngine;

public class IPetInfo : DataObject<IPetInfo>
{
    /// <summary>
    /// Names are spliced verbatim into term keys and resource paths by the reset methods. Unity
    /// stores enum fields by their numeric value, so inserting or reordering members changes the
    /// pet type of assets already saved.
    /// </summary>
    public enum PetType
    {
        None,
        Pet_00,
        Pet_01,
        Pet_02,
        Pet_03,
        Pet_04,
        Pet_05,
        Pet_06,
        Pet_07,
        Pet_08,
        Pet_09,
        Pet_10,
        Pet_11,
        Pet_12,
        Pet_13,
        Pet_14,
        Pet_15,
        Pet_16,
        Pet_17,
        Pet_18,
        Pet_19,
        Pet_20,
        Pet_21,
        Pet_22,
        Pet_23,
        Pet_24,
        Pet_25,
        Pet_26,
        Pet_27,
        Pet_28,
        Pet_29,
        Pet_30,
        Pet_31,
        Pet_32,
        Pet_33,
        Pet_34,
        Pet_35,
        Pet_36,
        Pet_37,
        Pet_38,
        Pet_39,
        Pet_40,
        Pet_41,
        Pet_42,
        Pet_43,
        Pet_44,
        Pet_45,
        Pet_46,
        Pet_47,
        Pet_48,
        Pet_49,
        Pet_50,
        Pet_51,
        Pet_52,
        Pet_53,
        Pet_54,
        Pet_55,
        Pet_56,
        Pet_57,
        Pet_58,
        Pet_59
    };

    [Header("Basic Info")]
    public IPetInfo.PetType petType;
    public ICharacterController.Element element;
    public string petNameTerm;
    public string descriptionTerm;

    [Header("Model Info")]
    public List<ModelInfo> models;

    [Header("Basic Attack Info")]
    public BasicAttackInfo basicAttackInfo;

    [SerializeField]
    [Header("Main Stat")]
    protected PetStat mainStat;

    public int maxItemLevelUpCanCollect = 10;
    public bool canAddToPettodex = true;

    public string petName
    {
        get
        {
            return I2.Loc.LocalizationManager.GetTermTranslation(this.petNameTerm);
        }
    }

    public string description
    {
        get
        {
            return I2.Loc.LocalizationManager.GetTermTranslation(this.descriptionTerm);
        }
    }

    /// <summary>
    /// Returns a new PetStat rather than the stored template, so callers can change the result
    /// without touching mainStat.
    /// </summary>
    public PetStat MainStat(int _level)
    {
        PetStat ps = new PetStat();

        ps.myNameTerm = this.mainStat.myNameTerm;
        ps.spritePath = this.mainStat.spritePath;
        ps.basicDamage = this.mainStat.basicDamage;
        ps.additionalDamage = this.mainStat.additionalDamage;
        // The level-scaled number is stored as text: basicDamage 10 and additionalDamage 2 at
        // level 5 give "18".
        ps.value = this.mainStat.GetValue(_level).ToString();

        return ps;
    }

    /// <summary>
    /// Runs all four resets in sequence, each deriving its values from petType.
    /// </summary>
    [ContextMenu("Reset All Data")]
    private void ResetAllData()
    {
        this.ResetModelOfPet();
        this.ResetBasicAttackInfo();
        this.ResetBasicMainStat();
        this.ResetNameAndDescriptionOfPet();
    }

    [ContextMenu("Reset Name And Description Of Pet")]
    private void ResetNameAndDescriptionOfPet()
    {
        // For Pet_03 this gives "PetInfo/Pet_03_Info_Name" and "PetInfo/Pet_03_Info_Description".
        this.petNameTerm = "PetInfo/" + this.petType.ToString() + "_Info_Name";
        this.descriptionTerm = "PetInfo/" + this.petType.ToString() + "_Info_Description";
    }

    [ContextMenu("Reset Model Of Pet")]
    private void ResetModelOfPet()
    {
        // Any existing model entries are discarded, and five identical entries are added, all
        // pointing at paths built from the pet type name.
        this.models = new List<ModelInfo>();
        for (int i = 0; i < 5; i++)
        {
            ModelInfo item = new ModelInfo();

            item.modelSpritePath = "Sprites/Avatars/Pets/Avatar_" + this.petType.ToString();
            item.prefabPath = "Prefabs/Gameplay/Characters/Pets/" + this.petType.ToString();
            item.iconPath = "Sprites/PetIcons/Icon_" + this.petType.ToString();

            this.models.Add(item);
        }
    }

    [ContextMenu("Reset Basic Attack Info")]
    private void ResetBasicAttackInfo()
    {
        string spritePath = "Sprites/BasicAtkOfPet/BasicAtk_" + this.petType.ToString();

        // Writes into the existing basicAttackInfo instance rather than creating a new one.
        this.basicAttackInfo.spritePath = spritePath;
        this.basicAttackInfo.myNameTerm = "PetInfo/" + this.petType.ToString() + "_Info_BasicAtk_Name";
        this.basicAttackInfo.descriptionTerm = "PetInfo/" + this.petType.ToString() + "_Info_BasicAtk_Description";
    }

    [ContextMenu("Reset Basic Main Stat")]
    private void ResetBasicMainStat()
    {
        // Only the sprite path is reset; the damage values and name term are left as they were.
        string spritePath = "Sprites/PetMainStat/AttackDamge";

        this.mainStat.spritePath = spritePath;
    }
}
