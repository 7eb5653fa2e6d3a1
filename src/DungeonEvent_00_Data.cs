/*
 * Dungeon event whose constructor copies the raw server record and whose InitData later parses the
 * JSON payload into the shared dungeon fields.
 */
using System;
using UnityEngine;
using MonsterTrainer;
	
	[System.Serializable]
	public class DungeonEvent_00_Data : DungeonEventData
	{
	
		public DungeonEvent_00_Data(WSEventData _wSEventData)
		{
			myType = _wSEventData.eventType;
			jSonData = _wSEventData.data;
			timeExpire = _wSEventData.timeExpire;
			eventId = _wSEventData.eventId;
			timeStart = _wSEventData.timeStart;
		}
		
		public override IEventData.Type myType {
			get {
				return IEventData.Type.DungeonEvent_00;
			}
		}
		
		public override void InitData ()
		{
			WSDungeonEvent_00_Data temp = LitJson.JsonMapper.ToObject<WSDungeonEvent_00_Data>(jSonData);
			myName = temp.myName;
			myDescription = temp.myDescription;
			mySlogan = temp.mySlogan;
			currentKey = temp.currentKey;
			maxCurrentKey = temp.maxCurrentKey;
			timeFor1Key = temp.timeFor1Key;
			// Assigned through the write-only setter, so the server's remaining seconds become an
			// absolute time counted from when InitData runs.
			timeForNextKey = temp.timeForNextKey;
			diamondNeedToRestoreFullKey = temp.diamondNeedToRestoreFullKey;
			diamondForRevive = temp.diamondForRevive;
		}
	}
