/*
 * Builds the mailbox scroll list and each mail row. UIMailBoxScrollviewController.Refresh destroys
 * all existing rows and creates one row per mail from a hidden template, forwarding row clicks and
 * expiries to its own callbacks. Each row's CommandShow fills in the name, message, avatar and
 * reward icon. It also starts a CommandUpdateTime coroutine that counts the mail's timeLeft down
 * once per second on the shared MailDetail and fires the expire callback when it runs out. Avatar
 * images load asynchronously and are applied only if the row still shows the same mail.
 */
using System;
using System.Collections;
using UnityEngine;


public class UIMailBoxScrollviewController : MonoBehaviour {
    [Header("Variables")]
    public UnityEngine.UI.ScrollRect scrollRect;
    public UIMailboxItemController prefabItemController;
    public Action<MailDetail> callbackOnClickMail;
    public Action<MailDetail> callbackOnExpireMail;
    [Header("Debug")]
    public System.Collections.Generic.List<UIMailboxItemController> listItemController;
    public System.Collections.Generic.List<MailDetail> listMail;
    private void Awake()
    {
        // The template is kept inactive; each clone is activated on its own in Refresh.
        prefabItemController.gameObject.SetActive(false);
    }
    public void OnClickMail(MailDetail mailDetail)
    {
        if (callbackOnClickMail != null)
        {
            callbackOnClickMail(mailDetail);
        }
    }
    public void OnExpireMail(MailDetail mailDetail)
    {
        if (callbackOnExpireMail != null)
        {
            callbackOnExpireMail(mailDetail);
        }
    }
    public void Refresh()
    {
        prefabItemController.gameObject.SetActive(false);
        // Destroying from index 0 until the list is empty clears every old row before the new ones
        // are built.
        while (listItemController.Count > 0)
        {
            Destroy(listItemController[0].gameObject);
            listItemController.RemoveAt(0);
        }
        for (int g = 0; g < listMail.Count; ++g)
        {
            UIMailboxItemController itemMailController = Instantiate(prefabItemController);
            itemMailController.callbackOnClickMail = OnClickMail;
            itemMailController.callbackOnExpireMail = OnExpireMail;
            itemMailController.transform.SetParent(scrollRect.content, false);
            itemMailController.gameObject.SetActive(true);
            listItemController.Add(itemMailController);
            // The returned coroutine is not awaited; each row fills itself in on its own.
            var RunCor = itemMailController.Show(listMail[g]);
        }

    }
}
public class UIMailboxItemController : MonoBehaviour {
    [Header("Settings")]
    public UIMail messageView;
    public Texture2D textureUserAvatar;
    public Texture2D textureSystemAvatar;
    /// <summary>
    /// Set by the scroll list right after the row is instantiated.
    /// </summary>
    public Action<MailDetail> callbackOnClickMail;
    public Action<MailDetail> callbackOnExpireMail;
    [Header("Debug")]
    public MailDetail mailDetail;
    public class CommandShow
    {
        public MailDetail mailDetail;
        UIMailboxItemController target;
        public IEnumerator GetRoutine(UIMailboxItemController target)
        {
            this.target = target;
            // A null argument keeps whatever mail the row already holds.
            target.mailDetail = mailDetail != null ? mailDetail : target.mailDetail;
            target.messageView.textUserName.text = target.mailDetail.name;
            // Raw seconds are shown first; when timeLeft is positive, the countdown started next
            // overwrites them at once, because StartCoroutine runs to the first yield.
            target.messageView.textTime.text = target.mailDetail.timeLeft.ToString();
            UIMailboxItemController.CommandUpdateTime refreshTime = new CommandUpdateTime();
            target.StartCoroutine(refreshTime.GetRoutine(target));
            string message = null;
            // Kinds without a case leave message null, which clears the text.
            switch (mailDetail.kind)
            {
                case MailDetail.MailType.Person:                    
                    message = I2.Loc.LocalizationManager.GetTermTranslation("UI/MailPerson");                                               
                    break;
                case MailDetail.MailType.Event:
                    message = I2.Loc.LocalizationManager.GetTermTranslation("UI/MailEvent");
                    break;
                case MailDetail.MailType.Error:
                    message = I2.Loc.LocalizationManager.GetTermTranslation("UI/MailAdmin");
                    break;
                case MailDetail.MailType.Vip:
                    message = I2.Loc.LocalizationManager.GetTermTranslation("UI/MailVip");
                    break;
               
                case MailDetail.MailType.SpecialPack:
                    message = I2.Loc.LocalizationManager.GetTermTranslation("UI/MailSpecialPack");
                    break;

                case MailDetail.MailType.LeaderBoard:
                    message = I2.Loc.LocalizationManager.GetTermTranslation("UI/MailLeaderboard");
                    break;
                case MailDetail.MailType.SocialPoint:
                    message = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("UI/MailSocialPoint"),mailDetail.friendName);
                    break;
            }            
            target.messageView.textMessage.text = message;
            // The default avatar depends on mailFromAdmin; a downloaded image, if any, replaces it
            // later.
            target.messageView.imageAvatar.texture = target.mailDetail.mailFromAdmin ? target.textureSystemAvatar : target.textureUserAvatar;
            if (!string.IsNullOrEmpty( target.mailDetail.avatar))
            {
                WebserviceHelper.Instance.GetImage(target.mailDetail.avatar, mailDetail, OnFinishLoadImage);
            }
            if (mailDetail.reward.equipment != null)
            {
                target.messageView.imageItemIconFull.enabled = false;
                target.messageView.imageItemIcon.enabled = true;
                target.messageView.imageItemIcon.sprite = target.mailDetail.reward.equipment.myInfo.icon;
                // Equipment and pets always show a quantity of 1.
                target.messageView.textQuantity.text = string.Format("{0}", 1);
            }
            else if (mailDetail.reward.item != null)
            {
                
                // Mount soul stones use the full-size icon image and other items use the smaller
                // one; the unused image is disabled.
                if (target.mailDetail.reward.item.myInfo.ItemType == ItemType.MountSoulStone)
                {
                    target.messageView.imageItemIconFull.enabled = true;
                    target.messageView.imageItemIcon.enabled = false;
                    target.messageView.imageItemIconFull.sprite = target.mailDetail.reward.item.myInfo.icon;
                }
                else
                {
                    target.messageView.imageItemIconFull.enabled = false;
                    target.messageView.imageItemIcon.enabled = true;
                    target.messageView.imageItemIcon.sprite = target.mailDetail.reward.item.myInfo.icon;
                }
                target.messageView.textQuantity.text = string.Format("{0}", target.mailDetail.reward.item.quantity);
            }
            else if (mailDetail.reward.pet != null)
            {
                target.messageView.imageItemIconFull.enabled = false;
                target.messageView.imageItemIcon.enabled = true;
                target.messageView.imageItemIcon.sprite = GameInformation.instance.GetPetInfo(target.mailDetail.reward.pet.petType).models[0].icon;
                target.messageView.textQuantity.text = string.Format("{0}", 1);
            }
            yield break;
        }
        public void OnFinishLoadImage(Texture2D  Texture)
        {
            // A late image is applied only while the row still holds the same mail; otherwise
            // DeleteImageOnFinishedAction is called for it instead.
            if (target.mailDetail == mailDetail)
            {
                target.messageView.imageAvatar.texture = Texture;
            }
            else
            {
                WebserviceHelper.Instance.DeleteImageOnFinishedAction(mailDetail.avatar, mailDetail);
            }
        }
    }
    public UnityEngine.Coroutine Show(MailDetail mailDetail)
    {
        var command = new CommandShow();
        command.mailDetail = mailDetail;
        // Each call uses a new command, so a late image callback compares against the mail this
        // call set.
        return StartCoroutine(command.GetRoutine(this));
    }
    public void OnClickButtonAccept()
    {
        if (callbackOnClickMail != null)
        {
            callbackOnClickMail(mailDetail);
        }
    }
    public class CommandUpdateTime
    {
        public IEnumerator GetRoutine(UIMailboxItemController target)
        {
            // Ticks once per second from timeLeft, changing the shared MailDetail; for example,
            // 90061 seconds shows as 1 day, 1 hour and 1 minute. If timeLeft is already 0 or less,
            // the expire callback fires at once.
            while (target.mailDetail.timeLeft >0)
            {
                TimeSpan timeSpan = new TimeSpan(0, 0,target.mailDetail.timeLeft);
                target.messageView.textTime.text =  string.Format(I2.Loc.LocalizationManager.GetTermTranslation("UI/TimeCountdownMailBox"), timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);
                yield return Yielders.Get(1f);
                target.mailDetail.timeLeft -= 1;
            }
            // Expiry reaches UIMailBoxController.DeleteMail through the scroll controller, which
            // removes the mail and rebuilds every row.
            if (target.callbackOnExpireMail != null)
            {
                target.callbackOnExpireMail(target.mailDetail);
            }
        }
    }

}
