/*
 * Data object with a weight for each equipment item id. Clone returns a new entry with the same id
 * and weight and leaves the original untouched.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EquipmentTypeAppearanceRate
{
    public ItemInfo.ItemID id;

    public float weight;

    public EquipmentTypeAppearanceRate Clone()
    {
        return new EquipmentTypeAppearanceRate
        {
            id = this.id,
            weight = this.weight
        };
    }
}

public class EquipmentTypeAppearanceRateInfo : DataObject<EquipmentTypeAppearanceRateInfo>
{
    public List<EquipmentTypeAppearanceRate> typeAppearanceRates;
}
