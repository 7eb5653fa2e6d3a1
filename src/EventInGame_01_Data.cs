/*
 * Event data naming the enemy types checked when adding event currency; assigning jSonData in the
 * constructor immediately runs InitData, which parses the payload as WSEventInGame_01_Data, before
 * the expiry and start strings are parsed into dates.
 */
using System.Collections.Generic;
using MonsterTrainer;

public class EventInGame_01_Data : IEventData
{
	public	List<IEnemyController.TypeEnemy> listTypeEnemyCheckToAddEventCurrency;

	public EventInGame_01_Data(WSEventData _wSEventData)
	{
		myType = _wSEventData.eventType;
		jSonData = _wSEventData.data;
		timeExpire = _wSEventData.timeExpire;
		eventId = _wSEventData.eventId;
		timeStart = _wSEventData.timeStart;
	}

	public override Type myType {
		get {
			return Type.EventInGame_01;
		}
	}

	public override void InitData ()
	{
		WSEventInGame_01_Data wsEventInGame_01_Data = LitJson.JsonMapper.ToObject<WSEventInGame_01_Data> (jSonData);

		listTypeEnemyCheckToAddEventCurrency = wsEventInGame_01_Data.listTypeEnemyCheckToAddEventCurrency;
	}
}
