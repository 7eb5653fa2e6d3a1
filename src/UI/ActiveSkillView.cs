/*
 * Extension methods that turn an active skill's current level into upgrade costs and display text.
 * Soul stone and gold costs come from MountData lookups by level alone. The stat name and unit are
 * read from the main value detail for that level.
 */
using I2.Loc;
using UnityEngine;

namespace UI
{
  public static class ActiveSkillView
  {
    public static int GetSoulStoneAmountToUpgrade(this ActiveSkillDetail skillDetail)
    {
      return MountData.SoulStoneNeedToUpgradeActiveSkill(skillDetail.level);
    }

    public static int GetGoldAmountToUpgrade(this ActiveSkillDetail skillDetail)
    {
      return MountData.GoldNeedToUpgradeActiveSkill(skillDetail.level);
    }

    /// <summary>
    /// Only ATK maps to a localized term; any other name type yields an empty string.
    /// </summary>
    public static string GetMainStatName(this ActiveSkillDetail skillDetail)
    {
      ActiveSkillValueDetailInfo.TypeNameValue typeNameValue = skillDetail.myInfo.GetMainValueDetail(skillDetail.level).typeNameValue;
      switch (typeNameValue)
      {
        case ActiveSkillValueDetailInfo.TypeNameValue.ATK:
          return LocalizationManager.GetTermTranslation("MountPetDetail/SkillStatAtk");
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// Both the Unit case and the default return an empty string, so no unit suffix is produced for
    /// active skills.
    /// </summary>
    public static string GetMainStatUnit(this ActiveSkillDetail skillDetail)
    {
      ActiveSkillValueDetailInfo.TypeValue typeValue = skillDetail.myInfo.GetMainValueDetail(skillDetail.level).typeValue;
      switch (typeValue)
      {
        case ActiveSkillValueDetailInfo.TypeValue.Unit:
          return string.Empty;
        default:
          return string.Empty;
      }
    }
  }
}
