/*
 * A mode that switches off boss and magic-chest summons, egg drops, partners, attacking, pets,
 * consumable purchases and event settings. Team power is fixed at 10000 instead of being read from
 * the mount and pets. The wave attack level uses the same logarithmic formula as the base.
 */
using UnityEngine;

public class SurvivalDodgingModeInfo : GamePlayModeInfo
{
	public SurvivalDodgingModeInfo()
	{
	}

	#region implemented abstract members of GamePlayModeInfo
	public override bool canSummonBoss {
		get {
			return false;
		}
	}
	public override bool canSummonMagicChest {
		get {
			return false;
		}
	}
	public override bool canDropEgg {
		get {
			return false;
		}
	}

	public override bool canSummonPartner {
		get {
			return false;
		}
	}

	public override bool canAttack {
		get {
			return false;
		}
	}
	public override bool canSummonMyPets {
		get {
			return false;
		}
	}
	public override bool canBuyConsumableItem {
		get {
			return false;
		}
	}

	public override bool canAddEventSetting {
		get {
			return false;
		}
	}

	#endregion
	#region HandleDamageCalculator
	public override float GetTotalTeamPowerInWaveManager ()
	{
		return 10000f;
	}

	public override int GetWaveAttackLevelInWaveManager (int _indexWave)
	{
		int	powerOfWave = Mathf.RoundToInt (50f + 38 * (Mathf.Log10 (_indexWave)));
		return powerOfWave;
	}
	#endregion
}
