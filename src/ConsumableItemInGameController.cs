/*
 * Runs the shop button for one consumable item in the in-game item panel. Awake looks up the
 * item's info by type. Start sets the purchase cap (except in Tutorial mode) and picks which
 * overlay to show: the max label, the free label or the price. Each click charges gold or diamond
 * through DataManager, logs diamond spending to the Facebook SDK and XCTManager, then raises the
 * quantity and asks the owning panel to redraw the currency totals. The panel's SetData later
 * reads the final quantity.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using System.Collections.Generic;
using Facebook.Unity;

public class ConsumableItemInGameController : MonoBehaviour {
    /// <summary>
    /// Must be set in the Inspector, because Awake resolves the item info from it.
    /// </summary>
    public ConsumableItemInfo.Type myType;
    ConsumableItemInfo myInfo;

    public ConsumableItemPanelInGameController myPanelManager;

    /// <summary>
    /// When true, no price check or deduction is made and the free label replaces the price
    /// overlay.
    /// </summary>
    public bool forFree;//True = Không tinh tiền
    public Button btnBuy;
    public GameObject panelPriceInfo;
    public GameObject panelTxtMax;
    public GameObject panelTxtFree;
    public Text txtPrice;
    public Text txtQuantity;

    /// <summary>
    /// Starts at 0 unless set by other code; one is added per successful purchase.
    /// </summary>
    int _quantity;
    public int quantity { get { return _quantity; } set { _quantity = value; } }
    /// <summary>
    /// A negative cap means unlimited. Outside Tutorial, Start overwrites the Inspector value with
    /// the item info's cap.
    /// </summary>
    public int quantityMax;

    bool _canPressBtnBuy = false;
    /// <summary>
    /// The setter copies every value straight onto btnBuy.interactable, so the panel's Hide can
    /// lock all buttons through this property.
    /// </summary>
    public bool canPressBtnBuy {
        get { return _canPressBtnBuy; }
        set {
            _canPressBtnBuy = value;
            if(_canPressBtnBuy) {
                btnBuy.interactable = true;
            }
            else {
                btnBuy.interactable = false;
            }
        }
    }

    void Awake()
    {
        //Lấy ra item để hiển thị
        myInfo = GameInformation.instance.GetConsumableItemInfo(myType);
    }

    void Start()
    {
        // In Tutorial mode the Inspector cap is kept, so a scene can limit purchases itself.
        if (GameSetting.gamePlayMode != GameSetting.GamePlayMode.Tutorial)
        {
            quantityMax = myInfo.quantityMax;
        }

        txtQuantity.text = quantity.ToString();
        panelTxtFree.SetActive(false);

        // For example, with a cap of 3 and quantity 3, the max label is shown and buying is
        // disabled. With a cap of 0, a starting quantity of 0 already counts as full.
        if (quantityMax >= 0) {
            if (quantity >= quantityMax) {
                panelPriceInfo.SetActive(false);
                panelTxtMax.SetActive(true);
                canPressBtnBuy = false;
            }
            else {
                panelTxtMax.SetActive(false);
                canPressBtnBuy = true;
                if (forFree == true) {
                    panelTxtFree.SetActive(true);
                    panelPriceInfo.SetActive(false);
                }
                else {
                    panelTxtFree.SetActive(false);
                    panelPriceInfo.SetActive(true);
                }
            }
        }
        else {
            panelTxtMax.SetActive(false);
            canPressBtnBuy = true;
            if (forFree == true) {
                panelTxtFree.SetActive(true);
                panelPriceInfo.SetActive(false);
            }
            else {
                panelTxtFree.SetActive(false);
                panelPriceInfo.SetActive(true);
            }
        }
    }

	//Method
    public void onButtonBuyClicked() {
        // Only positive caps are checked here. A zero cap is stopped by the canPressBtnBuy check
        // below, because Start disabled the button for it.
        if (quantityMax > 0) {
            if (quantity >= quantityMax) {//Trường hợp đã đạt max, hiển thị rồi mà người chơi vẫn bấm vào nút này -> không xử lý gì.
                return;
            }
        }

        //Bat buoc phai toi day
        if (canPressBtnBuy == false) {
            return;
        }

        if (forFree == false) {
            switch (myInfo.priceInfo.currency) {
                case PriceInfo.Currency.diamond:
                    // Balance is checked before anything changes. If it is short, a localized
                    // toast is shown and quantity stays the same.
                    if (DataManager.Instance.playerData.diamond < myInfo.priceInfo.price) {
                        PopupManager.Instance.CreateToast(LocalizationManager.GetTermTranslation("GamePlay/ConsumableItem_NotEnoughDiamond"));
                        return;
                    }

                    DataManager.Instance.playerData.diamond -= myInfo.priceInfo.price;//Mua thành công -> Trừ tiền

                    //Log Event theo dõi người chơi dùng Diamond vào việc gì
                    if (FB.IsInitialized == true) {
                        var from_level = new Dictionary<string, object>();
                        from_level["fb_description"] = "Buy Consumable Item";
                        from_level["Amount"] = myInfo.priceInfo.price;
                        FB.LogAppEvent(
                                "fb_mobile_spent_credits",
                                (float)myInfo.priceInfo.price,
                                from_level
                            );
                    }

                    // The same spend is reported to XCTManager when it exists, with the price
                    // converted to a string.
                    if (XCTManager.Instance != null) {
                        var parameters = new Dictionary<string, string>();
                        parameters["af_content_type"] = "Buy Consumable Item";
                        parameters["af_price"] = myInfo.priceInfo.price.ToString();
                        XCTManager.Instance.TrackRichEvent("af_spent_credits", parameters);
                    }
                    break;
                case PriceInfo.Currency.gold:
                    if (DataManager.Instance.playerData.gold < myInfo.priceInfo.price) {
                        PopupManager.Instance.CreateToast(LocalizationManager.GetTermTranslation("GamePlay/ConsumableItem_NotEnoughGold"));
                        return;
                    }

                    DataManager.Instance.playerData.gold -= myInfo.priceInfo.price;//Mua thành công -> Trừ tiền
                    break;
            }
        }

        //Mua thành công
        quantity += 1;
        txtQuantity.text = quantity.ToString();
        // The owning panel redraws the gold and diamond texts so the lowered balance shows right
        // away.
        myPanelManager.RefreshGoldInfo();

        // For example, with a cap of 2, a purchase that brings quantity from 1 to 2 hides the free
        // or price overlay, shows the max label and locks the button.
        if (quantityMax >= 0) {
            //Hết lượt mua
            if (quantity >= quantityMax) {
                if (forFree == true) {
                    panelTxtFree.SetActive(false);
                }
                else {
                    panelPriceInfo.SetActive(false);
                }
                panelTxtMax.SetActive(true);
                canPressBtnBuy = false;
            }
        }
    }
}
