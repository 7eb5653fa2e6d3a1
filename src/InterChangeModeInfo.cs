/*
 * Enables interchange, which the base mode leaves off, and turns off egg drops, partner summons,
 * revives, consumable purchases and event settings.
 */
using UnityEngine;

public class InterChangeModeInfo : GamePlayModeInfo
{
	public InterChangeModeInfo ()
	{
		
	}

	#region implemented abstract members of GamePlayModeInfo

	public override bool canSetInterChange {
		get {
			return true;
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

	public override bool canRevive {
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
}
