/*
 * Runs the gift code screen. Show and Hide play tween transitions through small command objects,
 * and Submit reads the code from the inputs, sends it to the web service and applies the result.
 * Back handling keeps a list of callbacks in which the newest runs first. Show also registers
 * OnClickButtonBack with the back-key controller, and Hide removes the current back-key callback.
 * On success, the rewards are written into DataManager first and the reward popups are shown
 * afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGiftCodeController : MonoBehaviour
{
    #region Setup

    public RectTransform panelContents;
    public Image imageBackground;
    public Button buttonBack;
    public UIGiftCodeControllerInput inputController;

    /// <summary>
    /// This list works as a stack: Show inserts at index 0 and back removes from index 0, so the
    /// latest callback runs first.
    /// </summary>
    public List<System.Action> listCallbackOnBack = new List<System.Action>();

    #endregion

    #region Events handle

    public void OnClickButtonSubmit()
    {
        CommandSubmit command = new CommandSubmit();
        StartCoroutine(command.GetRoutine(this));
    }

    public void OnClickButtonClear()
    {
        ResetData();
    }

    public void OnClickButtonBack()
    {
        // With no callback stored, back does nothing.
        if (listCallbackOnBack.Count > 0)
        {
            listCallbackOnBack[0].Invoke();
            listCallbackOnBack.RemoveAt(0);
        }
    }

    #endregion

    #region In/Out

    private void ResetData()
    {
        inputController.ClearInput();
    }

    #endregion

    #region Public methods

    public Coroutine Show(System.Action callbackOnBack = null)
    {
        gameObject.SetActive(true);
        // Each Show registers one back-key callback here, and each Hide removes the current one.
        PressBackKeyController.instance.RegisterNewCallback(OnClickButtonBack);

        CommandShow command = new CommandShow();
        command.callbackOnBack = callbackOnBack;
        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogScreen("GiftCode");
        }
        return StartCoroutine(command.GetRoutine(this));
    }

    public Coroutine Hide(System.Action callbackOnFinish = null)
    {
        CommandHide command = new CommandHide();
        command.callbackOnFinish = callbackOnFinish;
        PressBackKeyController.instance.RemoveCurrentCallback();

        return StartCoroutine(command.GetRoutine(this));
    }

    #endregion

    #region Custom classes

    [System.Serializable]
    public class CommandShow
    {
        public System.Action callbackOnBack;

        public IEnumerator GetRoutine(UIGiftCodeController target)
        {
            // The overlay layer is turned on before the transition and turned off only after it
            // finishes.
            ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);
            target.ResetData();

            if (callbackOnBack != null)
            {
                target.listCallbackOnBack.Insert(0, callbackOnBack);
            }

            CommandTransitionIn moveIn = new CommandTransitionIn();
            yield return target.StartCoroutine(moveIn.GetRoutine(target));

            ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);
        }
    }

    [System.Serializable]
    public class CommandHide
    {
        public System.Action callbackOnFinish;

        public IEnumerator GetRoutine(UIGiftCodeController target)
        {
            CommandTransitionOut moveOut = new CommandTransitionOut();

            yield return target.StartCoroutine(moveOut.GetRoutine(target));

            if (callbackOnFinish != null)
            {
                callbackOnFinish.Invoke();
            }
        }
    }

    [System.Serializable]
    public class CommandTransitionIn
    {
        public IEnumerator GetRoutine(UIGiftCodeController target)
        {
            yield return target.StartCoroutine(CommonTweenFunction.Show(target, target.panelContents, target.imageBackground, target.buttonBack, null, false));
        }
    }

    [System.Serializable]
    public class CommandTransitionOut
    {
        public IEnumerator GetRoutine(UIGiftCodeController target)
        {
            yield return target.StartCoroutine(CommonTweenFunction.Hide(target, target.panelContents, target.imageBackground, target.buttonBack, null, false));
        }
    }

    [System.Serializable]
    public class CommandSubmit
    {
        IEnumerator routineResult;
        UIGiftCodeController target;

        public IEnumerator GetRoutine(UIGiftCodeController target)
        {
            this.target = target;

            string code = target.inputController.GetCode();
            // An empty code shows a translated invalid-code toast and sends no request.
            if (string.IsNullOrEmpty(code))
            {
                PopupManager.Instance.CreateToast(I2.Loc.LocalizationManager.GetTermTranslation("Setting/GiftCodeInvalid"));
                yield break;
            }

            LoadingCanvas.Instance.Show();
            WebserviceHelper.Instance.SubmitGiftCode(code, OnFinish);

            LoadingCanvas.Instance.Show();
            // OnFinish fills routineResult when the web service answers; this routine waits for it
            // and then runs the chosen success or error routine.
            yield return new WaitUntil(() => routineResult != null);
            LoadingCanvas.Instance.Hide();

            yield return routineResult;
        }

        private void OnFinish(bool isSuccess, WSError error, MonsterTrainer.WSSubmitGiftCodeResponse response)
        {
            if (isSuccess)
            {
                // Whichever routine is set here is run by GetRoutine, not by this callback.
                routineResult = GetRoutineSuccess(response);
            }
            else
            {
                routineResult = GetRoutineError(error);
            }
        }

        private IEnumerator GetRoutineSuccess(MonsterTrainer.WSSubmitGiftCodeResponse response)
        {
            // Add data
            for (int i = 0; i < response.rewards.Count; i++)
            {
                // Each reward is read as equipment, else as a stackable item, else as a pet; only
                // the first non-null field is used.
                if (response.rewards[i].equipment != null)
                {
                    EquipmentItemData equipment = response.rewards[i].equipment;
                    DataManager.Instance.inventoryData.AddEquipment(equipment);
                }
                else if (response.rewards[i].item != null)
                {
                    StackableItemData item = response.rewards[i].item;
                    DataManager.Instance.inventoryData.AddStackableItem(item.infoId, item.quantity);
                }
                else if (response.rewards[i].pet != null)
                {
                    PetDetail newPet = new PetDetail(response.rewards[i].pet, true);
                    DataManager.Instance.petData.AddNewPet(newPet);
                }
            }

            // Gold and diamond are replaced with the server's totals, not added to.
            DataManager.Instance.playerData.gold = response.gold;
            DataManager.Instance.playerData.diamond = response.diamond;

            // Show popup
            for (int i = 0; i < response.rewards.Count; i++)
            {
                // The popups run one after another because each is yielded, and all rewards are
                // already stored before the first one appears.
                if (response.rewards[i].equipment != null)
                {
                    EquipmentItemData equipment = response.rewards[i].equipment;
                    yield return PopupManager.Instance.CreatePopupReward(equipment);
                }
                else if (response.rewards[i].item != null)
                {
                    StackableItemData item = response.rewards[i].item;
                    yield return PopupManager.Instance.CreatePopupReward(item);
                }
                else if (response.rewards[i].pet != null)
                {
                    // A fresh PetDetail is built for the popup, separate from the one added to
                    // petData.
                    PetDetail newPet = new PetDetail(response.rewards[i].pet, true);
                    yield return PopupManager.Instance.CreatePopupReward(newPet);
                }
            }

            // After the popups, the cash display is refreshed and the inputs are cleared for
            // another code.
            MainMenuScreenController.instance.UpdateCashValue();

            target.ResetData();
        }

        private IEnumerator GetRoutineError(WSError error)
        {
            // A failure only shows the server's error message, and the inputs keep their text.
            PopupManager.Instance.CreateToast(error.message);
            yield break;
        }
    }

    #endregion
}
