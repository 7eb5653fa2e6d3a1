/*
 * Data object holding a weight for each equipment substat id. Clone copies both fields into a new
 * entry, so changes to the copy leave the asset's list unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EquipmentSubstatAppearanceRate
{
    public EquipmentItemStatId statId;

    public float weight;

    public EquipmentSubstatAppearanceRate Clone()
    {
        return new EquipmentSubstatAppearanceRate
        {
            statId = this.statId,
            weight = this.weight
        };
    }
}

public class EquipmentSubstatAppearanceRateInfo : DataObject<EquipmentSubstatAppearanceRateInfo>
{
    public List<EquipmentSubstatAppearanceRate> substatAppearanceRates;
}
