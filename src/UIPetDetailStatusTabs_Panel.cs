/*
 * Tracks which of two tab toggles is selected and reports changes. Awake clears both toggles and
 * Start turns Basic on. Each handler ignores off events and re-selection of the current tab.
 * Otherwise it records the tab, plays the switch sound and calls callbackOnChangeTab.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIPetDetailStatusTabs_Panel : MonoBehaviour
{
	[Header ("[Setup]")]
	public Toggle tabBasic;
	public Toggle tabSkills;

	[Header ("[Debug]")]
	public Toggle lastSelectedTab;
	public Action callbackOnChangeTab;

	public void Awake ()
	{
		tabBasic.isOn = false;
		tabSkills.isOn = false;
	}

	public void Start ()
	{
		tabBasic.isOn = true;
	}

	public void OnClickTabBasic (bool isOn)
	{
		if (lastSelectedTab == tabBasic || !isOn) {
			return;
		}
		OnSwitchOn (tabBasic);
	}

	public void OnClickTabSkill (bool isOn)
	{
		if (lastSelectedTab  == tabSkills || !isOn) {
			return;
		}
		OnSwitchOn (tabSkills);
	}

	void OnSwitchOn (Toggle toggle)
	{
		lastSelectedTab = toggle;
		AudioManager.PlaySound (DataAudioList.Instance.listAudioInUi.switchTab, 1f);

		if (callbackOnChangeTab != null) {
			callbackOnChangeTab ();
		}
	}
}
