/*
 * Home-screen settings panel that adds Facebook link or logout, credits, gift code, account
 * deletion, language choice, app rating and external pages to the base panel. Each sub-screen is
 * opened by a small command object: it hides this panel, shows the sub-screen with a back
 * callback, and on back restores the panel and hides the sub-screen. Facebook actions go through
 * commands that call the web service and, on success, send the user to the login scene.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Facebook.Unity;

using System.Collections;
using System.Collections.Generic;

public class UISettingControllerHome : UISettingController 
{
	public UILanguageController languageControllerPrefab;
	public Button btnRateApp;

	public Text txtId;
	public Sprite spriteLogin;
	public Sprite spriteLogout;
	public UICredits creditsController;
	public UIDeleteAccountController deleteAccountController;

	/// <summary>
	/// Created from the prefab on first access and kept hidden until Show activates it.
	/// </summary>
	UILanguageController _languageController;
	public UILanguageController languageController
	{
		get { 
			if (_languageController == null) {
				_languageController = Instantiate (languageControllerPrefab) as UILanguageController;
				_languageController.gameObject.SetActive (false);
			}
			return _languageController;
		}
	}

	public void Awake()
	{
		// Activating and then deactivating lets Unity run these objects' Awake once while leaving
		// them hidden.
		deleteAccountController.gameObject.SetActive (true);
		deleteAccountController.gameObject.SetActive (false);

		creditsController.gameObject.SetActive (true);
		creditsController.gameObject.SetActive (false);

		buttonFacebook.onClick.AddListener(OnClickButtonFacebook);
		txtId.text = "Id: " + DataManager.Instance.playerData.userId;

		// Stays disabled until the store-availability check reports back; the callback then sets
		// interactable to its result.
		btnRateApp.interactable = false;
		WebserviceHelper.Instance.CheckAppAvailableOnItunes (
			(isAvailable) => btnRateApp.interactable = isAvailable);
	}

	public void OnDestroy()
	{
		buttonFacebook.onClick.RemoveAllListeners ();
	}

	public override void StartRefresh ()
	{
		base.StartRefresh ();

		// Counting as logged in needs both the saved LogedIn flag and a live Facebook session;
		// OnClickButtonFacebook uses the same test to choose between logout and merge.
		if(PlayerPrefs.GetInt("LogedIn") == 1 && FacebookAPI.IsLoggedIn == true)
		{
			buttonFacebook.image.sprite = spriteLogout;
			buttonFacebook.textValue.text = LocalizationManager.GetTermTranslation ("Setting/Setting_LogOut");
		}
		else
		{
			buttonFacebook.image.sprite = spriteLogin;
			buttonFacebook.textValue.text = LocalizationManager.GetTermTranslation ("Setting/Setting_Link");
		}
	}

	public void OnClickButtonCredits()
	{
		// Pushed in front of the panel's own back callback, so after StartShow(OnClose) the list
		// is [hide credits, OnClose]. The first back press closes the credits and the second
		// closes the settings.
		listCallbackOnBack.Insert (0, delegate {
			creditsController.gameObject.SetActive(false);
		});

		creditsController.gameObject.SetActive (true);

		if (GoogleAnalyticsV4.instance != null) {
			GoogleAnalyticsV4.instance.LogScreen ("Credit");
		}
	}

	public void OnClickButtonGiftCode()
	{
		CommandShowGiftCode command = new CommandShowGiftCode ();
		StartCoroutine (command.GetRoutine (this));
	}

	[System.Serializable]
	public class CommandShowGiftCode
	{
		UISettingControllerHome target;

		public IEnumerator GetRoutine(UISettingControllerHome target)
		{
			this.target = target;
			// Waits for this panel's hide tween before handing over to the gift-code screen.
			yield return target.StartHide ();

			UIGiftCodeManager.instance.ShowController (OnBack);
			// OnBack reopens settings through UISettingManager, which calls StartShow with no
			// callback.
			target.SetCanvasGroupActive (false);
		}

		void OnBack()
		{
			UISettingManager.instance.StartShow ();
		}
	}

	public void OnClickButtonDeleteAccount()
	{
		CommandShowDeleteAccount command = new CommandShowDeleteAccount ();
		StartCoroutine (command.GetRoutine (this));
	}

	public class CommandShowDeleteAccount
	{
		UISettingControllerHome target;

		public IEnumerator GetRoutine(UISettingControllerHome target)
		{
			this.target = target;

			// Hides the settings, shows the deletion view with OnBack, and only then deactivates
			// this panel's contents.
			yield return target.StartHide ();

			yield return target.deleteAccountController.Show (OnBack);

			target.panelContents.gameObject.SetActive (false);
		}

		void OnBack()
		{
			target.StartCoroutine (GetRoutineBack ());
		}

		public IEnumerator GetRoutineBack()
		{
			// The contents are reactivated before the reverse transition so that StartShow has a
			// panel to tween in; the deletion object is deactivated only after both transitions
			// finish.
			target.panelContents.gameObject.SetActive (true);
			yield return target.deleteAccountController.Hide ();
			yield return target.StartShow ();

			target.deleteAccountController.gameObject.SetActive (false);
		}
	}

	public void OnClickButtonReview()
	{
		// Opening the rating page also turns off the rating reminder; analytics events are sent
		// only when the Facebook SDK is initialized or the tracking manager exists.
		DataManager.Instance.remindRatingData.remindAgain = false;
		Application.OpenURL(Constant.androidRatingURL());

		if (FB.IsInitialized)
		{
			FB.LogAppEvent("fb_mobile_rate");
		}

		if (XCTManager.Instance != null) {
			Dictionary<string, string> customAttributes = new Dictionary<string, string>();
			XCTManager.Instance.TrackRichEvent("af_rate", customAttributes);
		}
	}

	public void OnClickButtonFanpage()
	{
		Application.OpenURL("https://www.facebook.com/examplefanpage");
	}

	public void OnClickButtonContactUs()
	{
		Application.OpenURL("http://studio.example");
	}

	public void OnClickButtonLanguages()
	{
		CommandShowLanguages command = new CommandShowLanguages ();
		StartCoroutine (command.GetRoutine (this));
	}

	public class CommandShowLanguages
	{
		UISettingControllerHome target;

		public IEnumerator GetRoutine(UISettingControllerHome target)
		{
			this.target = target;
			// Same flow as the delete-account command, except that the picker also gets a callback
			// for a submitted language.
			yield return target.StartHide();
			yield return target.languageController.Show (OnBack, OnSubmitNewLanguage);
			target.panelContents.gameObject.SetActive (false);
		}

		void OnBack()
		{
			target.StartCoroutine (GetRoutineBack ());
		}

		void OnSubmitNewLanguage(string newLanguage)
		{
			// The new language code is applied only when the user presses OK, and the app then
			// returns to the login scene.
			PopupManager.Instance.CreatePopupMessage (LocalizationManager.GetTermTranslation ("Setting/LanguageChanged"),
				LocalizationManager.GetTermTranslation ("Setting/RestartNotice"), Constant.kOk,
				delegate {
					LocalizationManager.CurrentLanguageCode = newLanguage;

					ApplicationManager.instance.BackToSceneLogin ();
				});
		}

		public IEnumerator GetRoutineBack()
		{
			target.panelContents.gameObject.SetActive (true);
			yield return target.languageController.Hide (null);
			yield return target.StartShow ();
			target.languageController.gameObject.SetActive (false);
		}
	}

	public void OnClickButtonFacebook()
	{
		// When the flag and the session are both set, logout runs; otherwise the Facebook link
		// flow runs.
		if (PlayerPrefs.GetInt("LogedIn") == 1 && FacebookAPI.IsLoggedIn) {
			CommandLogoutFacebook command = new CommandLogoutFacebook ();
			StartCoroutine (command.GetRoutine (this));
		} else {
			CommandMergeFacebook command = new CommandMergeFacebook ();
			StartCoroutine (command.GetRoutine (this));
		}
	}

	[System.Serializable]
	public class CommandLogoutFacebook
	{
		MonsterTrainer.WSBaseDataResponse response;
		bool isSuccess;
		WSError error;

		public IEnumerator GetRoutine(UISettingControllerHome target)
		{
			LoadingCanvas.Instance.Show ();
			WebserviceHelper.Instance.Logout (OnFinish);
			// OnFinish assigns response, so this waits for the reply. A successful logout clears
			// the Facebook session and the saved login before loading the Login scene; a failure
			// only shows a toast.
			yield return new WaitUntil (() => response != null);
			LoadingCanvas.Instance.Hide ();

			if (isSuccess) {
				FacebookAPI.LogOut ();
				ApplicationManager.ClearLoginInfo ();
				SceneLoader.LoadLevel ("Login", true);
			} else {
				PopupManager.Instance.CreateToast (error.message);
			}
		}

		public void OnFinish(bool isSuccess, WSError error, MonsterTrainer.WSBaseDataResponse response)
		{
			this.response = response;
			this.isSuccess = isSuccess;
			this.error = error;
		}
	}

	[System.Serializable]
	public class CommandMergeFacebook
	{
		/// <summary>
		/// Set by the 60-second timer so that late Facebook callbacks are ignored.
		/// </summary>
		bool isCanceledFBLogin;
		bool didNavigatedToFB;
		
		UISettingControllerHome target;
		IEnumerator routineCancelFacebookLogin;

		/// <summary>
		/// Ends at once, because the real flow continues through the Facebook and web-service
		/// callbacks that CallFBInit starts.
		/// </summary>
		public IEnumerator GetRoutine(UISettingControllerHome target)
		{
			this.target = target;

			CallFBInit ();
			yield break;
		}

		/// <summary>
		/// Timeout guard: after the delay it hides the loading overlay, drops any Facebook session
		/// and marks the attempt as cancelled. The success paths stop it with StopCoroutine before
		/// it fires.
		/// </summary>
		IEnumerator CancelFBLogin(float delay)
		{
			yield return Yielders.Get(delay);

			if (GameSetting.gameMode == GameSetting.GameMode.test) {
				Debug.Log ("Cancel Login");
			}

			LoadingCanvas.Instance.Hide ();
			if (FacebookAPI.IsLoggedIn) {
				FacebookAPI.LogOut ();
			}
			isCanceledFBLogin = true;
		}

		void CallFBInit()
		{
			// The flag is reset and the timer started before any Facebook call, so a stalled init
			// or login is also covered by the 60-second limit.
			isCanceledFBLogin = false;
			target.StartCoroutine (routineCancelFacebookLogin = CancelFBLogin (60.0f));

			LoadingCanvas.Instance.Show ();
			if (FacebookAPI.IsInitialized) {
				OnInitComplete ();
			} else {
				FacebookAPI.Init (OnInitComplete, OnHideUnity);
			}
		}

		private void OnInitComplete()
		{
			LoadingCanvas.Instance.Hide();

			if (GameSetting.gameMode == GameSetting.GameMode.test) {
				Debug.Log ("FB.Init completed: Is user logged in? " + FacebookAPI.IsLoggedIn);
			}

			// An existing session skips the login dialog and goes straight to the merge request;
			// the cancel check after it only decides whether the timer still needs stopping.
			if (FacebookAPI.IsLoggedIn)
			{
				Debug.Log("Access Token received");
				CallLoginService();

				if (isCanceledFBLogin) {
					return;
				}

				target.StopCoroutine (routineCancelFacebookLogin);
			}
			else
			{
				LoginCallback();
			}
		}

		private void OnHideUnity(bool isGameShown)
		{
			if (GameSetting.gameMode == GameSetting.GameMode.test) {
				Debug.Log("Is game showing? " + isGameShown);
			}
		}

		private void LoginCallback()
		{
			didNavigatedToFB = true;

			FacebookAPI.LogIn (delegate(FBAPILoginResult _result) {
				didNavigatedToFB = false;

				// A result that arrives after the timeout is dropped, since the timer has already
				// hidden the overlay and logged out.
				if (isCanceledFBLogin) {
					LoadingCanvas.Instance.Hide ();
					return;
				}

				target.StopCoroutine (routineCancelFacebookLogin);

				// An error, or a closed dialog with no session, clears the saved LogedIn flag;
				// only a real session goes on to the merge.
				if (_result.Error != null) {
					LoadingCanvas.Instance.Hide ();
					if (GameSetting.gameMode == GameSetting.GameMode.test) {
						Debug.Log ("Error Response:\n" + _result.Error);
					}

					PlayerPrefs.DeleteKey ("LogedIn");
				} else if (!FacebookAPI.IsLoggedIn) {
					LoadingCanvas.Instance.Hide ();
					if (GameSetting.gameMode == GameSetting.GameMode.test) {
						Debug.Log ("Login cancelled by Player");
					}

					PlayerPrefs.DeleteKey ("LogedIn");
				} else {
					if (GameSetting.gameMode == GameSetting.GameMode.test) {
						Debug.Log (_result.RawResult);
					}

					CallLoginService ();
				}
			});
		}

		void CallLoginService()
		{
			LoadingCanvas.Instance.Show ();

			string accessToken = FacebookAPI.AccessTokenString;
			// Sends the current Facebook access token to the merge web service; OnFinishMerge
			// handles the reply.
			WebserviceHelper.Instance.MergeFBAccount(accessToken, OnFinishMerge);
		}

		public void OnFinishMerge(bool isSuccess, WSError error, MonsterTrainer.WSBaseDataResponse response)
		{
			LoadingCanvas.Instance.Hide();

			if (isSuccess) {
				PopupManager.Instance.CreatePopupMessage (LocalizationManager.GetTermTranslation ("Setting/AccountLinkSuccess"),
					LocalizationManager.GetTermTranslation ("Setting/YouWillMove"), Constant.kOk, MoveToLogInScreen);
			}
			else
			{
				// On failure the Facebook session is dropped, so the button shows the link text
				// again on the next refresh.
				FacebookAPI.LogOut ();
				PopupManager.Instance.CreatePopupMessage (Constant.kError, error.message, Constant.kOk);
			}
		}

		void MoveToLogInScreen()
		{
			// Clears the web-service token, resets the guest token and saves the Normal login type
			// before reloading the Login scene.
			WebserviceHelper.Instance.accessToken = null;
			GuestManager.accessToken = "guest";
			PlayerPrefs.SetInt("LoginType", (int)LoginMode.Normal);

			SceneLoader.LoadLevel ("Login", true);
		}
	}
}
