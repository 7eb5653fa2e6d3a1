/*
 * Saved VIP level and points; the current level's info is looked up through GameInformation's
 * vipInfo.
 */
using System;
using UnityEngine;

[System.Serializable]
public class VipData
{
    public int vipLevel;

	public int vipPoint;

	public VipLevelInfo GetCurrentLevelInfo()
	{
		return GameInformation.instance.vipInfo.GetVipInfoForLevel(this.vipLevel);
	}
}
