/*
 * Event data carrying a percentage bonus to pet experience, filled by InitData from
 * WSEventInGame_03_Data as soon as the constructor assigns jSonData; myType is fixed at
 * EventInGame_03.
 */
using MonsterTrainer;

public class EventInGame_03_Data : IEventData
{
	public float percentPetExpBonus;

	public EventInGame_03_Data(WSEventData _wSEventData)
	{
		myType = _wSEventData.eventType;
		jSonData = _wSEventData.data;
		timeExpire = _wSEventData.timeExpire;
		eventId = _wSEventData.eventId;
		timeStart = _wSEventData.timeStart;
	}

	public override Type myType {
		get {
			return Type.EventInGame_03;
		}
	}

	public override void InitData ()
	{
		WSEventInGame_03_Data wsEventInGame_03_Data = LitJson.JsonMapper.ToObject<WSEventInGame_03_Data> (jSonData);

		percentPetExpBonus = wsEventInGame_03_Data.percentPetExpBonus;
	}
}
