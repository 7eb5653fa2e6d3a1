/*
 * Wave container that installs a MonsterWithGenericMovePathController with the movePaths array and
 * retreatPath, using overideLevel instead of level when it is 0 or more.
 */
using UnityEngine;
using SWS;

public class MonsterWithGenericMovePathContainer : WaveContainer {
	public MovePathContainer[] movePaths;
	public PathManager retreatPath;
	
	public override IWaveController InstallMonster(int level, int index, GameObject monsterGo) {
		MonsterWithGenericMovePathController controller = monsterGo.GetComponent<MonsterWithGenericMovePathController>();
		if(this.overideLevel > -1) {
			controller.Install(overideLevel, index, movePaths, retreatPath);
		} else {
			controller.Install(level, index, movePaths, retreatPath);
		}
		return controller;
	}
}
