/*
 * Shows amount stars from a pool that StartRefresh grows from the prefab under this transform and
 * never shrinks. StartShow sets amount and then refreshes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class UIStarList : MonoBehaviour
{
    [Header("Setup")]
    public RectTransform panelGroupStar;
    [FormerlySerializedAs("prefabStarController")] public UIStarItem prefabStarPanel;

    [Header("Debug")]
    public int amount;
    [FormerlySerializedAs("listStarController")] public List<UIStarItem> listStarPanel;

    public void ResetAll()
    {
        for (int i = 0; i < listStarPanel.Count; i++)
        {
            listStarPanel[i].gameObject.SetActive(false);
        }
    }
    public void StartRefresh()
    {
        while (listStarPanel.Count < amount) listStarPanel.Add((UIStarItem)UIStarItem.Instantiate(prefabStarPanel, transform, false));
        for (int i = 0; i < listStarPanel.Count; i++)
        {
            // With five stars pooled and amount 3, stars 0 to 2 show and stars 3 and 4 hide.
            listStarPanel[i].gameObject.SetActive(i < amount);
        }
    }

    public void StartShow(int newAmount)
    {
        amount = newAmount;
        StartRefresh();
    }
}
