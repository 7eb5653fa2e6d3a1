/*
 * Shows a message popup with one or two buttons and closes it only once, on whichever of OK,
 * Cancel or the back key comes first. Show pushes a back-key callback onto
 * PressBackKeyController's list, and Close removes the top entry of that list before running the
 * chosen callback and then onClose.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupMessageController : IPopupController
{
    public Text txtTitle;
    public Text txtMessage;
    public Button btnOk;
    public Text txtOk;
    public Button btnCancel;
    public Text txtCancel;

    [NonSerialized]
    public Action onOk;
    [NonSerialized]
    public Action onCancel;

    private bool closed;

    public void Show(string title, string message, string okText, string cancelText, Action _onOk, Action _onCancel, bool closeByBackKey)
    {
        onOk = _onOk;
        onCancel = _onCancel;

        if (txtTitle != null)
        {
            txtTitle.text = title;
        }
        if (txtMessage != null)
        {
            txtMessage.text = message;
        }
        if (txtOk != null)
        {
            txtOk.text = okText;
        }
        // A null cancelText hides the cancel button; CreatePopupMessage passes null to get a
        // single OK button.
        bool hasCancel = cancelText != null;
        if (btnCancel != null)
        {
            btnCancel.gameObject.SetActive(hasCancel);
        }
        if (txtCancel != null)
        {
            txtCancel.text = cancelText;
        }

        // Removing old listeners first means each button fires only this popup's handler once per
        // click.
        btnOk.onClick.RemoveAllListeners();
        btnOk.onClick.AddListener(OnButtonOkClicked);
        if (btnCancel != null)
        {
            btnCancel.onClick.RemoveAllListeners();
            btnCancel.onClick.AddListener(OnButtonCancelClicked);
        }

        if (closeByBackKey)
        {
            // The back key acts as Cancel when a cancel button is shown and as OK otherwise.
            PressBackKeyController.instance.RegisterNewCallback(hasCancel ? (Action)OnButtonCancelClicked : OnButtonOkClicked);
        }
        else
        {
            // An empty callback is still pushed, so the back key does nothing while this popup is
            // open and Close still has an entry to remove.
            PressBackKeyController.instance.RegisterNewCallback(() => { });
        }

        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    public void OnButtonOkClicked()
    {
        Close(onOk);
    }

    public void OnButtonCancelClicked()
    {
        Close(onCancel);
    }

    void Close(Action callback)
    {
        // Ignores a second close, such as a button click and a back-key press in the same frame,
        // so callbacks run once.
        if (closed)
        {
            return;
        }
        closed = true;
        PressBackKeyController.instance.RemoveCurrentCallback();
        SelfDestruction();
        if (callback != null)
        {
            // The caller's callback runs before onClose.
            callback();
        }
        if (onClose != null)
        {
            onClose();
        }
    }
}
