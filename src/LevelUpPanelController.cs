/*
 * Shows a level-up panel. Init rebuilds one reward cell per reward, registers the back key and
 * tweens the panel in. Closing removes the back-key callback, fires onPanelWillDissappear and
 * tweens out. It then deactivates the panel and fires onClosed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpPanelController : MonoBehaviour
{
    public RectTransform panelContents;
    public Image imageBackground;
    public Button buttonBack;
    public Text txtLevel;
    public RewardCellController rewardCellPrefab;
    public Transform rewardContainer;

    [NonSerialized]
    public List<RewardCellController> rewardCells = new List<RewardCellController>();
    [NonSerialized]
    public Action onPanelWillDissappear;
    [NonSerialized]
    public Action onClosed;

    public void Init(int level, List<StackableItemData> rewards)
    {
        txtLevel.text = level.ToString();
        // Cells from an earlier Init are destroyed first, so repeated shows do not pile up
        // rewards. A null list shows no rewards.
        for (int i = 0; i < rewardCells.Count; i++)
        {
            Destroy(rewardCells[i].gameObject);
        }
        rewardCells.Clear();
        if (rewards != null)
        {
            for (int i = 0; i < rewards.Count; i++)
            {
                RewardCellController cell = Instantiate(rewardCellPrefab, rewardContainer, false);
                cell.SetData(rewards[i]);
                cell.gameObject.SetActive(true);
                rewardCells.Add(cell);
            }
        }
        gameObject.SetActive(true);
        // The back key leads to the same close path as the button, and closing removes this
        // registration again.
        PressBackKeyController.instance.RegisterNewCallback(OnButtonCloseClicked);
        StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack));
    }

    public void OnButtonCloseClicked()
    {
        PressBackKeyController.instance.RemoveCurrentCallback();
        if (onPanelWillDissappear != null)
        {
            onPanelWillDissappear();
        }
        // Deactivation and onClosed wait for the hide tween to finish, whereas
        // onPanelWillDissappear fires before the tween starts.
        StartCoroutine(CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack, () =>
        {
            gameObject.SetActive(false);
            if (onClosed != null)
            {
                onClosed();
            }
        }));
    }
}
