/*
 * Holds one dungeon event whose background art depends on an elemental land. The constructor
 * copies the server record into inherited members. InitData, an override, parses the JSON payload
 * into the land, the texts, the key counters and timers, and the diamond costs. spriteBg then
 * builds a Resources path from the fixed type and that land.
 */
using UnityEngine;

[System.Serializable]
public class DungeonEvent_02_Data : DungeonEventData
{
	public enum ElementLand
	{
		Fire,
		Wood,
		Water
	}
	/// <summary>
	/// Stays Fire, the enum's zero value, until InitData assigns it.
	/// </summary>
	public ElementLand elementalLand;

	public DungeonEvent_02_Data(MonsterTrainer.WSEventData _wSEventData)
	{
		myType = _wSEventData.eventType;
		jSonData = _wSEventData.data;
		timeExpire = _wSEventData.timeExpire;
		eventId = _wSEventData.eventId;
		timeStart = _wSEventData.timeStart;
	}

	public override Type myType {
		get {
			return Type.DungeonEvent_02;
		}
	}
	public override Sprite spriteBg {
		get {
			// Example: with elementalLand Water the path is
			// Sprites/DungeonEvents/DungeonEvent_02_Water, because myType here always returns
			// DungeonEvent_02; Resources.Load returns null when no sprite exists at that path.
			string pathSpriteBg = "Sprites/DungeonEvents/" + myType.ToString () + "_" + elementalLand.ToString ();
			return Resources.Load<Sprite> (pathSpriteBg);
		}
	}

	public override void InitData ()
	{
		MonsterTrainer.WSDungeonEvent_02_Data wsDungeonEvent_02_Data = LitJson.JsonMapper.ToObject<MonsterTrainer.WSDungeonEvent_02_Data> (jSonData);
		elementalLand = wsDungeonEvent_02_Data.elementalLand;
		myName = wsDungeonEvent_02_Data.myName;
		myDescription = wsDungeonEvent_02_Data.myDescription;
		mySlogan = wsDungeonEvent_02_Data.mySlogan;
		currentKey = wsDungeonEvent_02_Data.currentKey;
		maxCurrentKey = wsDungeonEvent_02_Data.maxCurrentKey;
		timeFor1Key = wsDungeonEvent_02_Data.timeFor1Key;
		timeForNextKey = wsDungeonEvent_02_Data.timeForNextKey;
		diamondNeedToRestoreFullKey = wsDungeonEvent_02_Data.diamondNeedToRestoreFullKey;
		diamondForRevive = wsDungeonEvent_02_Data.diamondForRevive;
	}
}
