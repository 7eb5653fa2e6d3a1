/*
 * Drives account deletion. The user must type the confirmation word and accept a dialog; a nested
 * command then calls the web service, waits for its callback, and either sends the user back to
 * login with saved credentials cleared or shows the error. Show and OnClickButtonBack form a pair
 * on the back-key stack, one registering this screen's handler and the other removing it.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using I2.Loc;

public class UIDeleteAccountController : MonoBehaviour 
{
	public UIDeleteAccount deleteAccountView;

	public System.Action callbackOnBack;

	public void OnClickButtonSubmit()
	{
		// The comparison ignores case, so "delete" or "DELETE" also passes; any other text shows a
		// warning and stops.
		if (!string.Equals (deleteAccountView.inputCommand.text, "Delete", System.StringComparison.OrdinalIgnoreCase)) {
			PopupManager.Instance.CreatePopupMessage (Constant.kWarning,
				LocalizationManager.GetTermTranslation ("Setting/TypeDeleteWarning"), 
				Constant.kOk);
			return;
		}

		// DeleteAccount is passed to this dialog as its action callback.
		PopupManager.Instance.CreatePopupDialog (LocalizationManager.GetTermTranslation ("Setting/AreYouSure"), 
			LocalizationManager.GetTermTranslation ("Setting/DeleteAccountCantRecover"), 
			LocalizationManager.GetTermTranslation ("Setting/Delete"), 
			Constant.kCancel, 
			DeleteAccount, 
			null, true);
	}

	void DeleteAccount()
	{
		CommandDeleteAccount command = new CommandDeleteAccount ();
		StartCoroutine (command.GetRoutine (this));
	}

	public class CommandDeleteAccount
	{
		MonsterTrainer.WSBaseDataResponse response;
		bool isSuccess;
		WSError error;

		public IEnumerator GetRoutine(UIDeleteAccountController target)
		{
			WebserviceHelper.Instance.DeleteAccount (OnFinishWebService);
			// The web-service callback assigns response, so waiting for a non-null response is how
			// the routine learns the request has finished.
			yield return new WaitUntil (() => response != null);
			LoadingCanvas.Instance.Hide ();

			if (isSuccess) {
				PopupManager.Instance.CreatePopupMessage (LocalizationManager.GetTermTranslation ("Setting/AccountDeleted"), 
					LocalizationManager.GetTermTranslation ("Setting/YouWillMove"), 
					Constant.kOk,
					OnClickButtonOk);
			} else {
				PopupManager.Instance.CreatePopupMessage (Constant.kError, error.message, Constant.kOk);
			}
		}

		void OnClickButtonOk()
		{
			// The Facebook session and the saved login are both cleared before returning to the
			// login scene, so nothing from the deleted account stays signed in.
			if (FacebookAPI.IsLoggedIn) {
				FacebookAPI.LogOut ();
			}

			ApplicationManager.ClearLoginInfo ();
			ApplicationManager.instance.BackToSceneLogin ();
		}

		public void OnFinishWebService(bool isSuccess, WSError error, MonsterTrainer.WSBaseDataResponse response)
		{
			this.response = response;
			this.isSuccess = isSuccess;
			this.error = error;
		}
	}

	public void OnClickButtonClear()
	{ 
		deleteAccountView.ResetAll ();
	}

	public void OnClickButtonBack()
	{
		// Removes the handler that Show registered, before notifying the caller.
		PressBackKeyController.instance.RemoveCurrentCallback ();

		if (callbackOnBack != null) {
			callbackOnBack.Invoke ();
		}
	}

	public Coroutine Show(System.Action callbackOnBack)
	{
		gameObject.SetActive (true);

		deleteAccountView.ResetAll ();

		PressBackKeyController.instance.RegisterNewCallback (OnClickButtonBack);

		if (GoogleAnalyticsV4.instance != null) {
			GoogleAnalyticsV4.instance.LogScreen ("DeleteAccount");
		}

		this.callbackOnBack = callbackOnBack;
		return deleteAccountView.TransitionIn ();
	}

	public Coroutine Hide()
	{
		return deleteAccountView.TransitionOut ();
	}
}
