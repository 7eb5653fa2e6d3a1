/*
 * Runs the nickname prompt. Show animates the panel in and registers back-key handling, and cancel
 * animates it out and calls callbackOnBack. Submit checks the trimmed name through a WordCensor
 * built from GameInformation's filter data. A name that passes is written to the player data and
 * reported through callbackOnFinished, and the caller decides what happens next.
 */
using UnityEngine;
using System.Collections;

public class InputNickNameController : MonoBehaviour
{
    public PanelInputNickName inputNickNamePanel;

    public System.Action callbackOnFinished;
    public System.Action callbackOnBack;

    private WordCensor wordCensor;

    void Awake()
    {
        inputNickNamePanel.callbackOnClickCancel = OnClickButtonCancel;
        inputNickNamePanel.callbackOnClickSubmit = OnClickButtonSubmit;
        inputNickNamePanel.gameObject.SetActive(false);

        wordCensor = new WordCensor(GameInformation.instance.wordFilterInfo);
    }

    public void OnClickButtonSubmit()
    {
        string inputName = inputNickNamePanel.inputFieldName.text.Trim();

        // A name made only of whitespace is trimmed to empty and rejected here without calling the
        // censor.
        if (inputName.Equals(string.Empty)) {
            PopupManager.Instance.CreateToast(I2.Loc.LocalizationManager.GetTermTranslation("LoginIntroRegister/Input your name"));
            return;
        }

        wordCensor.CensorText(inputName, (bool _isTextCorrect, string _textResult) => {
            if(_isTextCorrect) {
                // The censor's output text, not the raw input, is stored as the player's name.
                DataManager.Instance.playerData.name = _textResult;

                if (callbackOnFinished != null) {
                    callbackOnFinished();
                }
            } else {
                PopupManager.Instance.CreateToast(I2.Loc.LocalizationManager.GetTermTranslation("LoginIntroRegister/InvalidName"));
            }
        });
    }

    public void OnClickButtonCancel()
    {
        StartHide();
        callbackOnBack();
    }

    public void StartShow() 
    {
        StartCoroutine(Show());
    }

    public IEnumerator Show() 
    {
        // Makes the device back key act as cancel while the prompt is open; Hide removes this
        // callback again, so each Show needs one matching Hide.
        PressBackKeyController.instance.RegisterNewCallback(OnClickButtonCancel);

        // Alpha is set to 1 so the panel is fully opaque whatever alpha the canvas group had
        // before.
        inputNickNamePanel.canvasGroup.alpha = 1;
        inputNickNamePanel.gameObject.SetActive(true);

        ST.SmartTweenImageAlpha fadeBackground = ST.SmartTween.TweenAlpha(inputNickNamePanel.imageBackground);
        fadeBackground.fromValue = 0;
        fadeBackground.duration = 0.2f;
        ST.SmartTweenScaleY scaleContent = ST.SmartTween.TweenScaleY(inputNickNamePanel.panelContent);
        scaleContent.fromValue = 0;
        scaleContent.duration = 0.2f;

        // The background fade and the vertical scale-in both take 0.2 seconds and run together,
        // and the coroutine waits only on the scale.
        StartCoroutine(fadeBackground.routine);
        yield return StartCoroutine(scaleContent.routine);
        yield return null;
    }

    public void StartHide() 
    {
        StartCoroutine(Hide());
    }

    public IEnumerator Hide() 
    {
        PressBackKeyController.instance.RemoveCurrentCallback();

        ST.SmartTweenImageAlpha fadeBackground = ST.SmartTween.TweenAlpha(inputNickNamePanel.imageBackground);
        fadeBackground.toValue = 0;
        fadeBackground.duration = 0.2f;
        ST.SmartTweenScaleY scaleContent = ST.SmartTween.TweenScaleY(inputNickNamePanel.panelContent);
        scaleContent.toValue = 0;
        scaleContent.duration = 0.2f;

        StartCoroutine(fadeBackground.routine);
        yield return StartCoroutine(scaleContent.routine);
        yield return null;
        // The panel is deactivated only after the scale-out and one more frame, so the closing
        // animation stays visible.
        inputNickNamePanel.gameObject.SetActive(false);
    }
}
