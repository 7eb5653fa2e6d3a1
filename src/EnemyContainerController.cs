/*
 * Keeps a list of enemy GameObjects. Awake creates the list, so adding or removing must come after
 * Awake. Duplicates are allowed, and removal drops one occurrence.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyContainerController : MonoBehaviour {
    public List<GameObject> listEnemies { get; set; }

    void Awake () {
        this.listEnemies = new List<GameObject>();
    }

    public void AddEnemy (GameObject _enemyController) {
        this.listEnemies.Add(_enemyController);
    }

    public void RemoveEnemy (GameObject _enemyController) {
        this.listEnemies.Remove(_enemyController);
    }
}
