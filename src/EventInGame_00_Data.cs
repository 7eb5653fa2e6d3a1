/*
 * Event data listing special enemies to summon: assigning jSonData in the constructor runs
 * InitData, which parses the payload as WSEventInGame_00_Data and keeps its
 * listTypeSpecialEnemyAppear; myType always returns EventInGame_00.
 */
using System.Collections.Generic;
using MonsterTrainer;

public class EventInGame_00_Data : IEventData
{
	public	List<TypeSpecialEnemyAppearDetail> listTypeSpecialEnemyAppear;

	public EventInGame_00_Data(WSEventData _wSEventData)
	{
		myType = _wSEventData.eventType;
		jSonData = _wSEventData.data;
		timeExpire = _wSEventData.timeExpire;
		eventId = _wSEventData.eventId;
		timeStart = _wSEventData.timeStart;
	}

	public override Type myType {
		get {
			return Type.EventInGame_00;
		}
	}

	public override void InitData ()
	{
		WSEventInGame_00_Data wsEventInGame_00_Data = LitJson.JsonMapper.ToObject<WSEventInGame_00_Data> (jSonData);

		listTypeSpecialEnemyAppear = wsEventInGame_00_Data.listTypeSpecialEnemyAppear;
	}
}
