/*
 * Keeps a scroll list of daily mission rows in step with a mission list. Show reorders the
 * missions, grows or shrinks the pool of row instances to match, and gives each row its mission.
 * Row Go and Claim clicks are forwarded through this controller's own actions.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DailyMissionListController : MonoBehaviour 
{
	public System.Action<DailyMissionListRowController> onGoClicked;
	public System.Action<DailyMissionListRowController> onClaimClicked;

	[Header ("[Settings]")]
	public DailyMissionListRowController prefabItem;
	public UnityEngine.UI.ScrollRect scrollRect;

	public List<DailyMissionListRowController> listItem;

	public DailyMissionListRowController GetNewItem ()
	{
		DailyMissionListRowController result = Instantiate (prefabItem);
		result.gameObject.SetActive (true);
		result.transform.SetParent (scrollRect.content, false);
		return result;
	}

	public void Show (List<MonsterTrainer.WSDailyMissionDetail> listMissionDetail)
	{
		prefabItem.gameObject.SetActive (false);
		// Reverse followed by a stable descending sort puts completed missions first, and each
		// group stays in reverse input order. For example, [A, B, C] with only B completed gives
		// [B, C, A].
		var listTodo = listMissionDetail.AsEnumerable ().Reverse ().OrderByDescending (elements => elements.IsCompleted ()).ToList ();
		while (listItem.Count > listTodo.Count) {
			DailyMissionListRowController item = listItem [0];
			listItem.RemoveAt (0);
			Destroy (item.gameObject);
		}
		
		while (listItem.Count < listTodo.Count) {
			DailyMissionListRowController item = GetNewItem ();
			// The delegate reads this controller's action when the click happens, so reassigning
			// onGoClicked later still reaches rows created earlier.
			item.onGoClicked = delegate(DailyMissionListRowController mission) {
				onGoClicked(mission);
			};
			item.onClaimClicked = delegate(DailyMissionListRowController mission) {
				onClaimClicked(mission);
			};
			listItem.Add (item);
		}
		
		for (int i = 0; i < listTodo.Count; i++) {
			DailyMissionListRowController item = listItem [i];
			item.missionDetail = listTodo [i];
			item.SetData (listTodo [i]);
		}
	}
}
