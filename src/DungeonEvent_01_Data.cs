/*
 * Dungeon event that also carries a list of mounts for swapping; like the other dungeon types, it
 * copies the raw server record in its constructor and fills the shared key and diamond fields from
 * the JSON payload in InitData.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using MonsterTrainer;
	
	[System.Serializable]
	public class DungeonEvent_01_Data : DungeonEventData
	{
		public List<MountDetail> listMountInterChange; //event will provide a number of strong mount for player to change
		
		/// <summary>
		/// Leaves every field at its default, including a null listMountInterChange until InitData
		/// runs.
		/// </summary>
		public DungeonEvent_01_Data()
		{
			
		}

		public DungeonEvent_01_Data(WSEventData _wSEventData)
		{
			myType = _wSEventData.eventType;
			jSonData = _wSEventData.data;
			timeExpire = _wSEventData.timeExpire;
			eventId = _wSEventData.eventId;
			timeStart = _wSEventData.timeStart;
		}
		
		public override IEventData.Type myType {
			get {
				return IEventData.Type.DungeonEvent_01;
			}
		}
		
		public override void InitData ()
		{
			WSDungeonEvent_01_Data temp = LitJson.JsonMapper.ToObject<WSDungeonEvent_01_Data>(jSonData);

			// The list is replaced with an empty one on every InitData call, and the payload
			// fields copied below do not add to it.
			listMountInterChange = new List<MountDetail>();
			myName = temp.myName;
			myDescription = temp.myDescription;
			mySlogan = temp.mySlogan;
			currentKey = temp.currentKey;
			maxCurrentKey = temp.maxCurrentKey;
			timeFor1Key = temp.timeFor1Key;
			// Goes through the setter, so the refill deadline is measured from the moment of
			// parsing.
			timeForNextKey = temp.timeForNextKey;
			diamondNeedToRestoreFullKey = temp.diamondNeedToRestoreFullKey;
			diamondForRevive = temp.diamondForRevive;
		}
	}
