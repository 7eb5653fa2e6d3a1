/*
 * Shows one weekly pack as a carousel page. Refresh, called after SetData, fills in the price, the
 * name with VIP points, the background, a diamond reward cell, and a description built from the
 * diamond quantity and the duration. While the expire time lies ahead, the buy button is disabled
 * and a countdown runs; at expiry the button is enabled again and onExpired fires.
 */
using DG.Tweening;
using MonsterTrainer;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeeklyPackController : ISpecialPackController
{
    public Text txtName;
    public RawImage imgBG;
    public Text txtTimeLeft;
    public Text txtDescription;
    public Button btnBuy;
    public Text txtPrice;
    public Sprite sprWeeklyPack1;
    public Sprite sprWeeklyPack2;
    public RewardCellController rewardCell;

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
        // A diamond reward is required, because its quantity and info are read directly below.
        StackableItemData itemDiamond = specialPack.rewards.Find(x => x.infoId == ItemInfo.ItemID.diamond);
        txtPrice.text = price;
        txtDescription.text = string.Format(uiInfo.description, itemDiamond.quantity, specialPack.durationInDays);        
        int vipPoint = 0;
        StackableItemData itemVipPoint = specialPack.rewards.Find(x => x.infoId == ItemInfo.ItemID.vipPoint);
        if (itemVipPoint != null)
        {
            vipPoint = itemVipPoint.quantity;
        }
        txtName.text = uiInfo.myName + " " + string.Format(I2.Loc.LocalizationManager.GetTermTranslation("UI/VipPoint1"), vipPoint);
        imgBG.texture = uiInfo.background.texture;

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
        
        ItemInfo diamondInfo = itemDiamond.myInfo;
        // The icon is the first sprite when the package id equals this literal and the second
        // sprite for any other id; the cell shows no quantity.
        rewardCell.SetData(uiInfo.packageId == "co.drasato.quadevia.weeklypack1" ? sprWeeklyPack1 : sprWeeklyPack2, 
            diamondInfo.myName, diamondInfo.description, 0, RewardCellController.Type.iconNormal);
        // A future expire time disables buying until that moment, and a past one leaves buying
        // open with no countdown.
        if(specialPack.expireTime.CompareTo(System.DateTime.Now) > 0)
        {
            StartCoroutine(CountdownTimeLeft());
            btnBuy.interactable = false;
        }
        else
        {
            btnBuy.interactable = true;
            txtTimeLeft.text = string.Empty;
        }
    }
    public IEnumerator CountdownTimeLeft()
    {        
        while(true)
        {
            TimeSpan time = specialPack.expireTime.Subtract(System.DateTime.Now);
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
        // Enables buying again when the countdown ends, then lets the owner rebuild through
        // onExpired.
        btnBuy.interactable = true;
        txtTimeLeft.text = string.Empty;
        if (onExpired != null)
        {
            onExpired();
        }
    }
    public void OnClickBuy()
    {
        if(onClickBuy != null)
        {
            onClickBuy(specialPack);
        }
    }
}
