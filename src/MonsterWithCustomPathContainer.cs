/*
 * Wave container whose InstallMonster hands the spawned object's MonsterWithCustomPathController
 * the three configured paths, the destroyMonsterWhenFinished flag and overideMonsterSpeed.
 */
using UnityEngine;
using SWS;

public class MonsterWithCustomPathContainer : WaveContainer {
	public PathManager movePath;
	public PathManager retreatPath;
	public PathManager idlePath;
	[Tooltip("Neu la true, monster se chet sau khi di chuyen xong")]
	public bool destroyMonsterWhenFinished;
	[Tooltip("Neu > 0, Speed cua monster se = gia tri nay")]
	public float overideMonsterSpeed;
	
	public override IWaveController InstallMonster(int level, int index, GameObject monsterGo) {
		MonsterWithCustomPathController controller = monsterGo.GetComponent<MonsterWithCustomPathController>();
		// An overideLevel of 0 or above replaces the caller's level, while the default -1 keeps
		// it, so 0 counts as a real override.
		if(this.overideLevel > -1) {
			controller.Install(overideLevel, index, movePath, retreatPath, idlePath, destroyMonsterWhenFinished, overideMonsterSpeed);
		} else {
			controller.Install(level, index, movePath, retreatPath, idlePath, destroyMonsterWhenFinished, overideMonsterSpeed);
		}
		return controller;
	}
}
