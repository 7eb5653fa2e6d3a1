/*
 * Describes a game mode as serialized settings plus overridable rules. Stage and magic-chest waves
 * are stored as asset paths, and index lookups and lazily built lists load them through
 * Constant.GetAssest. The stage lookup maps a stage number from the wave manager onto the
 * configured stages, cycling through loopable ones past the end. Virtual flags allow everything
 * except interchange until subclasses switch them off. The damage section derives team power from
 * the current mount and pets and turns wave numbers into attack and HP levels.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TempPrefabInfo
{
	public GameObject	prefab;
	public string		path;
}
[System.Serializable]
public class PathOfEndLessStagesInfo
{
	public string			path;
	public EndlessStageInfo	tempEndlessStageInfo;
	public bool canLoop;
}
public class GamePlayModeInfo : DataObject<GamePlayModeInfo>
{
	[Header ("Stage Setting")]

	public 	WaveLeaderController				waveLeader;
	public 	EndlessModeGenerator				endlessModeGenerator;
	public 	List<PathOfEndLessStagesInfo>		pathsOfEndlessStagesInfo;
	[System.NonSerialized]
	protected	List<EndlessStageInfo>		_endlessStagesInfo;

	[Header ("Boss Setting")]

	public	List<BossStageInfo>					bossStageInfo;
	public 	RandomValue 						numWaveToFightBoss;

	[Header ("Magic Chest Setting")]

	public 	List<string>						pathsWaveMagicChest;
	[System.NonSerialized]
	protected	List<WaveController> 		_listWaveMagicChest;
	public 	RandomValue							timeToSummonWaveMagicChest;
	public 	RandomValue							randomIndexMagicChestContainEgg;

	[Header ("Mount And Pets Setting")]

	public	int									myHp;
	public	float 								timePartnerActive;

	[Header ("Others Setting")]

	public	bool								canAddScoreBytime;
	public 	float								timeScaleIncreasementPerWave = 0.005f;
	public GamePlayModeInfo()
	{
	}

	#region Stage
	public int numEndlessStagesInfo
	{
		get{
			if (pathsOfEndlessStagesInfo != null)
				return pathsOfEndlessStagesInfo.Count;
			return 0;
		}
	}
	/// <summary>
	/// Returns -1 when no paths exist, or when the number is past the last stage and no entry can
	/// loop. An in-range number comes back unchanged, and zero or a negative number gives 0. Past
	/// the end, the walk starts at 0 and each step moves to the next entry with canLoop set,
	/// wrapping around. Example: four entries with canLoop false, false, true, true and input 5
	/// step to 2, 3, 2, 3, 2 and return 2.
	/// </summary>
	public int	GetIndexStageFromWaveManager(int _indexStageFromWaveManager)
	{
		if (pathsOfEndlessStagesInfo == null || pathsOfEndlessStagesInfo.Count == 0)
		{
			Debug.LogError ("pathsOfEndlessStagesInfo is Null!");
			return -1;
		}

		bool isOverlapped = false;
		if (_indexStageFromWaveManager >= pathsOfEndlessStagesInfo.Count)
		{
			isOverlapped = true;

			bool hasNoLoop = true;
			for (int i = 0; i < pathsOfEndlessStagesInfo.Count; i++)
			{
				if (pathsOfEndlessStagesInfo [i].canLoop)
				{
					hasNoLoop = false;
					break;
				}
			}
			if (hasNoLoop)
			{
				Debug.LogError ("pathsOfEndlessStagesInfo is chưa setup PlayLoop!");
				return -1;
			}
		}

		int	tempIndexStageFromWaveManager = 0;
		while (_indexStageFromWaveManager > 0)
		{
			if (tempIndexStageFromWaveManager < pathsOfEndlessStagesInfo.Count)
			{
				if (isOverlapped)
				{
					tempIndexStageFromWaveManager++;
					if (tempIndexStageFromWaveManager >= pathsOfEndlessStagesInfo.Count)
					{
						tempIndexStageFromWaveManager = 0;
					}
					// Terminates because the earlier check guarantees at least one loopable entry.
					while (!pathsOfEndlessStagesInfo[tempIndexStageFromWaveManager].canLoop)
					{
						tempIndexStageFromWaveManager++;
						if (tempIndexStageFromWaveManager >= pathsOfEndlessStagesInfo.Count)
						{
							tempIndexStageFromWaveManager = 0;
						}
					}
				}else
				{
					tempIndexStageFromWaveManager++;
				}
			}
			else
			{
				tempIndexStageFromWaveManager = 0;
			}
			_indexStageFromWaveManager--;
		}

		return tempIndexStageFromWaveManager;
	}
	public EndlessStageInfo	GetEndLessStageInfoAtIndexStage(int _indexStage)
	{
		EndlessStageInfo	tempEndLessStageInfo = null;
		int			index = GetIndexStageFromWaveManager (_indexStage);
		if (index == -1)
		{
			return null;
		}

		tempEndLessStageInfo = Constant.GetAssest<EndlessStageInfo> (pathsOfEndlessStagesInfo [index].path);
		return tempEndLessStageInfo;
	}

	/// <summary>
	/// Rebuilds whenever the cache is null or empty, so if every load failed it retries on each
	/// access. Entries that fail to load are skipped, so positions here need not match positions in
	/// pathsOfEndlessStagesInfo, which must not be null.
	/// </summary>
	public List<EndlessStageInfo>	endlessStagesInfo
	{
		get{ 
			if (_endlessStagesInfo == null || _endlessStagesInfo.Count == 0)
			{
				_endlessStagesInfo = new List<EndlessStageInfo> ();
				EndlessStageInfo	tempEndlessStageInfo = null;
				for (int i=0; i < pathsOfEndlessStagesInfo.Count; i++) {
					tempEndlessStageInfo = Constant.GetAssest<EndlessStageInfo> (pathsOfEndlessStagesInfo[i].path);
					if (tempEndlessStageInfo != null)
					{
						_endlessStagesInfo.Add (tempEndlessStageInfo);
					}
				}
			}
			return _endlessStagesInfo;
		}
	}
	public virtual bool 			canSummonBoss
	{
		get{ return true; }
	}
	#endregion

	#region Magic Chest
	public int numWaveMagicChest
	{
		get{
			if (pathsWaveMagicChest != null)
			return pathsWaveMagicChest.Count;
			return 0;
		}
	}
	/// <summary>
	/// _index must lie between 0 and numWaveMagicChest - 1, since pathsWaveMagicChest is indexed
	/// directly.
	/// </summary>
	public WaveController	GetWaveMagicChestAtIndex(int _index)
	{
		return Constant.GetAssest<WaveController> (pathsWaveMagicChest [_index]);
	}
	/// <summary>
	/// Built and cached like endlessStagesInfo, with the same skipping of failed loads and retry
	/// when empty.
	/// </summary>
	public List<WaveController>	listWaveMagicChest
	{
		get{ 
			if (_listWaveMagicChest == null || _listWaveMagicChest.Count == 0)
			{
				_listWaveMagicChest = new List<WaveController> ();
				WaveController 	tempWaveMagicChest = null;
				for (int i=0; i < pathsWaveMagicChest.Count; i++) {
					tempWaveMagicChest = Constant.GetAssest<WaveController> (pathsWaveMagicChest[i]);
					if (tempWaveMagicChest != null)
					{
						_listWaveMagicChest.Add (tempWaveMagicChest);
					}
				}
			}
			return _listWaveMagicChest;
		}
	}
	public virtual bool 			canSummonMagicChest
	{
		get{ return true; }
	}
	#endregion

	#region Mount pet
	public virtual bool 			canDropEgg
	{
		get{ return true; }
	}
	public virtual bool 			canSummonPartner
	{
		get{ return true; }
	}
	public virtual bool 			canSummonMyPets
	{
		get{ return true; }
	}
	public virtual bool 			canAttack
	{
		get{ return true; }
	}
	public virtual bool 			canRevive
	{
		get{ return true; }
	}
	#endregion
	public virtual bool 			canBuyConsumableItem
	{
		get{ return true; }
	}
	public virtual bool 			canAddEventSetting
	{
		get{ return true; }
	}

	#region InterChangeMode
	public virtual bool				canSetInterChange
	{
		get{ return false; }
	}
	#endregion
	#region HandleDamageCalculator
	/// <summary>
	/// Sums a mount term and one term per equipped pet, each base power times one plus its bonus.
	/// Mount base is 1000 + (level - 1) × (levelEvolution + 3) × 10. Its bonus adds 0.05 × level
	/// per unlocked passive, 0.03 × level per unlocked active, 0.05 per equipped item and 0.025 per
	/// substat. Example: level 5, evolution 2 gives 1200; with a level 2 passive, a level 1 active
	/// and a weapon with two substats, the bonus is 0.23, giving 1476. The current mount detail
	/// must be non-null.
	/// </summary>
	public virtual float GetTotalTeamPowerInWaveManager()
	{
		float totalPower = 0;
		MountDetail mountDetail = DataManager.Instance.mountData.currentMountDetail;
		PetDetail pet1 = DataManager.Instance.petData.currentPetOnLeftDetail;
		PetDetail pet2 = DataManager.Instance.petData.currentPetOnRightDetail;
		int	equipmentCount = 0;
		int	equipmentSubstatCount = 0;
		EquipmentItemData mountWeapon = mountDetail.weaponData;
		EquipmentItemData mountClothes = mountDetail.clothesData;
		EquipmentItemData mountJewelry = mountDetail.jewelryData;
			
		if (mountWeapon != null)
		{
			equipmentCount++;
			equipmentSubstatCount += mountWeapon.substats.Count;
		}
		if (mountClothes != null)
		{
			equipmentCount++;
			equipmentSubstatCount += mountClothes.substats.Count;
		}
		if (mountJewelry != null)
		{
			equipmentCount++;
			equipmentSubstatCount += mountJewelry.substats.Count;
		}

		int		mountAttackPerLevel = mountDetail.levelEvolution + 3;
		float	mountPower = 1000 + (mountDetail.level - 1) * mountAttackPerLevel * 10;
		float	mountBonus = 0;
		for (int i=0; i < mountDetail.passiveSkills.Count; i++)
		{
			if (mountDetail.passiveSkills [i].unLocked)
			{
				mountBonus += (0.05f + ((mountDetail.passiveSkills [i].level - 1) * 0.05f));
			}
		}
		for (int i=0; i < mountDetail.activeSkills.Count; i++)
		{
			if (mountDetail.activeSkills [i].unLocked)
			{
				mountBonus += mountDetail.activeSkills [i].level * 0.03f;
			}
		}

		mountBonus += equipmentCount * 0.05f;
		mountBonus += equipmentSubstatCount * 0.025f;

		totalPower = totalPower + mountPower * (1 + mountBonus);

		if (GameSetting.isTestMode)
		{
			Debug.Log ("Mount DPS:" + mountPower * (1 + mountBonus));
		}
		
		// Pets
		List<PetDetail>	listPetOnUse = new List<PetDetail> ();
		if (pet1 != null)
		{
			listPetOnUse.Add (pet1);
		}
		if (pet2 != null)
		{
			listPetOnUse.Add (pet2);
		}

		float	petPower;
		float	petBonus;
		foreach (PetDetail petDetail in listPetOnUse)
		{
			//Pet calc: Attack = 300 + (lvl -1) * 15.
			petPower = 300 + (petDetail.level - 1) * 15;

			petBonus = 0;
			for (int j=0; j < petDetail.passiveSkills.Count; j++)
			{
				if (petDetail.passiveSkills [j].unLocked)
				{
					// Each unlocked passive adds 0.165 × its level; example: a level 11 pet has
					// base 450, and one level 2 passive gives 0.33, contributing 598.5.
					petBonus += (0.15f + 0.015f) + ((petDetail.passiveSkills [j].level - 1) * (0.15f + 0.015f));
				}
			}

			totalPower = totalPower + petPower * (1 + petBonus);
			
			if (GameSetting.isTestMode)
			{
				Debug.Log ("Pet DPS:" + petPower * (1 + petBonus));
			}
		}

		if (GameSetting.isTestMode)
		{
			Debug.Log ("Total DPS:" + totalPower);
		}
		return totalPower;
	}
	/// <summary>
	/// Grows with the logarithm of the wave: wave 1 gives 50, wave 10 gives 88 and wave 100 gives
	/// 126. _indexWave should be at least 1, since Log10 of 0 is negative infinity.
	/// </summary>
	public virtual int 				GetWaveAttackLevelInWaveManager(int _indexWave)
	{
		int	powerOfWave = Mathf.RoundToInt (50f + 38 * (Mathf.Log10 (_indexWave)));

		return powerOfWave;
	}
	/// <summary>
	/// alpha = floor((power - 1000) / 12 + 1) and delta = ceil(0.15 × (82 + alpha)) + alpha form a
	/// ceiling that the result approaches as the wave rises, reaching the fraction 1 - e^(-0.07 ×
	/// wave) of it. Example: power 1476 gives alpha 40 and delta 19 + 40 = 59; at wave 10 the
	/// fraction is about 0.503, so the result is 29. Wave 0 gives 0.
	/// </summary>
	public virtual int 				GetWaveHpLevelInWaveManager(int _indexWave, float _totalTeamPower)
	{
		float	alpha = Mathf.Floor ((_totalTeamPower - 1000) / 12f + 1);

		float	delta = Mathf.Ceil (0.15f * (83 + (alpha - 1))) + alpha;
		int powerOfWaveHP = Mathf.FloorToInt (delta * (1 - Mathf.Exp (-0.07f * (_indexWave))));

		return powerOfWaveHP;
	}
	#endregion
}
