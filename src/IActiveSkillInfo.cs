/*
 * Base data for active skills. Subclasses override myType, levelMax and GetMainValueDetail, while
 * this class supplies the avatar sprite and the localized name and description, looked up from
 * stored paths and terms. The base versions return Unknown, 0 and null. ActiveSkillValueDetailInfo
 * carries one computed number tagged with what it measures.
 */
using UnityEngine;

public class IActiveSkillInfo : DataObject<IPassiveSkillInfo>
{
    /// <summary>
    /// Unity serializes enum fields by their integer value, so reordering or inserting members
    /// shifts stored data.
    /// </summary>
    public enum Type
    {
        Unknown,
        BlazingClaw,
        WindSlashs,
        FrostBlast,
        TriBlast,
        LovelyKiss,
        PsychoStorm,
        SuperCrunch,
        FireWhale,
        AlchemyBang,
        MarchOfTheSheeps
    }
    public string pathAvatar;

    public string myNameTerm;
    public string descriptionTerm;

    /// <summary>
    /// Loads from Resources on each read; no sprite is cached.
    /// </summary>
    public Sprite avatar
    {
        get
        {
            if (pathAvatar.Equals(string.Empty))
            {
                return null;
            }
            return Resources.Load<Sprite>(pathAvatar);
        }
    }
    public string myName
    {
        get
        {
            return I2.Loc.LocalizationManager.GetTermTranslation(myNameTerm);
        }
    }
    public string description
    {
        get
        {
            return I2.Loc.LocalizationManager.GetTermTranslation(descriptionTerm);
        }
    }

    public virtual Type myType
    {
        get
        {
            return Type.Unknown;
        }
    }
    public virtual int levelMax
    {
        get
        {
            return 0;
        }
    }

    public virtual ActiveSkillValueDetailInfo GetMainValueDetail(int _levelSkill, MountDetail _mountDetail = null)
    {
        return null;
    }

    [ContextMenu("Set Path Avatar")]
    public void SetPathAvatar()
    {
        // The path is built from myType, so on a FrostBlast subclass this gives
        // Sprites/ActiveSkills/FrostBlast.
        pathAvatar = "Sprites/ActiveSkills/" + myType.ToString();
    }

    [ContextMenu("Set Name And Description")]
    public void SetNameAndDescription()
    {
        // For WindSlashs the terms become ActiveSkillInfo/ActiveSkill_WindSlashs_Name and
        // ActiveSkillInfo/ActiveSkill_WindSlashs_Description.
        myNameTerm = "ActiveSkillInfo/ActiveSkill_" + myType.ToString() + "_Name";
        descriptionTerm = "ActiveSkillInfo/ActiveSkill_" + myType.ToString() + "_Description";
    }
}
[System.Serializable]
public class ActiveSkillValueDetailInfo
{
    public enum TypeNameValue
    {
        NONE,
        ATK
    }
    public enum TypeValue
    {
        NONE,
        Unit
    }
    public TypeNameValue typeNameValue;
    public TypeValue typeValue;
    public float value;

    public ActiveSkillValueDetailInfo(TypeNameValue _typeNameValue, TypeValue _typeValue, float _value)
    {
        this.typeNameValue = _typeNameValue;
        this.typeValue = _typeValue;
        this.value = _value;
    }
}
