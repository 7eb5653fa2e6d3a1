/*
 * View for the account-deletion screen. It clears the typed confirmation text and plays the shared
 * show and hide tweens on its panel and background shadow, returning the Coroutine so callers can
 * wait on them.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIDeleteAccount : MonoBehaviour 
{
	public Image imageBackground;
	public RectTransform panelContents;
	public InputField inputCommand;

	public void ResetAll()
	{
		inputCommand.text = string.Empty;
	}

	public Coroutine TransitionIn()
	{
		return StartCoroutine (CommonTweenFunction.Show (owner: this, panelContents: panelContents, imageBackgroundShadow: imageBackground));
	}

	public Coroutine TransitionOut()
	{
		return StartCoroutine (CommonTweenFunction.Hide (owner: this, panelContents: panelContents, imageBackgroundShadow: imageBackground));
	}
}
