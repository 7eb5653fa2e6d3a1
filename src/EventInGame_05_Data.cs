/*
 * Event type with no payload; myType is fixed at EventInGame_05.
 */
using MonsterTrainer;

public class EventInGame_05_Data : IEventData
{
	public EventInGame_05_Data()
	{
	}

	public override Type myType {
		get {
			return Type.EventInGame_05;
		}
	}
}
