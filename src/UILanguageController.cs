/*
 * Language picker. Show ticks the toggle matching the current localization code and registers the
 * back-key handler. Submit either passes a newly chosen code to the caller or, when nothing
 * changed, closes as the back button would. Both paths leave the actual language switch and the
 * hiding to the callbacks the caller supplied.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class UILanguageController : MonoBehaviour 
{
	public System.Action onBack;
	public System.Action<string> onSubmitNewLanguage;

	public RectTransform panelContents;
	public Image imageBackground;
	public Toggle toggleEnglish;
	public Toggle toggleVietnamese;
	public Toggle toggleKorean;
	public Toggle toggleJapanese;
	public Toggle toggleChinese;

	string currentLanguageCode;

	public Coroutine Show(System.Action onBack, System.Action<string> onSubmitNewLanguage)
	{
		PressBackKeyController.instance.RegisterNewCallback (OnCloseClicked);

		this.onBack = onBack;
		this.onSubmitNewLanguage = onSubmitNewLanguage;

		gameObject.SetActive (true);

		currentLanguageCode = LocalizationManager.CurrentLanguageCode;

		toggleEnglish.isOn = currentLanguageCode == "en-US";
		toggleVietnamese.isOn = currentLanguageCode == "vi";
		toggleKorean.isOn = currentLanguageCode == "ko";
		toggleJapanese.isOn = currentLanguageCode == "ja";
		toggleChinese.isOn = currentLanguageCode == "zh-CN";

		if (GoogleAnalyticsV4.instance != null) {
			GoogleAnalyticsV4.instance.LogScreen ("Language");
		}

		return TransitionIn ();
	}

	public Coroutine Hide(System.Action onFinished = null)
	{
		return TransitionOut (onFinished);
	}

	public void OnSubmitClicked()
	{
		string newLanguageCode = string.Empty;

		// Toggles are checked in a fixed order and the first one that is on wins; with none of
		// these on, English is the fallback. For example, only Chinese on gives zh-CN.
		if (toggleKorean.isOn) {
			newLanguageCode = "ko";
		} else if (toggleVietnamese.isOn) {
			newLanguageCode = "vi";
		} else if (toggleJapanese.isOn) {
			newLanguageCode = "ja";
		} else if (toggleChinese.isOn) {
			newLanguageCode = "zh-CN";
		} else {
			newLanguageCode = "en-US";
		}

		// currentLanguageCode is captured in Show, so this compares against the language that was
		// active when the picker opened.
		if (newLanguageCode != currentLanguageCode) {
			if (onSubmitNewLanguage != null) {
				onSubmitNewLanguage.Invoke (newLanguageCode);
			}
		} else {
			OnCloseClicked ();
		}
	}

	public void OnCloseClicked()
	{
		PressBackKeyController.instance.RemoveCurrentCallback ();

		if (onBack != null) {
			onBack.Invoke ();
		}
	}

	public Coroutine TransitionIn()
	{
		return StartCoroutine (CommonTweenFunction.Show (this, panelContents, imageBackground));
	}

	public Coroutine TransitionOut(System.Action onFinished = null)
	{
		return StartCoroutine (CommonTweenFunction.Hide (this, panelContents, imageBackground, null, onFinished));
	}
}
