/*
 * A mode that disables only event settings and partner summons, keeping every other base rule.
 */
using UnityEngine;

public class TutorialModeInfo : GamePlayModeInfo
{
	public TutorialModeInfo()
	{
	}

	#region implemented abstract members of GamePlayModeInfo

	public override bool canAddEventSetting {
		get {
			return false;
		}
	}
	public override bool canSummonPartner {
		get {
			return false;
		}
	}
	#endregion
}
