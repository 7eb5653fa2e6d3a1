/*
 * Settings for eggs and chests. The five float weights choose which reward category an egg yields,
 * and each category's header section holds its own ranges and weighted lists. QuadeviaWeight,
 * PettomonWeight and PettomonLevelEvolutionWeight each pair one key with the inherited weight, so
 * Weightable.Randomize can pick among them. The equipment section repeats the four fields of
 * EquipmentBoxInfo. ChestInfo only adds a free-chest countdown to ItemInfo.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class QuadeviaWeight : Weightable
{
    public IMountInfo.MountType quadeviaType;
}

[System.Serializable]
public class PettomonWeight : Weightable
{
    public IPetInfo.PetType pettoType;
}

[System.Serializable]
public class PettomonLevelEvolutionWeight : Weightable
{
    public int level;
}

public class ChestInfo : ItemInfo {
	[Header("Shop")]
	public int freeChestCountdownTime;
}

public class EggInfo : ItemInfo
{
    [Header("Hatched")]
    public Vector2 numberOfRewardRange;
    public int hatchTime;


    [Header("Random Weights")]
    public float quadeviaSoulStoneWeight;
    public float pettomonWeight;
    public float equipmentWeight;
    public float diamondWeight;
    public float legendaryQuadeviaWeight;
    [Header("Case: Quadevia Soulstone")]
    public Vector2 soulstoneQuantity;
    public List<QuadeviaWeight> okimons;
    [Header("Case: Pettomon")]
    public List<PettomonLevelEvolutionWeight> pettomonLevelEvolutions;
    public List<PettomonWeight> pettomons;
    [Header("Case: Equipment")]
    public Vector2 modelRange;
    public List<RarityMultiplier> rarityMultipliers;
    public List<EquipmentTypeWeightMultiplier> equipmentTypeWeightMultipliers;
    public List<EquipmentSubstatAppearanceRateMultiplier> substatAppearanceRateMultipliers;
    [Header("Case: Diamond")]
    public Vector2 diamondRange;
    [Header("Case: legendary Quadevia")]
    public Vector2 legendaryRange;
}
