/*
 * Data object listing a weight for each rarity in equipment drops. Clone returns a separate entry
 * with the same rarity and weight.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EquipmentRarityDropRate
{
   public Rarity rarityId;

   public float weight;

   public EquipmentRarityDropRate Clone()
   {
      return new EquipmentRarityDropRate
      {
         rarityId = this.rarityId,
         weight = this.weight
      };
   }
}

public class EquipmentRarityDropRateInfo : DataObject<EquipmentRarityDropRateInfo> {
	public List<EquipmentRarityDropRate> rarityDropRates;
}
