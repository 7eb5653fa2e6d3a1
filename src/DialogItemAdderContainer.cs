/*
 * Fetches the spawned object's DialogItemAdderController and installs it with level, index and
 * dialogueMission, without applying overideLevel.
 */
using UnityEngine;

public class DialogItemAdderContainer : WaveContainer {
	[Header("Change TODO Item Here")]
	public DialogueMission dialogueMission;
	
	public override IWaveController InstallMonster(int level, int index, GameObject monsterGo) {
		DialogItemAdderController controller = monsterGo.GetComponent<DialogItemAdderController>();
		controller.Install(level, index, dialogueMission);
		return controller;
	}
}
