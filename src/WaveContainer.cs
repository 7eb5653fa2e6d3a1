/*
 * WaveContainer holds one spawn entry: a time, a prefab, a pool name, a waitUntilThisWaveFinish
 * flag and an optional level override. CreateMonster makes an inactive instance, and
 * InstallMonster then configures it through IWaveController, applying overideLevel; subclasses
 * override InstallMonster to pass extra setup. SpawnedMonster pairs an installed controller with
 * its time and wait flag.
 */
using UnityEngine;
using PathologicalGames;

public class WaveContainer : MonoBehaviour {
	public float time;
	public GameObject prefab;
	public bool waitUntilThisWaveFinish;
	public string prefabPoolName = "Monsters";
	[Tooltip("Default = -1, if not Default, wave's level = this value")]
	public int overideLevel = -1;
	
	public virtual Transform CreateMonster() {
		Transform tmp = null;
		GameObject tmpPrefab = prefab;

		// A prefab with a MonsterHolderController is swapped for the variant matching the wave
		// manager's current waveHpLevel.
		MonsterHolderController tmpMonsterHolderController = prefab.GetComponent<MonsterHolderController>();

		if(tmpMonsterHolderController != null) {
			tmpPrefab = tmpMonsterHolderController.GetPrefabMonster(GamePlayManager.instance.waveManager.waveHpLevel);
		}

		// An empty pool name falls back to plain instantiation, which neither positions the object
		// nor registers it with the enemy container. Pool names other than "Monsters" and "Bosses"
		// spawn from their pool, also unpositioned and unregistered.
		if(string.IsNullOrEmpty(prefabPoolName)) {
			tmp = GameObject.Instantiate(tmpPrefab).transform;
		} else if(prefabPoolName.Equals("Monsters") || prefabPoolName.Equals("Bosses")) {
			tmp = PathologicalGames.PoolManager.Pools[prefabPoolName].Spawn(tmpPrefab.transform);
			tmp.position = transform.position;
			tmp.rotation = transform.rotation;
			GamePlayManager.instance.enemyContainer.AddEnemy(tmp.gameObject);
		} else {
			tmp = PathologicalGames.PoolManager.Pools[prefabPoolName].Spawn(tmpPrefab.transform);
		}
		// Activating and then deactivating lets Unity run the instance's activation callbacks, and
		// returns the object to the caller inactive.
		tmp.gameObject.SetActive(true);
		tmp.gameObject.SetActive(false);
		return tmp;
	}

	public virtual IWaveController InstallMonster(int level, int index, GameObject monsterGo) {
		IWaveController controller = monsterGo.GetComponent<IWaveController>();
		if(this.overideLevel > -1) {
			controller.Install(overideLevel, index);
		} else {
			controller.Install(level, index);
		}
		return controller;
	}
}

public class SpawnedMonster {
	public float time;
	public IWaveController monster;
	public bool waitUntilThisWaveFinish;
	
	public SpawnedMonster(float time, IWaveController monster, bool waitUntilThisWaveFinish)
	{
		this.time = time;
		this.monster = monster;
		this.waitUntilThisWaveFinish = waitUntilThisWaveFinish;
	}
}
