/*
 * Event data carrying a percentage bonus to the number of gold items bosses drop; InitData, run by
 * the constructor's jSonData assignment, reads it from WSEventInGame_06_Data.
 */
using MonsterTrainer;

public class EventInGame_06_Data : IEventData
{
	public float percentNumGoldItemDropBonusFromBoss;

	public EventInGame_06_Data(WSEventData _wSEventData)
	{
		myType = _wSEventData.eventType;
		jSonData = _wSEventData.data;
		timeExpire = _wSEventData.timeExpire;
		eventId = _wSEventData.eventId;
		timeStart = _wSEventData.timeStart;
	}

	public override Type myType {
		get {
			return Type.EventInGame_06;
		}
	}

	public override void InitData ()
	{
		WSEventInGame_06_Data wsEventInGame_06_Data = LitJson.JsonMapper.ToObject<WSEventInGame_06_Data> (jSonData);

		percentNumGoldItemDropBonusFromBoss = wsEventInGame_06_Data.percentNumGoldItemDropBonusFromBoss;
	}
}
