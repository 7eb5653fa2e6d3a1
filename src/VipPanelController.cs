/*
 * A panel showing the player's VIP level and progress toward the next level, animated in and out
 * through CommonTweenFunction. Show activates and fills the panel and registers its close with the
 * back-key handler. Closing removes that callback and fires onBeginAnimClosed; after the hide
 * animation it deactivates the panel and fires onClosed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class VipPanelController : MonoBehaviour
{
    public RectTransform panelContents;
    public Image imageBackground;
    public Button buttonBack;
    public Text txtVipLevel;
    public Text txtVipPoint;
    public Image imgVipProgress;

    [NonSerialized]
    public Action onBeginAnimClosed;
    [NonSerialized]
    public Action onClosed;

    public void Show()
    {
        gameObject.SetActive(true);
        Refresh();
        PressBackKeyController.instance.RegisterNewCallback(OnButtonCloseClicked);
        StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack));
    }

    void Refresh()
    {
        VipData vipData = DataManager.Instance.playerData.vipData;
        VipInfo vipInfo = GameInformation.instance.vipInfo;
        txtVipLevel.text = vipData.vipLevel.ToString();
        // At max level there is no next level to read, so the raw points show and the bar is full.
        if (vipInfo.isVipLevelMaxed(vipData.vipLevel))
        {
            txtVipPoint.text = vipData.vipPoint.ToString();
            imgVipProgress.fillAmount = 1f;
            return;
        }
        int nextPoint = vipInfo.GetVipInfoForLevel(vipData.vipLevel + 1).vipPoint;
        txtVipPoint.text = string.Format("{0}/{1}", vipData.vipPoint, nextPoint);
        // 150 of 200 points shows "150/200" with a 0.75 fill; points above the target clamp to 1,
        // and a target of 0 or less shows full.
        imgVipProgress.fillAmount = nextPoint > 0 ? Mathf.Clamp01((float)vipData.vipPoint / nextPoint) : 1f;
    }

    public void OnButtonCloseClicked()
    {
        PressBackKeyController.instance.RemoveCurrentCallback();
        if (onBeginAnimClosed != null)
        {
            onBeginAnimClosed();
        }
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
