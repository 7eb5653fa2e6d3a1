/*
 * A game mode that keeps the base defaults except for four capability flags it turns off: egg
 * drops, partner summons, consumable purchases and event settings.
 */
using UnityEngine;

public class ElementalLandModeInfo : GamePlayModeInfo
{
	public ElementalLandModeInfo()
	{
	}

	#region implemented abstract members of GamePlayModeInfo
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
