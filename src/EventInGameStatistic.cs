/*
 * Records per-event statistics as a list of detail objects tagged with one event type; the empty
 * EventInGameStatisticDetail base lets kill counts per enemy type and collected words share that
 * list.
 */
using System.Collections.Generic;

public class EventInGameStatistic
{
	public IEventData.Type eventType;
	public List<EventInGameStatisticDetail> listEventStatisticDetail;

	public EventInGameStatistic(IEventData.Type _eventType)
	{
		eventType = _eventType;
	}
	/// <summary>
	/// The list stays null until the first call, so readers must check for null before iterating.
	/// </summary>
	public void AddDetail(EventInGameStatisticDetail _eventStatisticDetail)
	{
		if (listEventStatisticDetail == null)
		{
			listEventStatisticDetail = new List<EventInGameStatisticDetail> ();
		}
		listEventStatisticDetail.Add (_eventStatisticDetail);
	}
}
public class EventInGameStatisticDetail
{
}
public class Event_KillEnemies_Statistic_Detail : EventInGameStatisticDetail
{
	public IEnemyController.TypeEnemy typeEnemy;
	public int myValue;
	public Event_KillEnemies_Statistic_Detail(IEnemyController.TypeEnemy _typeEnemy, int _value)
	{
		typeEnemy = _typeEnemy;
		myValue = _value;
	}
}
public class Event_CollectWordItem_Statistic_Detail : EventInGameStatisticDetail
{
	public string words;
	public Event_CollectWordItem_Statistic_Detail(string _words)
	{
		words = _words;
	}
}
