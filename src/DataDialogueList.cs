using System.Collections.Generic;
using UnityEngine;

public class DataDialogueList : DataObject<DataDialogueList> {
	/// <summary>
	/// HideInInspector only hides this list in the Inspector; Unity still serializes its contents.
	/// </summary>
	[HideInInspector]
	public List<Dialogue> listDialogue; //show only one dialogue at one time ( one page)
	public List<MissionRewardInfo> rewards; //rewards
	public List<int> missionId;
	public DialogueMission nextDialogMission;
}
