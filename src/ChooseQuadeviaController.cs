/*
 * Runs the mount-choosing step of registration. The selection list reports a picked mount type,
 * this class stores it in mountType and shows its details, and submit reports completion through
 * callbackOnFinished. The submit button's interactable flag doubles as the has-a-choice flag: Show
 * clears it and every selection sets it.
 */
using System;
using UnityEngine;
using ST;
using UnityEngine.UI;
using I2.Loc;

public class ChooseQuadeviaController : MonoBehaviour
{
    [Header("[Setup]")]
    public ChooseQuadeviaSelectionController chooseQuadeviaSelectionController;
    public ChooseQuadeviaInformationController chooseQuadeviaInformationController;
    public PanelChooseQuadevia chooseQuadeviaPanel;

    public IMountInfo.MountType mountType;

    public System.Action callbackOnFinished;

    void Awake()
    {
        // Both panels start hidden, and the selection callback is wired here so clicks reach
        // StartSelectQuadevia.
        chooseQuadeviaPanel.gameObject.SetActive(false);
        chooseQuadeviaInformationController.gameObject.SetActive(false);
        chooseQuadeviaSelectionController.callbackOnSelectQuadevia = OnSelecQuadevia;
    }

    public void OnSelecQuadevia(IMountInfo.MountType newMountType)
    {
        StartSelectQuadevia(newMountType);
    }

    public void OnClickButtonSubmit()
    {
        StartSubmit();
    }

    public void StartSelectQuadevia(IMountInfo.MountType newMountType)
    {
        mountType = newMountType;
        chooseQuadeviaPanel.buttonSubmit.interactable = true;
        chooseQuadeviaInformationController.StartShow(mountType);
    }

    public void StartSubmit() 
    {
        // If no mount has been picked since Show, a toast asks for one and the finish callback is
        // not raised.
        if(!chooseQuadeviaPanel.buttonSubmit.IsInteractable()) {
            PopupManager.Instance.CreateToast(LocalizationManager.GetTermTranslation("LoginIntroRegister/PleaseSelectQuadevia"));
            return;
        }

        if (callbackOnFinished != null) {
            callbackOnFinished();
        }
    }

    public void Show() 
    {
        // The panel opens with submit disabled, so a new pick is needed even if mountType still
        // holds an earlier value.
        chooseQuadeviaPanel.buttonSubmit.interactable = false;
        chooseQuadeviaPanel.gameObject.SetActive(true);
    }

    public void Hide() 
    {
        chooseQuadeviaPanel.gameObject.SetActive(false);
    }

}
