/*
 * Holds VIP display data: the vipLevelSprites array and localization term keys for each benefit
 * label.
 */
using UnityEngine;

public class VipUiInfo : DataObject<VipUiInfo>
{
    public Sprite[] vipLevelSprites;

    public string staminaLimitBonusTerm;
    public string hatchEggSlotBonusTerm;
    public string freeReviveBonusTerm;
    public string maxReviveBonusTerm;
    public string specialSkillCanBuyBonusTerm;
    public string inventoryLimitBonusTerm;
    public string previousVipBenefitTerm;
}
