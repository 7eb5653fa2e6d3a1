/*
 * Picks a target GameObject of one configured kind (the player, or the nearest enemy, gold item or
 * power-up) for the object this sits on, and can keep one target locked by checking once per
 * frame. A coroutine started from OnEnable or SetUpAutoLockTarget calls FindTarget whenever
 * nothing is held, and drops the held target once it is deactivated or leaves a rectangle around
 * the camera position read in Awake. The enemy, gold and power-up searches scan lists on
 * GamePlayManager.instance, keep active items inside that same rectangle, and return the one
 * closest in the XY plane. FindListEnemiesInArea chains FindEnemyInArea to collect a hop-by-hop
 * sequence of distinct enemies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FindTargetController : MonoBehaviour
{
    /// <summary>
    /// Chooses which search FindTarget runs.
    /// </summary>
    public TargetType targetType;
    public bool lockTargetOnAwake;

    /// <summary>
    /// The target held between frames by the lock coroutine; null means the coroutine searches
    /// again on its next frame.
    /// </summary>
    private GameObject targetLocked;
    /// <summary>
    /// Handle of the running lock coroutine; being non-null is also what HasLockedTarget reports
    /// and what keeps SetUpAutoLockTarget from starting a second loop.
    /// </summary>
    private IEnumerator lockTargetAction;

    /// <summary>
    /// Read once in Awake, so every visibility rectangle in this class stays centred on where the
    /// camera was then, even if it moves later.
    /// </summary>
    private Vector3 posCam;

    public enum TargetType
    {
        player,
        enemy,
        gold,
        powerUp
    }
    private void Awake()
    {
        // Camera.main must exist by the time this object wakes.
        posCam = Camera.main.transform.position;
    }

    private void OnEnable()
    {
        if (lockTargetOnAwake)
        {
            // A handle left from an earlier enable is stopped and cleared first, because
            // SetUpAutoLockTarget starts nothing while the field is non-null.
            if (lockTargetAction != null)
            {
                StopAutoLockTarget();
            }
            SetUpAutoLockTarget();
        }
    }

    /// <summary>
    /// True while the lock coroutine is running, not when a target is held; TargetLocked can still
    /// be null while this is true.
    /// </summary>
    public bool HasLockedTarget
    {
        get
        {
            if (lockTargetAction == null)  return false;
            return true;
        }
    }
    /// <summary>
    /// Calling this again while the loop runs does nothing, so at most one lock coroutine exists
    /// per component.
    /// </summary>
    public void SetUpAutoLockTarget()
    {
        if (lockTargetAction == null)
        {
            lockTargetAction = DoActionLockTarget();
            StartCoroutine(lockTargetAction);
        }
    }
    /// <summary>
    /// Yields before doing any work, so the first search happens one frame after starting; each
    /// later frame either searches (which may still give null) or validates the held target, never
    /// both.
    /// </summary>
    private IEnumerator DoActionLockTarget()
    {
        while (true)
        {
            yield return null;

            if (targetLocked == null)
            {
                targetLocked = FindTarget();
            }
            else
            {
                if (targetLocked.activeSelf == false)
                {
                    targetLocked = null;
                }
                else
                {
                    // The kept area is the play size centred on posCam plus a 0.5 margin on each
                    // side, e.g. posCam.x = 0 and sizeOfSceneGamePlay.x = 10 keep the target while
                    // x is in [-5.5, 5.5]; at 5.6 it is dropped and a new search runs next frame.
                    if (targetLocked.transform.position.x < posCam.x - Constant.sizeOfSceneGamePlay.x / 2 - 0.5f
                    || targetLocked.transform.position.x > posCam.x + Constant.sizeOfSceneGamePlay.x / 2 + 0.5f
                    || targetLocked.transform.position.y < posCam.y - Constant.sizeOfSceneGamePlay.y / 2 - 0.5f
                    || targetLocked.transform.position.y > posCam.y + Constant.sizeOfSceneGamePlay.y / 2 + 0.5f
                    )
                    {
                        targetLocked = null;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Clearing the handle lets SetUpAutoLockTarget start a fresh loop; targetLocked is left as is,
    /// so TargetLocked keeps returning the last target.
    /// </summary>
    public void StopAutoLockTarget()
    {
        StopCoroutine(lockTargetAction);
        lockTargetAction = null;
    }
    public GameObject TargetLocked
    {
        get { return targetLocked; }
    }
    /// <summary>
    /// Find a item is nearest
    /// </summary>
    public GameObject FindTarget()
    {
        // Each enum value has its own search; any other value falls through to null.
        switch (targetType)
        {
            case TargetType.enemy:
                return FindEnemy();
            case TargetType.player:
                return FindPlayer();
            case TargetType.gold:
                return FindGold();
            case TargetType.powerUp:
                return FindPowerUp();
        }
        return null;
    }

    /// <summary>
    /// Find an enemy in view Camera 
    /// </summary>
    private GameObject FindEnemy()
    {
        // Returns null when the container is missing, its list is empty, or no enemy passes the
        // filters.
        if (GamePlayManager.instance.enemyContainer != null)
        {
            // nearest distace currently
            float distance = -1;
            // nearest index currently
            int index = -1;

            // find a enemy in view Camera and have distance nearest
            for (int i = 0; i < GamePlayManager.instance.enemyContainer.listEnemies.Count; i++)
            {
                GameObject _enemy = GamePlayManager.instance.enemyContainer.listEnemies[i];
                // Null entries, inactive objects and objects not tagged "Enemy" are skipped before
                // their position is read.
                if (_enemy != null && _enemy.activeSelf && _enemy.CompareTag("Enemy"))
                {
                    // Same rectangle as the lock loop uses, with <= and >= so items exactly on the
                    // edge count as visible.
                    if (_enemy.transform.position.x >= posCam.x - Constant.sizeOfSceneGamePlay.x / 2 - 0.5f
                        && _enemy.transform.position.x <= posCam.x + Constant.sizeOfSceneGamePlay.x / 2 + 0.5f
                        && _enemy.transform.position.y >= posCam.y - Constant.sizeOfSceneGamePlay.y / 2 - 0.5f
                        && _enemy.transform.position.y <= posCam.y + Constant.sizeOfSceneGamePlay.y / 2 + 0.5f
                        )
                    {
                        // Distance is measured from this object, ignoring z.
                        float _distance = Vector2.Distance(transform.position, _enemy.transform.position);

                        // -1 marks "nothing found yet", so the first candidate is always taken;
                        // the strict < keeps the earlier index on ties, e.g. distances 3, 2, 2
                        // pick index 1.
                        if (distance == -1)
                        {
                            index = i;
                            distance = _distance;
                        }
                        else if (_distance < distance)
                        {
                            index = i;
                            distance = _distance;
                        }

                    }
                }
            }

            // Both sentinels are set together, so either test alone would do; the winner is read
            // back from the list by its index.
            if (distance != -1 && index != -1)
            {
                return GamePlayManager.instance.enemyContainer.listEnemies[index];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns up to _num enemies where each search is centred on the previous hit, e.g. start at
    /// A, find B within _radius of A, then C within _radius of B and not equal to B. When
    /// _enemyExcept is given, that same list is used and every found enemy is appended to it.
    /// </summary>
    public List<GameObject> FindListEnemiesInArea(Vector3 _startPosition, int _num, float _radius, List<GameObject> _enemyExcept = null)
    {
        List<GameObject> _listEnemies = new List<GameObject>();
        List<GameObject> _enemyExceptTmp = new List<GameObject>();
        if (_enemyExcept != null)
        {
            _enemyExceptTmp = _enemyExcept;
        }

        // After a search fails, position and exclusions stay the same, so the remaining passes
        // find nothing as well and the result is shorter than _num.
        for (int i = 0; i < _num; i++)
        {
            GameObject _enemy = FindEnemyInArea(_startPosition, _radius, _enemyExceptTmp);
            if (_enemy != null)
            {
                _listEnemies.Add(_enemy);
                _enemyExceptTmp.Add(_enemy);
                _startPosition = _enemy.transform.position;
            }
        }
        return _listEnemies;
    }

    /// <summary>
    /// Returns the active "Enemy"-tagged object nearest to _position that is within _radius of it,
    /// inside the camera rectangle and not in _enemyExcept; null if none qualifies.
    /// </summary>
    public GameObject FindEnemyInArea(Vector3 _position, float _radius, List<GameObject> _enemyExcept)
    {
        if (GamePlayManager.instance.enemyContainer != null)
        {
            // nearest distace currently
            float distance = -1;
            // nearest index currently
            int index = -1;

            // find a enemy in view Camera and have distance nearest
            for (int i = 0; i < GamePlayManager.instance.enemyContainer.listEnemies.Count; i++)
            {
                GameObject _enemy = GamePlayManager.instance.enemyContainer.listEnemies[i];
                // This guard is needed because the distance on the next line reads the transform
                // before the other filters run.
                if (_enemy == null) continue;
                float _distance = Vector2.Distance(_position, _enemy.transform.position);
                if (_enemy != null && _enemy.activeSelf && _enemy.CompareTag("Enemy") && _distance <= _radius)
                {
                    if (_enemy.transform.position.x >= posCam.x - Constant.sizeOfSceneGamePlay.x / 2 - 0.5f
                        && _enemy.transform.position.x <= posCam.x + Constant.sizeOfSceneGamePlay.x / 2 + 0.5f
                        && _enemy.transform.position.y >= posCam.y - Constant.sizeOfSceneGamePlay.y / 2 - 0.5f
                        && _enemy.transform.position.y <= posCam.y + Constant.sizeOfSceneGamePlay.y / 2 + 0.5f
                        )
                    {

                        // A null or empty exclusion list skips the membership scan; otherwise each
                        // candidate is compared by reference against every excluded object.
                        if (_enemyExcept == null || _enemyExcept.Count == 0)
                        {
                            if (distance == -1)
                            {
                                index = i;
                                distance = _distance;
                            }
                            else if (_distance < distance)
                            {
                                index = i;
                                distance = _distance;
                            }
                        }
                        else
                        {
                            bool _enemyNotExist = true;
                            for (int j = 0; j < _enemyExcept.Count; j++)
                            {
                                if (_enemy == _enemyExcept[j])
                                {
                                    _enemyNotExist = false;
                                    break;
                                }
                            }
                            if (_enemyNotExist)
                            {
                                if (distance == -1)
                                {
                                    index = i;
                                    distance = _distance;
                                }
                                else if (_distance < distance)
                                {
                                    index = i;
                                    distance = _distance;
                                }
                            }
                        }
                    }
                }
            }

            // Index maps back to the same list that was scanned, so the nearest qualifying enemy
            // is returned.
            if (distance != -1 && index != -1)
            {
                return GamePlayManager.instance.enemyContainer.listEnemies[index];
            }
        }
        return null;
    }

    /// <summary>
    /// Find player
    /// </summary>
    private GameObject FindPlayer()
    {
        // No visibility or distance check: the puppet's object is used when present, otherwise
        // whatever GetMount returns.
        if (GamePlayManager.instance.playerManager.puppet != null)
        {
            return GamePlayManager.instance.playerManager.puppet.gameObject;
        }
        else
        {
            return GamePlayManager.instance.playerManager.GetMount();
        }
    }

    /// <summary>
    /// Find gold in view Camera 
    /// </summary>
    private GameObject FindGold()
    {
        // Same nearest-in-view search as FindEnemy, over listGold and with no tag check.
        if (GamePlayManager.instance.itemGoldContainer != null)
        {
            // nearest distace currently
            float distance = -1;
            // nearest index currently
            int index = -1;

            for (int i = 0; i < GamePlayManager.instance.itemGoldContainer.listGold.Count; i++)
            {
                // The list entry is tested for null before its transform is taken.
                if (GamePlayManager.instance.itemGoldContainer.listGold[i] != null)
                {
                    Transform _gold = GamePlayManager.instance.itemGoldContainer.listGold[i].transform;
                    if (_gold != null && _gold.gameObject.activeSelf)
                    {
                        if (_gold.position.x >= posCam.x - Constant.sizeOfSceneGamePlay.x / 2 - 0.5f
                            && _gold.position.x <= posCam.x + Constant.sizeOfSceneGamePlay.x / 2 + 0.5f
                            && _gold.position.y >= posCam.y - Constant.sizeOfSceneGamePlay.y / 2 - 0.5f
                            && _gold.position.y <= posCam.y + Constant.sizeOfSceneGamePlay.y / 2 + 0.5f
                            )
                        {
                            // Measured from this object, so the result is the gold item nearest to
                            // the searcher, not to the camera.
                            float _distance = Vector2.Distance(transform.position, _gold.position);

                            if (distance == -1)
                            {
                                index = i;
                                distance = _distance;
                            }
                            else if (_distance < distance)
                            {
                                index = i;
                                distance = _distance;
                            }

                        }
                    }
                }
            }

            if (distance != -1 && index != -1)
            {
                return GamePlayManager.instance.itemGoldContainer.listGold[index].gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Find PowerUp in view Camera 
    /// </summary>
    private GameObject FindPowerUp()
    {
        // Same nearest-in-view search as FindGold, over listPowerUp.
        if (GamePlayManager.instance.powerUpContainer != null)
        {
            // nearest distace currently
            float distance = -1;
            // nearest index currently
            int index = -1;

            for (int i = 0; i < GamePlayManager.instance.powerUpContainer.listPowerUp.Count; i++)
            {
                if (GamePlayManager.instance.powerUpContainer.listPowerUp[i] != null)
                {
                    Transform _powerUp = GamePlayManager.instance.powerUpContainer.listPowerUp[i].transform;
                    if (_powerUp != null && _powerUp.gameObject.activeSelf)
                    {
                        if (_powerUp.position.x >= posCam.x - Constant.sizeOfSceneGamePlay.x / 2 - 0.5f
                            && _powerUp.position.x <= posCam.x + Constant.sizeOfSceneGamePlay.x / 2 + 0.5f
                            && _powerUp.position.y >= posCam.y - Constant.sizeOfSceneGamePlay.y / 2 - 0.5f
                            && _powerUp.position.y <= posCam.y + Constant.sizeOfSceneGamePlay.y / 2 + 0.5f
                            )
                        {
                            // Ties keep the earlier power-up through the strict comparison below.
                            float _distance = Vector2.Distance(transform.position, _powerUp.position);

                            if (distance == -1)
                            {
                                index = i;
                                distance = _distance;
                            }
                            else if (_distance < distance)
                            {
                                index = i;
                                distance = _distance;
                            }

                        }
                    }
                }
            }

            if (distance != -1 && index != -1)
            {
                return GamePlayManager.instance.powerUpContainer.listPowerUp[index].gameObject;
            }
        }
        return null;
    }
}
