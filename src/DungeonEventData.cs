/*
 * Adds dungeon keys that refill over time to the shared event record; timeForNextKey turns a
 * seconds count into an absolute refill time, and RecalculateEventKey advances keys and that time.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using MonsterTrainer;
using LitJson;

[System.Serializable]
public class DungeonEventData : IEventData
{
	public string myName;
	public string myDescription;
	public string mySlogan;
	public int currentKey;
	public int maxCurrentKey;
	public int timeFor1Key;			//how many second to get back 1 key
	public DateTime timeToRegainKey = DateTime.MaxValue;
	public int diamondNeedToRestoreFullKey;
	public List<int> diamondForRevive;

	public virtual Sprite spriteBg
	{
		get
		{
			string path = "Sprites/DungeonEvents/" + myType.ToString();
			return Resources.Load<Sprite>(path);
		}
	}

	public int timeForNextKey
	{
		set
		{
			timeToRegainKey = DateTime.Now.AddSeconds(value);
		}
	}

	/// <summary>
	/// Each passed deadline adds one key and pushes the deadline on by timeFor1Key, recursing until
	/// caught up or full; MaxValue means no refill pending. Example: 0 of 3 keys, 600 s interval,
	/// deadline passed by 700 s gives 2 keys and a deadline 500 s ahead.
	/// </summary>
	public void RecalculateEventKey()
	{
		if (currentKey >= maxCurrentKey)
		{
			timeToRegainKey = DateTime.MaxValue;
		}
		else if (timeToRegainKey.Equals(DateTime.MaxValue))
		{
			timeToRegainKey = DateTime.Now.AddSeconds(timeFor1Key);
		}
		else if (DateTime.Now > timeToRegainKey)
		{
			currentKey++;
			timeToRegainKey = timeToRegainKey.AddSeconds(timeFor1Key);
			RecalculateEventKey();
		}
	}
}
