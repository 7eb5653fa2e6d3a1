/*
 * Picks which special-monster waves may appear in a session. Install rolls each configured enemy
 * type against its summon rate. Each entry that passes becomes a WaveEventInfo with a random
 * summon time and a random wave pattern from the lazily loaded monster type asset. Only entries
 * that pass are kept in listWaveEventMonster.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventSummonSpecialMonsterManager : MonoBehaviour
{
    public RandomValue timeSummonSetting;

    /// <summary>
    /// Cache for the loaded asset. NonSerialized keeps it out of saved data, so it is loaded again
    /// on first access in each run.
    /// </summary>
    [System.NonSerialized] private MonsterTypeInfo _eventMonsterType_01;
    [Space(10)] public string pathOfEventMonsterType_01;

    private bool isInstalled;

    public MonsterTypeInfo eventMonsterType_01
    {
        get
        {
            if (_eventMonsterType_01 == null)
            {
                // Loads from pathOfEventMonsterType_01 on first use. While the result is null,
                // every access tries again.
                _eventMonsterType_01 = Constant.GetAssest<MonsterTypeInfo>(pathOfEventMonsterType_01);
            }

            return _eventMonsterType_01;
        }
    }

    public List<WaveEventInfo> listWaveEventMonster { get; set; }

    public void Install(List<MonsterTrainer.TypeSpecialEnemyAppearDetail> _listTypeSpecialEnemyAppear)
    {
        if (!isInstalled)
        {
            if (_listTypeSpecialEnemyAppear != null && _listTypeSpecialEnemyAppear.Count > 0)
            {
                // Created only when the input list has entries. Otherwise the list stays null.
                listWaveEventMonster = new List<WaveEventInfo>();

                for (int i = 0; i < _listTypeSpecialEnemyAppear.Count; i++)
                {
                    WaveEventInfo _tmpInfo = new WaveEventInfo();
                    _tmpInfo.Install(this, _listTypeSpecialEnemyAppear[i].typeEnemy, _listTypeSpecialEnemyAppear[i].summonRate);

                    if (_tmpInfo.canSummon)
                    {
                        listWaveEventMonster.Add(_tmpInfo);
                    }
                }
            }

            isInstalled = true;
        }
    }
}

/// <summary>
/// One rolled special-monster wave: whether it will appear, when, and which wave controller to use.
/// </summary>
[System.Serializable]
public class WaveEventInfo
{
    public WaveController currentWaveController { get; set; }
    public float timeSummon { get; set; }
    public bool canSummon { get; set; }

    public WaveEventInfo()
    {
    }

    public WaveEventInfo(EventSummonSpecialMonsterManager _manager, IEnemyController.TypeEnemy _typeEnemy, int _summonRate)
    {
        Install(_manager, _typeEnemy, _summonRate);
    }

    public void Install(EventSummonSpecialMonsterManager _manager, IEnemyController.TypeEnemy _typeEnemy, int _summonRate)
    {
        // The roll is an integer from 0 to 99, and values above the rate fail. With a rate of 30,
        // rolls 0 to 30 pass, so 31 of the 100 values summon.
        if (Random.Range(0, 100) > _summonRate)
        {
            canSummon = false;
            currentWaveController = null;
            return;
        }

        canSummon = true;
        // The summon time is drawn between the manager's configured min and max.
        timeSummon = Random.Range(_manager.timeSummonSetting.min, _manager.timeSummonSetting.max);

        switch (_typeEnemy)
        {
            case IEnemyController.TypeEnemy.EventMonster_01:
                {
                    // Picks one pattern index below numMonsterWavePattern at random.
                    int _tmpRandomIndex = Random.Range(0, _manager.eventMonsterType_01.numMonsterWavePattern);
                    currentWaveController = _manager.eventMonsterType_01.GetMonsterWavePatternAtIndex(_tmpRandomIndex);
                }
                break;
            default:
                // Any enemy type not handled above cannot be summoned, even after a successful
                // roll.
                canSummon = false;
                currentWaveController = null;
                break;
        }
    }
}
