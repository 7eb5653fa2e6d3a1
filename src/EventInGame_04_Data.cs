/*
 * Event data for a word-collection event: InitData, run when the constructor assigns jSonData,
 * parses WSEventInGame_04_Data and keeps the word and its two drop-rate percentages, one for magic
 * chests and one for bosses. EventInGameData copies these into its own word and drop-rate members.
 */
using MonsterTrainer;
using UnityEngine;

public class EventInGame_04_Data : IEventData
{
	public string wordEvent;
	public float percentDropRateFromMagicChest;
	public float percentDropRateFromBoss;

	public EventInGame_04_Data(WSEventData _wSEventData)
	{
		myType = _wSEventData.eventType;
		jSonData = _wSEventData.data;
		timeExpire = _wSEventData.timeExpire;
		eventId = _wSEventData.eventId;
		timeStart = _wSEventData.timeStart;
	}

	public override Type myType {
		get {
			return Type.EventInGame_04;
		}
	}

	public override void InitData ()
	{
		WSEventInGame_04_Data wsEventInGame_04_Data = LitJson.JsonMapper.ToObject<WSEventInGame_04_Data> (jSonData);
		wordEvent = wsEventInGame_04_Data.wordEvent;
		percentDropRateFromMagicChest = wsEventInGame_04_Data.percentDropRateFromMagicChest;
		percentDropRateFromBoss = wsEventInGame_04_Data.percentDropRateFromBoss;
	}
}
