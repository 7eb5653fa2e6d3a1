/*
 * Extension methods for a passive skill at its current level. Soul stone and gold upgrade costs
 * come from MountData by level. The main stat's label and unit are localized terms chosen from the
 * value detail for that level. The label and unit methods each call GetMainValueDetail separately,
 * so they describe the same detail only if skillDetail.level does not change between the two
 * calls.
 */
using I2.Loc;

namespace UI
{
  public static class PassiveSkillView
  {
    /// <summary>
    /// Only the level is passed, so two passive skills at the same level get the same cost
    /// regardless of which skill they are.
    /// </summary>
    public static int GetSoulStoneAmountToUpgrade(this PassiveSkillDetail skillDetail)
    {
      return MountData.SoulStoneNeedToUpgradePassiveSkill(skillDetail.level);
    }

    public static int GetGoldAmountToUpgrade(this PassiveSkillDetail skillDetail)
    {
      return MountData.GoldNeedToUpgradePassiveSkill(skillDetail.level);
    }

    /// <summary>
    /// Several name types share one term: the three damage variants map to the damage label, speed
    /// and speed bonus to attack speed, duration and its bonus to duration, and rate and rate bonus
    /// to rate.
    /// </summary>
    public static string GetMainStatName(this PassiveSkillDetail skillDetail)
    {
      PassiveSkillValueDetailInfo.TypeNameValue typeNameValue = skillDetail.myInfo.GetMainValueDetail(skillDetail.level).typeNameValue;
      switch (typeNameValue)
      {
        case PassiveSkillValueDetailInfo.TypeNameValue.ATK_Damage:
          return LocalizationManager.GetTermTranslation("MountPetDetail/SkillStatDamage");
        case PassiveSkillValueDetailInfo.TypeNameValue.ATK_DamageBonus:
          return LocalizationManager.GetTermTranslation("MountPetDetail/SkillStatDamage");
        case PassiveSkillValueDetailInfo.TypeNameValue.ATK_DamageBonusToPet:
          return LocalizationManager.GetTermTranslation("MountPetDetail/SkillStatDamage");
        case PassiveSkillValueDetailInfo.TypeNameValue.ATK_DamageLimit:
          return LocalizationManager.GetTermTranslation("MountPetDetail/SkillStatDmgLimit");
        case PassiveSkillValueDetailInfo.TypeNameValue.ATK_Speed:
          return LocalizationManager.GetTermTranslation("MountPetDetail/SkillStatAtkSpeed");
        case PassiveSkillValueDetailInfo.TypeNameValue.ATK_SpeedBonus:
          return LocalizationManager.GetTermTranslation("MountPetDetail/SkillStatAtkSpeed");
        case PassiveSkillValueDetailInfo.TypeNameValue.Cooldown:
          return LocalizationManager.GetTermTranslation("MountPetDetail/SkillStatCooldown");
        case PassiveSkillValueDetailInfo.TypeNameValue.CRIT_Bonus:
          return LocalizationManager.GetTermTranslation("MountPetDetail/SkillStatCritical");
        case PassiveSkillValueDetailInfo.TypeNameValue.Duration:
          return LocalizationManager.GetTermTranslation("MountPetDetail/SkillStatDuration");
        case PassiveSkillValueDetailInfo.TypeNameValue.DurationBonus:
          return LocalizationManager.GetTermTranslation("MountPetDetail/SkillStatDuration");
        case PassiveSkillValueDetailInfo.TypeNameValue.ExpBonusToPet:
          return LocalizationManager.GetTermTranslation("MountPetDetail/SkillStatPetExp");
        case PassiveSkillValueDetailInfo.TypeNameValue.GoldBonus:
          return LocalizationManager.GetTermTranslation("MountPetDetail/SkillStatGold");
        case PassiveSkillValueDetailInfo.TypeNameValue.Rate:
          return LocalizationManager.GetTermTranslation("MountPetDetail/SkillStatRate");
        case PassiveSkillValueDetailInfo.TypeNameValue.RateBonus:
          return LocalizationManager.GetTermTranslation("MountPetDetail/SkillStatRate");
        case PassiveSkillValueDetailInfo.TypeNameValue.ScoreBonus:
          return LocalizationManager.GetTermTranslation("MountPetDetail/SkillStatScore");
        // Unmapped types return the literal "Unknow" rather than a localized term, so that text
        // can reach the screen unchanged.
        default:
          return "Unknow";
      }
    }

    /// <summary>
    /// Percent and Second add a localized suffix. Unit and any other type give an empty string, so
    /// plain counts show no unit.
    /// </summary>
    public static string GetMainStatUnit(this PassiveSkillDetail skillDetail)
    {
      IPassiveSkillInfo myInfo = skillDetail.myInfo;
      PassiveSkillValueDetailInfo.TypeValue typeValue = skillDetail.myInfo.GetMainValueDetail(skillDetail.level).typeValue;
      switch (typeValue)
      {
        case PassiveSkillValueDetailInfo.TypeValue.Percent:
          return LocalizationManager.GetTermTranslation("MountPetDetail/SkillUnitPercent");
        case PassiveSkillValueDetailInfo.TypeValue.Second:
          return LocalizationManager.GetTermTranslation("MountPetDetail/SkillUnitSec");
        case PassiveSkillValueDetailInfo.TypeValue.Unit:
          return string.Empty;
        default:
          return string.Empty;
      }
    }
  }
}
