/*
 * Base record for a server-sent event: the constructor copies the type, then the JSON payload,
 * expiry, id and start. Setting jSonData calls the virtual InitData at once. Setting timeExpire or
 * timeStart parses the string with DateTime.Parse into timeToInActive or timeToActive. hasStarted
 * and isStillActive compare those dates with the local clock.
 */
using System;
using UnityEngine;
using LitJson;
using MonsterTrainer;

public class IEventData
{
	/// <summary>
	/// Each group starts at an explicit value and counts up from it, so MetaEvent_17 is 18,
	/// EventInGame_07 is 108 and DungeonEvent_02 is 203; inserting a member shifts every later
	/// number in its group.
	/// </summary>
	public enum Type
	{
		Unknown = 0,

		//....................................................MetaEvent
		MetaEvent_00	=	1,
		MetaEvent_01,
		MetaEvent_02,
		MetaEvent_03,
		MetaEvent_04,
		MetaEvent_05,
		MetaEvent_06,
		MetaEvent_07,
		MetaEvent_08,
		MetaEvent_09,
		MetaEvent_10,
		MetaEvent_11,
		MetaEvent_12,
		MetaEvent_13,
		MetaEvent_14,
		MetaEvent_15,
		MetaEvent_16,
		MetaEvent_17,

		//....................................................EventInGame
		EventInGame_00	=	101,	//Special Monster Appeared ~ Summon Special Monster
		EventInGame_01,				//Count special monsters killed to add event currency
		EventInGame_02,				//Increase time All Partner active
		EventInGame_03,				//Increase percent exp Pets Gain
		EventInGame_04,				//Pickup words
		EventInGame_05,
		EventInGame_06,				//Gold Rush ~ Bonus gold from boss
		EventInGame_07,				//Power-Ups ~ change weight of power-up drops
		EventInGame_08,
		EventInGame_09,
		EventInGame_10,
		EventInGame_11,

		//....................................................DungeonEvent
		DungeonEvent_00 = 201,
		DungeonEvent_01,
		DungeonEvent_02
	}
	Type 			_myType;
	public virtual Type 	myType
	{
		set{ _myType = value; }
		get{ return _myType; }
	}

	public WSEventMetaDataBase eventDetail;
	public string eventId = string.Empty;

	string _timeExpire;
	/// <summary>
	/// A null string, or one DateTime.Parse cannot read, makes this setter throw.
	/// </summary>
	public string timeExpire
	{
		set{
			_timeExpire = value;
			timeToInActive = DateTime.Parse (_timeExpire);
		}
		get { return _timeExpire; }
	}
	string _jSonData;
	protected string jSonData
	{
		set{ 
			_jSonData = value;
			InitData ();
		}
		get { return _jSonData; }
	}
	public DateTime timeToInActive { get; set;}
	public DateTime timeToActive { get; set;}

	string _timeStart;
	public string timeStart
	{
		set{ 
			_timeStart = value;
			timeToActive = DateTime.Parse (_timeStart);
		}
		get { return _timeStart; }
	}

	public bool hasStarted
	{
		get{
			if (timeToActive > DateTime.Now)
			{
				return false;
			}
			return true;
		}
	}

	public bool	isStillActive
	{
		get{
			if (timeToInActive > DateTime.Now)
			{
				return true;
			}
			return false;
		}
	}

	public IEventData()
	{
	}
	/// <summary>
	/// myType is set first because the jSonData assignment runs InitData, whose switch reads
	/// myType.
	/// </summary>
	public IEventData(WSEventData _wSEventData)
	{
		myType = _wSEventData.eventType;
		jSonData = _wSEventData.data;
		timeExpire = _wSEventData.timeExpire;
		eventId = _wSEventData.eventId;
		timeStart = _wSEventData.timeStart;
	}

	#region Virtual_Method
	/// <summary>
	/// Only MetaEvent_13 and MetaEvent_09 payloads are parsed; every other type gets an empty
	/// WSEventMetaDataBase.
	/// </summary>
	public virtual void		InitData()
	{
		switch (myType)
		{
		case IEventData.Type.MetaEvent_13:
			eventDetail = LitJson.JsonMapper.ToObject<WSEventMeta_13_Data> (jSonData);
			break;
		case IEventData.Type.MetaEvent_09:
			eventDetail = LitJson.JsonMapper.ToObject<WSEventMeta_09_Data> (jSonData);
			break;
		default:
			eventDetail = new WSEventMetaDataBase ();
			break;
		}
	}
	#endregion
}
