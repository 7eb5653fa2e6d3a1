/*
 * Event data replacing the power-up drop weights of magic chests; InitData, run when the
 * constructor assigns jSonData, takes the WeightDropPowerUpData object from the parsed
 * WSEventInGame_07_Data, and EventInGameData later copies that same reference.
 */
using MonsterTrainer;

public class EventInGame_07_Data : IEventData
{
	public	WeightDropPowerUpData	weightDropPowerUpInfoOfMagicChest;

	public EventInGame_07_Data(WSEventData _wSEventData)
	{
		myType = _wSEventData.eventType;
		jSonData = _wSEventData.data;
		timeExpire = _wSEventData.timeExpire;
		eventId = _wSEventData.eventId;
		timeStart = _wSEventData.timeStart;
	}

	public override Type myType {
		get {
			return Type.EventInGame_07;
		}
	}

	public override void InitData ()
	{
		WSEventInGame_07_Data wsEventInGame_07_Data = LitJson.JsonMapper.ToObject<WSEventInGame_07_Data> (jSonData);

		weightDropPowerUpInfoOfMagicChest = wsEventInGame_07_Data.weightDropPowerUpInfoOfMagicChest;
	}
}
