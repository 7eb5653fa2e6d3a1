/*
 * Event data carrying a percentage bonus to partner active time; the jSonData assignment in the
 * constructor runs InitData, which reads percentTimePartnerActiveBonus from the parsed
 * WSEventInGame_02_Data.
 */
using MonsterTrainer;

public class EventInGame_02_Data : IEventData
{
	public float percentTimePartnerActiveBonus;

	public EventInGame_02_Data(WSEventData _wSEventData)
	{
		myType = _wSEventData.eventType;
		jSonData = _wSEventData.data;
		timeExpire = _wSEventData.timeExpire;
		eventId = _wSEventData.eventId;
		timeStart = _wSEventData.timeStart;
	}

	public override Type myType {
		get {
			return Type.EventInGame_02;
		}
	}

	public override void InitData ()
	{
		WSEventInGame_02_Data wsEventInGame_02_Data = LitJson.JsonMapper.ToObject<WSEventInGame_02_Data> (jSonData);

		percentTimePartnerActiveBonus = wsEventInGame_02_Data.percentTimePartnerActiveBonus;
	}
}
