/*
 * Fills the gold-pack shop tab from a cash-shop response and runs the diamond-to-gold exchange
 * when a pack's buy button is pressed. The response field must be set before RefreshData or a buy
 * click. UI slot i is matched to the gold pack whose packageId equals i. A buy click checks the
 * local diamond balance, asks for confirmation and calls the exchange web service. On success it
 * logs analytics events, plays a sound and copies the server's new diamond and gold totals into
 * the player data.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyCoinController : PanelController
{
    public CashShopManager cashShop;
    public Text[] txtCoin;
    public Text[] txtDiamondCosts;
    public MonsterTrainer.WSGetCashShopDataResponse response;

    public void RefreshData ()
    {
        // Without a response nothing is written, so the labels keep whatever text they already
        // had.
        if(response != null) {
            for (int i = 0; i < txtCoin.Length; i++)
            {
                // Slot i shows the gold pack with packageId i; a slot with no matching pack is
                // left unchanged.
                int packageId = i;

                MonsterTrainer.WSGoldPack goldPack = response.goldPacks.Find(x => x.packageId == packageId);
                if (goldPack != null)
                {
                    txtCoin[i].text = Constant.convertMoneyToLocalLocale(goldPack.gold);
                }
            }
            // A second pass over the same packs fills the diamond price labels, so txtCoin and
            // txtDiamondCosts may have different lengths.
            for (int i = 0; i < txtDiamondCosts.Length; i++)
            {
                int packageId = i;

                MonsterTrainer.WSGoldPack goldPack = response.goldPacks.Find(x => x.packageId == packageId);
                if (goldPack != null) {
                    txtDiamondCosts[i].text = Constant.convertMoneyToLocalLocale(goldPack.diamond);
                }
            }
        }
    }

    public void OnButtonBuyClickedAtIndex(int index)
    {
        int coin = 0;
        int diamondNeeded = 0;
        MonsterTrainer.WSGoldPack goldPack = response.goldPacks.Find(x => x.packageId == index);
        coin = goldPack.gold;
        diamondNeeded = goldPack.diamond;

        // For integers this is diamond >= diamondNeeded: with 50 diamonds and a 50-diamond pack,
        // 50 > 49 passes.
        if (DataManager.Instance.playerData.diamond > diamondNeeded - 1)
        {
            PopupManager.Instance.CreatePopupDialog(Constant.kWarning, string.Format(I2.Loc.LocalizationManager.GetTermTranslation("Error/ExchangeDiamondToGold"), diamondNeeded, coin), Constant.kOk, Constant.kCancel, () => {
                LoadingCanvas.Instance.Show();
                // The callback's response parameter hides the response field, so inside it
                // response is the exchange result, not the shop data.
                WebserviceHelper.Instance.ExchangeDiamondToGold(index, (bool success, WSError error, MonsterTrainer.WSGeneralCashResponse response) => {
                    LoadingCanvas.Instance.Hide();
                    if(success) {
                        // The spend is reported to the Facebook SDK only when it has been
                        // initialized, and to XCTManager only when its instance exists.
                        if(Facebook.Unity.FB.IsInitialized)
                        {
                            var parameters = new System.Collections.Generic.Dictionary<string, object>();
                            parameters[Facebook.Unity.AppEventParameterName.Description] = "Buy Gold";
                            parameters["Amount"] = diamondNeeded;
                            Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.SpentCredits, diamondNeeded, parameters);
                        }

                        if (XCTManager.Instance != null)
                        {
                            System.Collections.Generic.Dictionary<string, string> jsonDified = new System.Collections.Generic.Dictionary<string, string>();
                            jsonDified.Add("af_content_type", "Buy Gold");
                            jsonDified.Add("af_price", diamondNeeded.ToString());
                            XCTManager.Instance.TrackRichEvent("af_spent_credits", jsonDified);
                        }

                        AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.shopCoin);

                        // Balances are taken from the server reply rather than adjusted locally,
                        // then the main menu's cash display is refreshed if that screen exists.
                        DataManager.Instance.playerData.diamond = response.diamond;
                        DataManager.Instance.playerData.gold = response.gold;
                        if (MainMenuScreenController.instance != null)
                        {
                            MainMenuScreenController.instance.UpdateCashValue();
                        }
                    } else {
                        if(error != null) {
                            PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk);
                        }
                    }
                });
            }, null, true);
        }
        else
        {
            // When there are not enough diamonds, confirming the dialog switches the cash shop to
            // tab 1.
            PopupManager.Instance.CreatePopupDialog(Constant.kWarning, I2.Loc.LocalizationManager.GetTermTranslation("Error/NotEnoughDiamond"), Constant.kYes, Constant.kNo, () =>
            {
                cashShop.SwitchToTab(1);
            }, null, true);
        }
    }
}
