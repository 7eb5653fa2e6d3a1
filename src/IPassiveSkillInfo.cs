/*
 * Base data asset for a passive skill. Subclasses override the type, the level cap and the value
 * lookups; the base versions answer Unknown, 0 and null. The display name and description are read
 * through localization terms, and the icon is loaded from Resources on every read of avatar. The
 * two context-menu commands build the icon path and the term keys from myType, so they give
 * type-specific keys only when run on a subclass instance.
 */
using UnityEngine;
using I2.Loc;

public class IPassiveSkillInfo : DataObject<IPassiveSkillInfo> {
    public enum Type {
        Unknown,
        // ==============
        // Mount Passive Skill
        // ==============
        Leadership, Fireball, DiagonalIce, HomingLeaves, EagleEyes, BossSharpshooter, SwiftHands, ExploitTheUnbenefitcal,
        ExploitTheWeak,

        // ==============
        // Pet Passive Skill
        // ==============
        GreatAmmunition, ElementalAbuse, BossFighter, ComboStrike, SteadyAim, Berserk, CloseCombat, Sharpshooter,
        InspiringCompanion, WanderingSouls, BodyDivision, Alchemy, QuickLearner, ElementSwitch, Medalist, TormentBoost,
        TormentExtender, TormentReimburser, Hastener, TheGoldenFleece
    }

    public string pathAvatar;

    public string myNameTerm;
    public string descriptionTerm;

    public Sprite avatar {
        get {
            // An empty path means no icon, and the Resources lookup is skipped.
            if ( pathAvatar.Equals ( string.Empty ) ) {
                return null;
            }
            return Resources.Load<Sprite>( pathAvatar );
        }
    }

    public string myName {
        get {
            return LocalizationManager.GetTermTranslation( myNameTerm );
        }
    }

    public string description {
        get {
            return LocalizationManager.GetTermTranslation ( descriptionTerm );
        }
    }

    protected string TODO = "TODO";

    public virtual Type myType {
        get {
            return Type.Unknown;
        }
    }

    public virtual int levelMax {
        get {
            return 0;
        }
    }

    public virtual PassiveSkillValueDetailInfo GetMainValueDetail ( int _levelSkill ) {
        return null;
    }

    public virtual PassiveSkillValueDetailInfo GetMainValueDetail ( int _levelSkill, MountDetail _mountDetail ) {
        return null;
    }

    public virtual PassiveSkillValueDetailInfo GetMainValueDetail ( int _levelSkill, PetDetail _petDetail ) {
        return null;
    }

    [ContextMenu("Set Path Avatar")]
    public void SetPathAvatar () {
        // For example, a SkillAlchemyInfo gets the path Sprites/PassiveSkills/Alchemy.
        pathAvatar = "Sprites/PassiveSkills/" + myType.ToString();
    }

    [ContextMenu("Set Name And Description")]
    public void SetNameAndDescription () {
        // Keys follow PassiveSkillInfo/PassiveSkill_<Type>_Name and _Description, so a
        // SkillBerserkInfo gets PassiveSkill_Berserk_Name.
        myNameTerm = "PassiveSkillInfo/PassiveSkill_" + myType.ToString () + "_Name";
        descriptionTerm = "PassiveSkillInfo/PassiveSkill_" + myType.ToString () + "_Description";
    }
}
