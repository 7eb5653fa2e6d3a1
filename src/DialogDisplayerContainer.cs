/*
 * A wave container whose InstallMonster takes the spawned object's DialogDisplayerController,
 * installs it with the level, the index and the inspector-set dialogue, and returns it.
 */
using UnityEngine;

public class DialogDisplayerContainer : WaveContainer
{
    [Header("Change Dialog Here")]
    public DataDialogueList dialogue;

    public override IWaveController InstallMonster(int level, int index, GameObject monsterGo)
    {
        DialogDisplayerController dialogController = monsterGo.GetComponent<DialogDisplayerController>();
        dialogController.Install(level, index, dialogue);
        return dialogController;
    }
}
