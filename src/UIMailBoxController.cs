/*
 * Mailbox panel that lists mails and handles claiming and expiry. Show activates it, registers the
 * back key and runs a CommandShow coroutine. That coroutine queues the caller's back callback,
 * starts the server load, plays the open tween, then waits for the load result before filling
 * listMail and calling Refresh. Refresh switches between the empty panel and the scroll list,
 * which reports clicks and expiries back here: a click runs CommandClaim, and an expiry removes
 * the mail locally. Each command object holds its own result field, set by the service callback
 * and polled with WaitUntil.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class UIMailBoxController : MonoBehaviour {
    [Header("[Setup]")]
    public UIMailBoxScrollviewController listController;
    public RectTransform panelContent;
    public RectTransform panelEmpty;
    public Image imageBackground;
    public Button buttonBack;

    [Header("[Debug]")]
    public List<MailDetail> listMail;
    /// <summary>
    /// Used as a stack: Show inserts at index 0 and the back button invokes and removes index 0, so
    /// the newest callback runs first.
    /// </summary>
    public List<Action> listCallbackOnBack;
    private void Awake()
    {
        listCallbackOnBack = new List<Action>();
        listController.callbackOnClickMail = OnClickMail;
        listController.callbackOnExpireMail = OnExpireMail;
    }
    public void Refresh()
    {
        if (listMail == null || listMail.Count == 0)
        {
            panelEmpty.gameObject.SetActive(true);
            listController.gameObject.SetActive(false);
        }
        else
        {
            panelEmpty.gameObject.SetActive(false);
            listController.gameObject.SetActive(true);
            // The scroll list receives the same list instance, so removals made here show up there
            // on its next Refresh.
            listController.listMail = listMail;
            listController.Refresh();
        }
        // The cash display is updated on every refresh, whether or not the list is empty.
        MainMenuScreenController.instance.UpdateCashValue();
    }
    public void ResetData()
    {
        // Hides both views so stale content is not visible while a new load is pending.
        panelEmpty.gameObject.SetActive(false);
        listController.gameObject.SetActive(false);
    }
    public void Run()
    {
        Refresh();
    }
    public void OnClickMail(MailDetail mailDetail)
    {
        ClaimMail(mailDetail);
    }
    public void OnExpireMail(MailDetail mailDetail)
    {
        DeleteMail(mailDetail);
    }
    public void OnClickButtonBack()
    {
        if (listCallbackOnBack.Count >0)
        {
            // Runs before removal; when opened through UIMailBoxManager this is its OnClose, which
            // also hides the panel.
            listCallbackOnBack[0]();
            listCallbackOnBack.RemoveAt(0);
        }
    }
    public void DeleteMail(MailDetail mailDetail)
    {
       // Removes only the local entry; nothing is sent to the server here.
       listMail.Remove(mailDetail);
       Refresh();

    }
    public class CommandClaim
    {
        public MailDetail mailDetail;
        ClaimMailResult result;
        public IEnumerator GetRoutine(UIMailBoxController target)
        {
            if (mailDetail == null)
            {
                yield break;
            }
            DataManager.Instance.mailBoxData.ClaimMail(mailDetail, OnFinishService);
            // The routine stays here until OnFinishService stores a result.
            yield return new WaitUntil(() => result != null);
            // The list is redrawn before any popup, whatever the status.
            target.Refresh();
            if (result.status == ClaimMailResult.Status.Successful)
            {
                MainMenuScreenController.instance.StartCountDownEnergy();
                // Only one reward popup is shown, checked in the order equipment, item, pet.
                if (result.reward.equipment != null)
                {
                    PopupManager.Instance.CreatePopupReward(result.reward.equipment);
                }
                else if (result.reward.item != null)
                {
                    PopupManager.Instance.CreatePopupReward(result.reward.item);
                }
                else if (result.reward.pet != null)
                {
                    PopupManager.Instance.CreatePopupReward(new PetDetail(result.reward.pet, true));
                }
            }
            else if (result.status ==  ClaimMailResult.Status.FullPetSot)
            {
                PopupManager.Instance.CreatePopupMessage(Constant.kWarning, LocalizationManager.GetTermTranslation("Error/FullPetSlot"), Constant.kOk, null);
            }
            else if (result.status == ClaimMailResult.Status.FullEquipmentSlot)
            {
                PopupManager.Instance.CreatePopupMessage(Constant.kWarning, LocalizationManager.GetTermTranslation("Error/FullEquipmentSlot"), Constant.kOk, null);
            }
            else
            {
                // Any other status ends in a toast.
                PopupManager.Instance.CreateToast(LocalizationManager.GetTermTranslation("UI/MailNotAvailable"));
            }
        }
        private void OnFinishService(ClaimMailResult result)
        {
            this.result = result;
        }
    }
    public UnityEngine.Coroutine ClaimMail(MailDetail mailDetail)
    {
        var command = new CommandClaim();
        command.mailDetail = mailDetail;
        return StartCoroutine(command.GetRoutine(this));
    }
    [Serializable]
    public class CommandShow
    {
        public Action callbackOnBack;
        List<MailDetail> listMail;
        GetMailBoxResult result;
        public IEnumerator GetRoutine(UIMailBoxController target)
        {
            target.ResetData();
            if (callbackOnBack != null)
            {
                target.listCallbackOnBack.Insert(0,callbackOnBack);
            }
            // The load starts before the tween, so a reply that arrives during the tween is
            // already stored when the wait begins.
            DataManager.Instance.mailBoxData.LoadFromServer(OnFinishLoad);
            yield return target.StartCoroutine(CommonTweenFunction.Show(target, target.panelContent, target.imageBackground, target.buttonBack));

            yield return new WaitUntil(() => result != null);
            if (result.status == GetMailBoxResult.Status.Successful)
            {
                target.listMail = DataManager.Instance.mailBoxData.listMails;
                target.Refresh();
            }
            else
            {
                // A failed load with no error object shows nothing, leaving both views hidden by
                // ResetData.
                if (result.error != null)
                {
                    PopupManager.Instance.CreatePopupMessage(Constant.kError, result.error.message, Constant.kOk, null);
                }
            }
        }
        public void OnFinishLoad(GetMailBoxResult _result)
        {
            result = _result;
        }
    }
    public class CommandHide
    {
        public IEnumerator GetRoutine(UIMailBoxController target)
        {
            yield return target.StartCoroutine(CommonTweenFunction.Hide(target, target.panelContent, target.imageBackground, target.buttonBack));
        }
    }
    public UnityEngine.Coroutine Show(Action callbackOnBack)
    {
        gameObject.SetActive(true);
        // Paired with RemoveCurrentCallback in Hide.
        PressBackKeyController.instance.RegisterNewCallback(OnClickButtonBack);
        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogScreen("Mailbox");
        }
        var command = new CommandShow();
        command.callbackOnBack = callbackOnBack;
        return StartCoroutine(command.GetRoutine(this));
    }
    public UnityEngine.Coroutine Hide()
    {
        var command = new CommandHide();
        // Hide leaves listCallbackOnBack untouched; only the back button pops it.
        PressBackKeyController.instance.RemoveCurrentCallback();
        return StartCoroutine(command.GetRoutine(this));
    }
}
