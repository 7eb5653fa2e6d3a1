/*
 * Builds the collected-rewards list once and then reveals it entry by entry. Install instantiates
 * one prefab per reward under content, fills it through its controller, hides the entry's first
 * child and records the entry in listItemsCreated. Show then runs DoActionShow, which turns those
 * children back on one at a time with a sound. The empty-list label is shown only when nothing was
 * created, and isInstalled makes later Install calls do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelItemCollectedController : MonoBehaviour
{
    #region Setup

    public Transform panelTextEmpty;

    public GameObject itemCollectedPrefab;
    public GameObject itemEventCollectedPrefab;
    public GameObject eggCollectedPrefab;
    public GameObject goldCollectedPrefab;

    private List<ItemData> listItemCollected;
    private List<GameObject> listItemsCreated;

    public Transform content;

    /// <summary>
    /// Set by either Install. Later Install calls are ignored, and Show does nothing until this is
    /// true.
    /// </summary>
    bool isInstalled;

    #endregion

    public void Install(List<ItemData> _listItemCollected)
    {
        if (!isInstalled)
        {
            listItemCollected = _listItemCollected;
            listItemsCreated = new List<GameObject>();

            if (listItemCollected != null && listItemCollected.Count > 0)
            {
                for (int i = 0; i < listItemCollected.Count; i++)
                {
                    ItemCollectedController item = Instantiate(itemCollectedPrefab).GetComponent<ItemCollectedController>();
                    item.transform.SetParent(content, false);

                    Sprite icon = listItemCollected[i].myInfo.icon;
                    // -1 marks a non-stackable item so its count label stays empty; only an exact
                    // StackableItemData type, not a subclass, gets a quantity.
                    int quantity = -1;

                    if (listItemCollected[i].GetType() == typeof(StackableItemData))
                    {
                        quantity = ((StackableItemData)listItemCollected[i]).quantity;
                    }

                    item.Set(icon, quantity);
                    listItemsCreated.Add(item.gameObject);

                    // The first child stays hidden until DoActionShow reveals it.
                    item.gameObject.transform.GetChild(0).gameObject.SetActive(false);
                }
            }

            if (listItemsCreated != null && listItemsCreated.Count > 0)
            {
                panelTextEmpty.gameObject.SetActive(false);
            }
            else
            {
                panelTextEmpty.gameObject.SetActive(true);
            }

            isInstalled = true;
        }
    }

    /// <summary>
    /// Works like the list-only Install, then appends an egg entry, a gold entry and an event item
    /// entry in that order, each only when its amount calls for one.
    /// </summary>
    public void Install(int _eggCollected, bool _isFullEgg, int _goldCollected, int _goldCollectedBonus, int _itemEventCollected, List<ItemData> _listItemCollected)
    {
        if (!isInstalled)
        {
            listItemCollected = _listItemCollected;
            listItemsCreated = new List<GameObject>();

            if (listItemCollected != null && listItemCollected.Count > 0)
            {
                for (int i = 0; i < listItemCollected.Count; i++)
                {
                    ItemCollectedController item = Instantiate(itemCollectedPrefab).GetComponent<ItemCollectedController>();
                    item.transform.SetParent(content, false);

                    Sprite icon = listItemCollected[i].myInfo.icon;
                    int quantity = -1;

                    if (listItemCollected[i].GetType() == typeof(StackableItemData))
                    {
                        quantity = ((StackableItemData)listItemCollected[i]).quantity;
                    }

                    item.Set(icon, quantity);
                    listItemsCreated.Add(item.gameObject);

                    item.gameObject.transform.GetChild(0).gameObject.SetActive(false);
                }
            }

            // Only an egg count of exactly 1 creates an entry; 0 adds nothing, and any other value
            // logs an error instead.
            if (_eggCollected == 1)
            {
                EggCollectedController egg = Instantiate(eggCollectedPrefab).GetComponent<EggCollectedController>();
                egg.transform.SetParent(content, false);

                egg.Set(_isFullEgg);
                listItemsCreated.Add(egg.gameObject);

                egg.gameObject.transform.GetChild(0).gameObject.SetActive(false);
            }
            else if (_eggCollected != 0)
            {
                Debug.LogError("Số lượng truyền vào sai : " + _eggCollected);
            }

            // Gold appears only when the amount is above zero, so a bonus with no gold shows
            // nothing.
            if (_goldCollected > 0)
            {
                GoldCollectedController gold = Instantiate(goldCollectedPrefab).GetComponent<GoldCollectedController>();
                gold.transform.SetParent(content, false);

                gold.Set(_goldCollected, _goldCollectedBonus);
                listItemsCreated.Add(gold.gameObject);

                gold.gameObject.transform.GetChild(0).gameObject.SetActive(false);
            }

            if (_itemEventCollected > 0)
            {
                ItemEventCollectedController item = Instantiate(itemEventCollectedPrefab).GetComponent<ItemEventCollectedController>();
                item.transform.SetParent(content, false);

                // Event items never show a bonus line.
                item.Set(_itemEventCollected, 0);
                listItemsCreated.Add(item.gameObject);

                item.gameObject.transform.GetChild(0).gameObject.SetActive(false);
            }

            // listItemsCreated is never null at this point, so only its count decides whether the
            // empty label shows.
            if (listItemsCreated != null && listItemsCreated.Count > 0)
            {
                panelTextEmpty.gameObject.SetActive(false);
            }
            else
            {
                panelTextEmpty.gameObject.SetActive(true);
            }

            isInstalled = true;
        }
    }

    public Coroutine Show()
    {
        // Returns null before installation, so a caller yielding on it simply continues on the
        // next frame.
        if (!isInstalled)
            return null;

        return StartCoroutine(DoActionShow());
    }

    IEnumerator DoActionShow()
    {
        if (!isInstalled)
            yield break;

        for (int i = 0; i < listItemsCreated.Count; i++)
        {
            // Entries appear in creation order, each with the reward sound, with
            // Yielders.Get(0.2f) yielded between them.
            listItemsCreated[i].transform.GetChild(0).gameObject.SetActive(true);
            AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.soundRewardAppear);

            yield return Yielders.Get(0.2f);
        }

        yield return null;
    }
}
