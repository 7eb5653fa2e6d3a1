/*
 * Serializable area data: each area has an enum id, display text, and a list of items with how
 * many of each are needed to unlock it.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UnlockAreaInfo
{
	public ItemInfo item;

	public int numberOfItem;	
}

public class AreaInfo : DataObject<AreaInfo> {

	public enum AreaId
	{
		Forest,
		Desert,
		Archipelago,
		SnowyMountain,
		Volcano
	}

	public AreaId id;

	public List<UnlockAreaInfo> unlockItems;


	public string name;
	public string description;
}
