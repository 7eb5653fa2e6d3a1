/*
 * Data object giving each equipment substat id a value range. Clone builds a new entry, and
 * because Vector2 is a struct the range is copied as well.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EquipmentSubstatValueRange
{
    public EquipmentItemStatId statId;
    public Vector2 valueRange;

    public EquipmentSubstatValueRange Clone()
    {
        return new EquipmentSubstatValueRange
        {
            statId = this.statId,
            valueRange = this.valueRange
        };
    }
}


public class EquipmentSubstatValueRangeInfo : DataObject<EquipmentSubstatValueRangeInfo>
{
    public List<EquipmentSubstatValueRange> substatValueRange;
}
