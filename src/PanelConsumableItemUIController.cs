/*
 * Shop panel for consumable items. It tracks which slot has focus, shows that item's description
 * and price with a gold or diamond icon, and buys it when the buy button is pressed. A successful
 * purchase plays a coin sound, shows a toast and refreshes the main menu cash. A not-enough-gold
 * or not-enough-diamond result opens the matching purchase prompt.
 */
using System.Collections;
using System.Collections.Generic;
using MonsterTrainer;
using UnityEngine;
using UnityEngine.UI;

public class PanelConsumableItemUIController : MonoBehaviour
{
    public GameObject consumableItemPrefab;
    public Transform contentOfListItem;

    public Text txtItemDescription;
    public Text txtPrice;

    [Header("Image Currency setting")]
    public Image imgCurrency;
    public Sprite imgGold;
    public Sprite imgDiamond;

    [Space(10)]
    public Button btnBuy;

    ConsumableItemUIController currentConsumableItem;
    private bool isInstalled;

    /// <summary>
    /// Clears all item slots under the content transform and drops the focused slot.
    /// </summary>
    void ResetData()
    {
        isInstalled = false;
        currentConsumableItem = null;
        contentOfListItem.ClearChildren();
    }

    public void Install(GameSetting.GamePlayMode _gameMode, bool _installAgain = false)
    {

    }

    /// <summary>
    /// After half a second, focus is turned off and then back on one frame later. This acts on
    /// currentConsumableItem, not on the argument.
    /// </summary>
    IEnumerator FocusFirstConsumableItem(ConsumableItemUIController t)
    {
        yield return new WaitForSeconds(.5f);
        currentConsumableItem.SetNonFocus();
        yield return null;
        currentConsumableItem.SetFocus();
    }

    public void SetFocusConsumableItem(ConsumableItemUIController _consumableItem)
    {
        // Quan trọng!!
        if (currentConsumableItem == _consumableItem) return;

        if (currentConsumableItem != null) currentConsumableItem.SetNonFocus();
        currentConsumableItem = _consumableItem;
        if (currentConsumableItem != null) currentConsumableItem.SetFocus();

        txtItemDescription.text = _consumableItem.GetMyInfo().description;
        txtPrice.text = _consumableItem.GetMyInfo().priceInfo.price.ToString();
        // Any currency other than gold shows the diamond icon.
        if (_consumableItem.GetMyInfo().priceInfo.currency == PriceInfo.Currency.gold)
            imgCurrency.sprite = imgGold;
        else
            imgCurrency.sprite = imgDiamond;
    }

    public void OnButtonBuyClicked()
    {
        if (currentConsumableItem == null) return;

        currentConsumableItem.Buy((_isSuccess, _error) =>
        {
            if (_isSuccess)
            {
                AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.shopCoin);
                PopupManager.Instance.CreateToast("Buy successfully");
                // Update Cash UI in MainMenu
                MainMenuScreenController.instance.UpdateCashValue();
            }
            else
            {
                // An Unknown error opens no prompt.
                switch (_error)
                {
                    case ConsumableItemUIController.BuyConsumableItemError.NotEnoughGold:
                        ApplicationManager.instance.PromptForBuyGold();
                        break;
                    case ConsumableItemUIController.BuyConsumableItemError.NotEnoughDiamond:
                        ApplicationManager.instance.PromptForBuyDiamond();
                        break;
                }
            }
        });
    }
}
