/*
 * Shows one starter or sale-off pack as a carousel page. SetData stores the pack, its UI info and
 * the localized price. Refresh, which must follow it, fills in the name with VIP points, the
 * background, the reward cells and the description, then starts a countdown that ticks once a
 * second. When the countdown reaches zero it calls onExpired, and the buy button passes the stored
 * pack to onClickBuy.
 */
using MonsterTrainer;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StarterPackController : ISpecialPackController
{
    public Text txtName;
    public RawImage imgBG;
    public Text txtTimeLeft;
    public Text txtPrice;
    public Text txtDescription;
    public RewardCellController rewardCellPrefab;
    public Transform rewardContainer;
    /// <summary>
    /// Cells built by the last Refresh; each Refresh destroys them and builds them again.
    /// </summary>
    public List<RewardCellController> rewardCells;

    private SpecialPackUI uiInfo;
    private WSSpecialPack specialPack;
    private string price;

    public override void SetData(SpecialPackUI uiInfo, WSSpecialPack specialPack, string price)
    {
        this.uiInfo = uiInfo;
        this.specialPack = specialPack;
        this.price = price;
    }
    public override void Refresh()
    {
        int vipPoint = 0;
        // VIP points appear in the name rather than as a reward cell, and a pack without them
        // shows 0.
        StackableItemData vipPointItem = specialPack.rewards.Find(x => x.infoId == ItemInfo.ItemID.vipPoint);
        if (vipPointItem != null)
        {
            vipPoint = vipPointItem.quantity;
        }
        txtName.text = uiInfo.myName + " " + string.Format(I2.Loc.LocalizationManager.GetTermTranslation("UI/VipPoint1"), vipPoint);
        imgBG.texture = uiInfo.background.texture;
        txtPrice.text = price;
        // The stored background shows first and is replaced only if the download returns a
        // texture.
        if (!string.IsNullOrEmpty(specialPack.backgroundUrl))
        {
            WebserviceHelper.Instance.GetImage(specialPack.backgroundUrl, (obj) =>
            {
                if (obj != null)
                {
                    this.imgBG.texture = obj;
                }
            });
        }
        if (rewardCells != null)
        {
            for (int i = 0; i < rewardCells.Count; i++)
            {
                Destroy(rewardCells[i].gameObject);
            }
            rewardCells.Clear();
        }
        else
        {
            rewardCells = new List<RewardCellController>();
        }
        // Counts rewards other than VIP points to choose the layout. With exactly one, its
        // quantity goes into the description and the cell shows 0; with any other count the
        // description is hidden and each cell shows its own quantity.
        int totalNotVipPoint = 0;
        for (int i = 0; i < specialPack.rewards.Count; i++)
        {
            if (specialPack.rewards[i].infoId == ItemInfo.ItemID.vipPoint)
            {
                continue;
            }
            totalNotVipPoint++;
        }
        if (totalNotVipPoint == 1)
        {
            txtDescription.gameObject.SetActive(true);
            for (int i = 0; i < specialPack.rewards.Count; i++)
            {
                if (specialPack.rewards[i].infoId == ItemInfo.ItemID.vipPoint)
                {
                    continue;
                }
                RewardCellController rewardCell = Instantiate(rewardCellPrefab);
                rewardCell.transform.SetParent(rewardContainer, false);
                rewardCell.transform.localScale = Vector3.one;
                ItemInfo item = specialPack.rewards[i].myInfo;
                rewardCell.SetData(item.icon, item.myName, item.description, 0, RewardCellController.Type.iconNormal);
                txtDescription.text = string.Format(uiInfo.description, specialPack.rewards[i].quantity);
                rewardCells.Add(rewardCell);
            }
        }
        else
        {
            txtDescription.gameObject.SetActive(false);
            for (int i = 0; i < specialPack.rewards.Count; i++)
            {
                if (specialPack.rewards[i].infoId == ItemInfo.ItemID.vipPoint)
                {
                    continue;
                }
                RewardCellController rewardCell = Instantiate(rewardCellPrefab);
                rewardCell.transform.SetParent(rewardContainer, false);
                rewardCell.transform.localScale = Vector3.one;
                ItemInfo item = specialPack.rewards[i].myInfo;
                rewardCell.SetData(item.icon, item.myName, item.description, specialPack.rewards[i].quantity, RewardCellController.Type.iconNormal);
                rewardCells.Add(rewardCell);
            }
        }

        StartCoroutine(CountdownTimeLeft());
    }
    public IEnumerator CountdownTimeLeft()
    {
        while (true)
        {
            // The time left is computed from the expire time on every tick, so a late tick still
            // shows the right value; the format term receives days, hours, minutes and seconds in
            // that order.
            TimeSpan time = specialPack.expireTime.Subtract(DateTime.Now);
            if (time > TimeSpan.Zero)
            {
                txtTimeLeft.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("UI/timeCountdown"), time.Days, time.Hours, time.Minutes, time.Seconds);
            }
            else
            {
                break;
            }
            yield return Yielders.Get(1f);
        }
        // A pack that has already expired when Refresh runs reaches this point on the first pass
        // and calls onExpired straight away.
        txtTimeLeft.text = string.Empty;
        if (onExpired != null)
        {
            onExpired();
        }
    }
    public void OnClickBuy()
    {
        if (onClickBuy != null)
        {
            onClickBuy(specialPack);
        }
    }
}
