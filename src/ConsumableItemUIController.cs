/*
 * A shop slot for one consumable item. Init stores the item info, looks up the matching detail
 * record by item type to get the owned quantity, and shows the icon and count. The parent panel
 * listens through onTouch, which fires only while the slot is not disabled; disabling dims the
 * slot and clears its focus. Buy checks the player's gold or diamond balance against the price,
 * then asks the web service for one unit. On success it copies gold and quantity from the
 * response, subtracts the diamond price locally, refreshes the count, and records a mission step
 * before reporting to the caller.
 */
using System;
using MonsterTrainer;
using UnityEngine;
using UnityEngine.UI;

public class ConsumableItemUIController : MonoBehaviour
{
    public Image imgIcon;
    public Image imgFocus;
    public Text txtQuantity;
    public CanvasGroup myCanvasGroup;

    public Action<ConsumableItemUIController> onTouch;

    /// <summary>
    /// Changed only through SetDisable and SetEnable, which return early when the slot is already
    /// in the requested state.
    /// </summary>
    bool isDisable;
    ConsumableItemInfo myInfo;
    ConsumableItemDetail myDetail;

    private void OnEnable()
    {
        // Before Init, myInfo is null and there is nothing to show. After Init, re-enabling
        // reloads the count, since a purchase may have changed the quantity while the slot was
        // hidden.
        if (myInfo == null) return;
        RefreshItemQuantity();
    }

    public void Init(ConsumableItemInfo _myInfo)
    {
        myInfo = _myInfo;
        // RefreshItem and the success path of Buy both read this record, so Init must run before
        // either of them.
        myDetail = DataManager.Instance.consumableItemData.GetDetail(myInfo.myType);
        RefreshItem();
    }

    void RefreshItem()
    {
        if (myInfo == null) return;
        if (myDetail == null) return;

        {
            imgIcon.sprite = myInfo.sprite;
            txtQuantity.text = myDetail.quantity.ToString();
        }
    }

    // Chỉ Refresh Item Quantity. Khi mua, thao tác TouchEvent, nó chỉ tốn thời gian Refresh Quantity
    void RefreshItemQuantity()
    {
        if (myDetail == null) return;

        {
            txtQuantity.text = myDetail.quantity.ToString();
        }
    }

    public ConsumableItemInfo GetMyInfo()
    {
        return myInfo;
    }

    public ConsumableItemDetail GetMyDetail()
    {
        return myDetail;
    }

    public void SetFocus()
    {
        imgFocus.gameObject.SetActive(true);
    }

    public void SetNonFocus()
    {
        imgFocus.gameObject.SetActive(false);
    }

    public bool IsDisable()
    {
        return isDisable;
    }

    public void SetDisable()
    {
        if (isDisable) return;

        this.SetNonFocus();
        // Half alpha marks the slot as unavailable. CallEventOnTouch shows a toast instead of
        // firing onTouch while the slot is in this state.
        myCanvasGroup.alpha = 0.5f;

        this.isDisable = true;
    }

    public void SetEnable()
    {
        if (isDisable == false) return;

        myCanvasGroup.alpha = 1f;

        this.isDisable = false;
    }

    public void CallEventOnTouch()
    {
        if (isDisable)
        {
            PopupManager.Instance.CreateToast("Item is not available");
            return;
        }
        if (onTouch != null) onTouch(this);
    }

    public enum BuyConsumableItemError { Unknown, NotEnoughGold, NotEnoughDiamond }

    public void Buy(Action<bool, BuyConsumableItemError> _result = null)
    {
        if (myInfo == null)
        {
            if (_result != null) _result(false, BuyConsumableItemError.Unknown);
            return;
        }

        bool hasEnoughMoneyToBuyThisItem = false;
        // Each currency is checked against its own balance. For example, a gold price of 100 with
        // 80 gold leaves the flag false.
        if ((myInfo.priceInfo.currency == PriceInfo.Currency.gold && DataManager.Instance.playerData.gold >= myInfo.priceInfo.price)
            || (myInfo.priceInfo.currency == PriceInfo.Currency.diamond && DataManager.Instance.playerData.diamond >= myInfo.priceInfo.price))
            hasEnoughMoneyToBuyThisItem = true;

        if (hasEnoughMoneyToBuyThisItem == false)
        {
            if (myInfo.priceInfo.currency == PriceInfo.Currency.gold)
            { if (_result != null) _result(false, BuyConsumableItemError.NotEnoughGold); }
            else if (myInfo.priceInfo.currency == PriceInfo.Currency.diamond)
            { if (_result != null) _result(false, BuyConsumableItemError.NotEnoughDiamond); }
            return;
        }

        // The loading overlay stays up until the server callback hides it, whatever the outcome.
        LoadingCanvas.Instance.Show();
        WebserviceHelper.Instance.BuyConsumableItem(myInfo.myType, 1, (success, error, response) =>
        {
            LoadingCanvas.Instance.Hide();

            if (success == true)
            {
                // On a type mismatch the method logs and returns before any data changes, and
                // _result is not invoked.
                if (myDetail.type != response.consumableItem.type) { Debug.LogError("Sever trả về Type của Item sai!"); return; }
                // Gold is replaced with the server's value, while diamond is reduced locally by
                // the price.
                DataManager.Instance.playerData.gold = response.gold;
                if (myInfo.priceInfo.currency == PriceInfo.Currency.diamond) DataManager.Instance.playerData.diamond -= myInfo.priceInfo.price;

                myDetail.quantity = response.consumableItem.quantity;
                this.RefreshItemQuantity();

                // Record Log.
                // Mission Data - Mua bất kỳ Item nào trong Shop
                DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.BuyConsumableItem, 1);

                if (_result != null) _result(true, BuyConsumableItemError.Unknown);
                return;
            }

            // On failure the server's message is shown in a popup, and the callback is not
            // invoked.
            if (error != null)
            {
                PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk, null);
            }
        });
    }
}
