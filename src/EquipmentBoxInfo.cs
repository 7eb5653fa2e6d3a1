/*
 * Multiplier entries keyed by item id, substat id or rarity. An equipment box item carries a model
 * range plus one list of each multiplier kind; EggInfo repeats the same four fields for its
 * equipment case.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EquipmentTypeWeightMultiplier
{
    public ItemInfo.ItemID id;
    public float multiplier;
}

[System.Serializable]
public class EquipmentSubstatAppearanceRateMultiplier
{
    public EquipmentItemStatId id;
    public float multiplier;
}

[System.Serializable]
public class RarityMultiplier
{
  public Rarity id;
  public float multiplier;
}

public class EquipmentBoxInfo : ItemInfo
{
    public Vector2 modelRange;
    public List<RarityMultiplier> rarityMultipliers;
    public List<EquipmentTypeWeightMultiplier> equipmentTypeWeightMultipliers;
    public List<EquipmentSubstatAppearanceRateMultiplier> substatAppearanceRateMultipliers;
}
