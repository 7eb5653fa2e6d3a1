/*
 * Mirrors the 3D Touch and second-finger settings in two toggles: Start reads both flags from
 * DataManager, and each toggle handler writes its new state straight back.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISettingSkillActivationController : MonoBehaviour 
{
	public Toggle toggle3DTouch;
	public Toggle toggleSecondFingger;

	public void Start()
	{
		StartRefresh ();
	}

	public void StartRefresh()
	{
		toggle3DTouch.isOn = DataManager.Instance.canUseForceTouchForIOS;
		toggleSecondFingger.isOn = DataManager.Instance.canUseDoubleFinger;
	}

	public void OnClickButton3DTouch(bool isOn)
	{
		DataManager.Instance.canUseForceTouchForIOS = isOn;
	}

	public void OnClickButtonSecondFinger(bool isOn)
	{
		DataManager.Instance.canUseDoubleFinger = isOn;
	}
}
