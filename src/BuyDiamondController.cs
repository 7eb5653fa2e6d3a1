/*
 * Fills the diamond shop tab from a cash-shop response and starts a store purchase when a pack is
 * bought. UI slot i is tied to a product id by IndexToProductId. The numbers each special pack
 * displays come from its reward list: the VIP-point reward quantity and the diamond reward
 * quantity. Buying shows a confirmation dialog, then hands the product id to the CashShopManager
 * in test or real form depending on GameSetting.gameMode.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyDiamondController : MonoBehaviour
{
    public CashShopManager cashShop;
    public Text[] prices;
    public Text[] vipPoints;
    public Text[] diamondCosts;
    private int packageIndex;
    public MonsterTrainer.WSGetCashShopDataResponse response;

    public void RefreshData()
    {
        if (response != null) {
            int tmpLocalPrice = 0;
            // vipPoints and diamondCosts are filled in separate passes; a slot whose product id
            // has no special pack is left as it is.
            for (int i = 0; i < vipPoints.Length; i++)
            {
                string productId = IndexToProductId(i);

                MonsterTrainer.WSSpecialPack specialPack = response.specialPacks.Find(x => x.packageId == productId);
                if(specialPack != null) {
                    StackableItemData vipPointData = specialPack.rewards.Find(x => x.infoId == ItemInfo.ItemID.vipPoint);
                    tmpLocalPrice = vipPointData.quantity;
                    // The VIP-point count is inserted into the localized UI/VipPoint format
                    // string.
                    vipPoints[i].text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("UI/VipPoint"), tmpLocalPrice);
                }
            }

            int tmpdDiamondCost = 0;
            for (int i = 0; i < diamondCosts.Length; i++)
            {
                string productId = IndexToProductId(i);

                MonsterTrainer.WSSpecialPack specialPack = response.specialPacks.Find(x => x.packageId == productId);
                if (specialPack != null) {
                    StackableItemData diamond = specialPack.rewards.Find(x => x.infoId == ItemInfo.ItemID.diamond);
                    tmpdDiamondCost = diamond.quantity;
                    diamondCosts[i].text = Constant.convertMoneyToLocalLocale(tmpdDiamondCost);
                }
            }
        }
    }

    public void OnButtonBuyClickedAtIndex(int index)
    {
        string productId = IndexToProductId(index);
        MonsterTrainer.WSSpecialPack specialPack = response.specialPacks.Find(x => x.packageId == productId);
        int diamond = specialPack.rewards.Find(x => x.infoId == ItemInfo.ItemID.diamond).quantity;

        // The dialog shows the pack's diamond reward; the purchase only starts if the player
        // confirms.
        PopupManager.Instance.CreatePopupDialog(Constant.kWarning, string.Format(I2.Loc.LocalizationManager.GetTermTranslation("Error/BuyDiamond"), diamond), Constant.kOk, Constant.kCancel, () =>
            {
                // Saving on ApplicationManager is switched off before the purchase request is
                // handed to the cash shop.
                ApplicationManager.instance.enableSave = false;
                packageIndex = index;
                if (GameSetting.gameMode == GameSetting.GameMode.test)
                {
                    cashShop.BuyProductIdTest(productId);
                }
                else
                    cashShop.BuyProductID(productId);
            }, null, true);
    }

    /// <summary>
    /// Maps slots 0 to 5 to six fixed store product ids. Any other index, including a negative one,
    /// returns the same id as slot 0, because of the initial value and the empty default case.
    /// </summary>
    public string IndexToProductId(int index)
    {
        string productId = "co.drasato.quadevia.pack1";

        switch (index)
        {
            case 0:
                productId = "co.drasato.quadevia.pack1";
                break;
            case 1:
                productId = "co.drasato.quadevia.pack2";
                break;
            case 2:
                productId = "co.drasato.quadevia.pack3";
                break;
            case 3:
                productId = "co.drasato.quadevia.pack4";
                break;
            case 4:
                productId = "co.drasato.quadevia.pack5";
                break;
            case 5:
                productId = "co.drasato.quadevia.pack6";
                break;
            default:
                break;
        }

        return productId;
    }
}
