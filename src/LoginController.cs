using System.Collections;
using UnityEngine;

/// <summary>
/// Login controller.
/// </summary>
public class LoginController : MonoBehaviour {
	/// <summary>
	/// The login manager.
	/// </summary>
	public LoginManager loginManager;
	/// <summary>
	/// The login panel.
	/// </summary>
	public LoginPanel loginPanel;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void Awake()
	{
		// The overlay starts visible and fades in Start; login begins only when the panel reports
		// its animation finished.
		loginPanel.imageOverlay.enabled = true;
		loginPanel.callbackOnFinishAnimation = OnFinishAnimation;

	}
	/// <summary>
	/// Start this instance.
	/// </summary>
	public IEnumerator Start(){
        // Waits for the end of the first frame before the sound, fade and animation begin.
        yield return new WaitForEndOfFrame();
        AudioManager.PlaySound (DataAudioList.Instance.listAudioInUi.cloudFly);
        loginPanel.StartHideOverlayPanel (0.2f);
		loginPanel.animator.enabled = true;
	}
	/// <summary>
	/// Raises the finish animation event.
	/// </summary>
	public void OnFinishAnimation()
	{
		loginManager.StartInit ();
	}
}
