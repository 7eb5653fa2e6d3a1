/*
 * Coordinates the pause screen and swaps between its pause menu and settings sub-panels. Show and
 * Hide register and remove a back-key callback that resumes the game. Opening settings registers a
 * second callback that closes settings, and closing settings removes it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelPauseManager : MonoBehaviour {
    public CanvasGroup myCanvasGroup;
    public PanelSettingInGameController panelSetting;
    public PanelPauseController panelPause;

	void Awake()
    {
		myCanvasGroup.alpha = 0;
		myCanvasGroup.blocksRaycasts = false;
    }

    public void Show()
    {
		if (GoogleAnalyticsV4.instance != null)
		{
			GoogleAnalyticsV4.instance.LogScreen("GamePause");
		}
		myCanvasGroup.alpha = 1;
		myCanvasGroup.blocksRaycasts = true;
        panelPause.Show();
        panelSetting.Hide();
        // While paused, the back key resumes the game through GamePlayManager.ClosePauseScreen.
        PressBackKeyController.instance.RegisterNewCallback(OnButtonResumeClicked);
    }

    public void Hide()
    {
        myCanvasGroup.alpha = 0;
        myCanvasGroup.blocksRaycasts = false;
        panelPause.Hide();
        panelSetting.Hide();
        PressBackKeyController.instance.RemoveCurrentCallback();
    }

    public void OnButtonResumeClicked()
    {
        GamePlayManager.instance.ClosePauseScreen();
    }

    public void OnButtonQuitClicked()
    {
        GamePlayManager.instance.Quit();
    }

    public void OnButtonSettingClicked()
    {
        panelPause.Hide();
        panelSetting.Show();
        // While settings are open, the back key closes settings instead of resuming.
        PressBackKeyController.instance.RegisterNewCallback(OnButtonCloseSetting);
    }

    public void OnButtonCloseSetting()
    {
        panelSetting.Hide();
        panelPause.Show();
        // Pairs with the RegisterNewCallback in OnButtonSettingClicked.
        PressBackKeyController.instance.RemoveCurrentCallback();
    }
}
