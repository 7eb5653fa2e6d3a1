/*
 * Equipment item data, plus a stat entry type pairing a stat id with a value range.
 */
using UnityEngine;

[System.Serializable]
public class EquipmentItemStatInfo
{
    public EquipmentItemStatId id;

    public Vector2 value1Range;
}


public class EquipmentInfo : ItemInfo
{
   public EquipmentItemStatInfo primaryStat {get; set;}
    
  

    [ContextMenu("Set Info")]
    void SetInfo()
    {
        // Builds the fields from the enum name: an id named X gives Item/X_Name,
        // Item/X_Description and an icon path ending in X.
        nameTerm = "Item/" + id.ToString() + "_Name";
        descriptionTerm = "Item/"+ id+"_Description";
        pathIcon = "Sprites/AvartarItems/Equipments/" + id;

    }
}
