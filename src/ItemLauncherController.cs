/*
 * Throws dropped items from this object's position on a timer. SetUpThrowItem starts one
 * coroutine, and on each tick with canThrow set it rolls a count from numItemCanDrop, asks the
 * game's ItemManager to spawn that many weighted picks from listItemCanDrop, then waits timeDelay
 * seconds.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ItemGoldCanDropInfo
{
    public GameObject prefab;
    public float baseWeight;
    public float ratioValueBonusPerHpLevel;

    private float additionalValue;
    /// <summary>
    /// With ratio 0.5 and level 3 the extra weight is 0.5 * (3 - 1) = 1; level 1 or below adds
    /// none.
    /// </summary>
    public void Init(int _hpLevel)
    {
        if (_hpLevel <= 0)
            additionalValue = 0;
        else
            additionalValue = ratioValueBonusPerHpLevel * (_hpLevel - 1);
    }

    public float weight
    {
        get
        {
            var res = baseWeight + additionalValue;
            return res;
        }
    }
}

public class ItemLauncherController : MonoBehaviour
{
    [Range(0, 1)]
    public float itemDropRate;
    public List<ItemTypeDrop> listItemCanDrop;
    public RandomValue numItemCanDrop;
    IEnumerator actionThrowItem;
    public float timeDelay;
    public bool canThrow = true;
    public int countThrow;
    public bool startOnAwake;

    void Start()
    {
        if (startOnAwake)
            SetUpThrowItem();
    }

    void Awake()
    {
        actionThrowItem = null;
    }

    public void SetUpThrowItem()
    {
        // The stored coroutine is never cleared, so once it has started, even after it finishes,
        // later calls start nothing.
        if (actionThrowItem == null)
        {
            actionThrowItem = DoActionThrowItem();
            StartCoroutine(actionThrowItem);
        }
    }

    private System.Collections.IEnumerator DoActionThrowItem()
    {
        var _tmpCountThrow = 0;
        while (true)
        {
            if (canThrow)
            {
                if (listItemCanDrop != null && listItemCanDrop.Count > 0)
                {
                    if (numItemCanDrop.min <= numItemCanDrop.max)
                    {
                        // Unity's integer Random.Range excludes max, so min 1 and max 3 gives 1 or
                        // 2; a roll of 0 throws nothing this tick.
                        var _numItemDrop = Random.Range((int)numItemCanDrop.min, (int)numItemCanDrop.max);
                        if (_numItemDrop == 1)
                        {
                            AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.throwItem);
                            GamePlayManager.instance.itemManager.CreateItem(listItemCanDrop, transform.position, Vector3.zero);
                        }
                        else if (_numItemDrop > 1)
                        {
                            AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.throwItem);
                            GamePlayManager.instance.itemManager.CreateItems(listItemCanDrop, _numItemDrop, transform.position);
                        }
                    }
                }

                // A value of -1 means endless, and 0 still allows one tick. Otherwise only ticks
                // with canThrow set are counted, and the loop exits after the last throw without a
                // final wait.
                if (countThrow != -1)
                {
                    _tmpCountThrow += 1;
                    if (_tmpCountThrow >= countThrow)
                        break;
                }
            }

            yield return Yielders.Get(timeDelay);
        }
    }
}

[System.Serializable]
public class ItemTypeDrop
{
    public GameObject item;
    public float weight;
}
