/*
 * Shows one equipment item's details in a popup panel and runs the equip, unequip and sell
 * requests for it. Show stores the item, its sale price and the mount it is being viewed from,
 * fills the panel through RefreshUI and animates it in. Hide drops the back-key registration and
 * animates the panel out. Each action button shows the loading canvas and sends a webservice
 * request. On success it changes local data, calls callbackOnChange so the owner can redraw, and
 * closes the panel; a failure with an error object shows that error's message instead.
 */
using ST;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentDetailController : MonoBehaviour
{
    public Image imgIcon;
    public Text txtName;
    /// <summary>
    /// Star icons in order; RefreshUI lights the first rarity+1 of them.
    /// </summary>
    public GameObject[] stars;
    public Text txtPrimaryStat;
    public Text txtSecondaryStat;
    /// <summary>
    /// Text slots for substats, paired by index with substatContainers; RefreshUI indexes
    /// substatContainers by txtSubstats.Length, so that array needs at least as many entries.
    /// </summary>
    public Text[] txtSubstats;
    public GameObject[] substatContainers;
    public Button btnEquip;
    public Button btnUnEquip;

    public Text txtSellPrice;

    /// <summary>
    /// Item being shown, set by Show and read by every button handler.
    /// </summary>
    EquipmentItemData data;
    /// <summary>
    /// Mount the panel was opened from; equip, unequip and sell change this mount's local data
    /// after the server accepts the request.
    /// </summary>
    MountDetail selectedMountDetail;

    /// <summary>
    /// Invoked after a successful equip, unequip or sell so the owner can redraw its lists.
    /// </summary>
    public System.Action callbackOnChange;

    #region Show Hide Anim
    [Header("Show/Hide Anim")]
    public RectTransform panelContents;
    public Image imageBackground;
    public Button buttonBack;
    #endregion Show Hide Anim

    /// <summary>
    /// Sale price cached when Show runs, so the label and the sell confirmation text show the same
    /// number.
    /// </summary>
    private int salePrice;

    public void Show(MountDetail selectedMountDetail, EquipmentItemData data)
    {
        // Registers the back key to close this panel; Hide removes the current callback, so each
        // Show is meant to be matched by a Hide.
        PressBackKeyController.instance.RegisterNewCallback(OnButtonBackClicked);

        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogScreen("EquipmentDetail");
        }

        this.data = data;
        this.salePrice = data.GetSalePrice();
        this.selectedMountDetail = selectedMountDetail;
        // Clearing the new flag here removes the item's new badge the next time a list cell
        // refreshes it.
        data.isNew = false;
        RefreshUI();
        // The open animation plays only when the panel was hidden, so calling Show on an already
        // open panel just refreshes its contents.
        bool activeBefore = gameObject.activeSelf;
        gameObject.SetActive(true);
        if (!activeBefore)
        {
            StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack, null, false));
        }
    }

    public void Hide(bool animated)
    {
        PressBackKeyController.instance.RemoveCurrentCallback();

        if (animated)
        {
            // The object must be active for StartCoroutine to run the close tween; the tween's
            // completion callback deactivates it.
            gameObject.SetActive(true);
            StartCoroutine(CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack,
                () => { gameObject.SetActive(false); }, false));
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void RefreshUI()
    {
        imgIcon.sprite = data.myInfo.icon;
        txtName.text = data.myInfo.myName;
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(false);
        }

        // Lights stars whose index is at most the rarity value: rarity 0 lights one star, and
        // rarity 2 lights stars 0, 1 and 2.
        for (int i = 0; i < stars.Length; i++)
        {
            if (i <= (int) data.rarity)
            {
                stars[i].SetActive(true);
            }
        }

        this.txtSellPrice.text = salePrice.ToString();

        // The stat description is a format string whose {0} receives the stat value.
        txtPrimaryStat.text = string.Format(
            GameInformation.instance.equipmentInfos.statDescription.GetStatDescriptionWithId(data.primaryStat.id)
                .description, data.primaryStat.value);

        for (int i = 0; i < txtSubstats.Length; i++)
        {
            substatContainers[i].gameObject.SetActive(false);
        }

        // The secondary stat heading is shown only when the item has at least one substat.
        txtSecondaryStat.gameObject.SetActive(data.substats.Count > 0);

        for (int i = 0; i < data.substats.Count; i++)
        {
            // Filling stops once every text slot is used, so substats beyond txtSubstats.Length
            // are logged and not shown.
            if (i == txtSubstats.Length)
            {
                Debug.LogError("ERRORRRR!!!!!!!!!");
                break;
            }

            txtSubstats[i].text = string.Format(
                GameInformation.instance.equipmentInfos.statDescription.GetStatDescriptionWithId(data.substats[i].id)
                    .description, (data.substats[i].value));
            substatContainers[i].gameObject.SetActive(true);
        }

        // Only one of the two buttons is visible, chosen by whether any mount currently uses this
        // item.
        if (DataManager.Instance.isEquipmentUsed(data))
        {
            btnUnEquip.gameObject.SetActive(true);
            btnEquip.gameObject.SetActive(false);
        }
        else
        {
            btnUnEquip.gameObject.SetActive(false);
            btnEquip.gameObject.SetActive(true);
        }
    }

    public void OnButtonUnEquipClick()
    {
        // Unequipping needs a free inventory equipment slot; with zero or fewer empty slots the
        // request is not sent and a localized warning is shown.
        if (DataManager.Instance.inventoryData.totalEquipmentSlotsEmpty <= 0)
        {
            PopupManager.Instance.CreatePopupMessage(Constant.kWarning,
                I2.Loc.LocalizationManager.GetTermTranslation("Error/FullEquipmentSlot"), Constant.kOk, null);
            return;
        }

        LoadingCanvas.Instance.Show();

        var mountType = IMountInfo.MountType.None;
        // Finds which mount holds the item; if several match, the last one wins, and if none does
        // the type stays None.
        foreach (var mount in DataManager.Instance.mountData.listMountDetail)
        {
            if (mount.IsEquipEquipment(data.id))
            {
                mountType = mount.mountType;
            }
        }

        WebserviceHelper.Instance.UnEquipEquipment(mountType, data.id,
            (bool success, WSError error, MonsterTrainer.WSBaseDataResponse response) =>
            {
                LoadingCanvas.Instance.Hide();

                // A failure without an error object only hides the loading canvas and leaves the
                // panel open.
                if (success)
                {
                    AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.unEquipEquipment, 1f);
                    selectedMountDetail.UnEquipEquipment(data);
                    if (callbackOnChange != null)
                    {
                        callbackOnChange();
                    }

                    Hide(true);
                }
                else if (error != null)
                {
                    PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk, null);
                }
            });
    }

    /// <summary>
    /// Applies the equip to the selected mount locally without a webservice request, then closes
    /// through the back-button path.
    /// </summary>
    public void OnButtonEquipClickFake()
    {
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.equipEquipment, 1f);
        selectedMountDetail.EquipEquipment(data);
        if (callbackOnChange != null)
        {
            callbackOnChange();
        }

        OnButtonBackClicked();
    }

    public void OnButtonEquipClick()
    {
        LoadingCanvas.Instance.Show();
        // Equips onto the selected mount's type directly, whereas unequip and sell search every
        // mount for the holder.
        WebserviceHelper.Instance.EquipEquipment(selectedMountDetail.mountType, data.id,
            (bool success, WSError error, MonsterTrainer.WSBaseDataResponse response) =>
            {
                LoadingCanvas.Instance.Hide();

                if (success)
                {
                    AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.equipEquipment, 1f);
                    selectedMountDetail.EquipEquipment(data);
                    if (callbackOnChange != null)
                    {
                        callbackOnChange();
                    }

                    Hide(true);
                }
                else if (error != null)
                {
                    PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk, null);
                }
            });
    }

    public void OnButtonSellClick()
    {
        // Asks for confirmation first, with the cached sale price inserted into the localized
        // message; the sale runs only from the confirm callback.
        PopupManager.Instance.CreatePopupDialog(Constant.kWarning,
            string.Format(I2.Loc.LocalizationManager.GetTermTranslation("Error/SellEquipment"), salePrice), Constant.kOk,
            Constant.kNo,
            () =>
            {
                LoadingCanvas.Instance.Show();

                var mountType = IMountInfo.MountType.None;
                foreach (var mount in DataManager.Instance.mountData.listMountDetail)
                {
                    if (mount.IsEquipEquipment(data.id))
                    {
                        mountType = mount.mountType;
                    }
                }

                WebserviceHelper.Instance.SellEquipment(mountType, data.id,
                    (bool success, WSError error, MonsterTrainer.WSGoldResponse response) =>
                    {
                        LoadingCanvas.Instance.Hide();

                        if (success)
                        {
                            // The item is removed from the selected mount and from the inventory
                            // before the owner is notified.
                            selectedMountDetail.UnEquipEquipment(data);
                            DataManager.Instance.inventoryData.RemoveEquipment(data);
                            // Gold is set from the server response rather than added locally, and
                            // then the main menu's cash display is redrawn.
                            DataManager.Instance.playerData.gold = response.gold;
                            AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.shopCoin, 1f);
                            MainMenuScreenController.instance.UpdateCashValue();
                            if (callbackOnChange != null)
                            {
                                callbackOnChange();
                            }

                            Hide(true);
                        }
                        else if (error != null)
                        {
                            PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk, null);
                        }
                    });
            }, null, true);
    }

    public void OnButtonBackClicked()
    {
        Hide(true);
    }
}
