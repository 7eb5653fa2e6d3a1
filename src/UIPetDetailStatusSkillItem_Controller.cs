/*
 * Shows one passive skill row and forwards its upgrade click. Refresh fills the text and icon from
 * skillDetail, reading the current pet from UIPetDetail_Manager's controller to compute the main
 * stat value. Show waits a given delay, refreshes the row, then scales it up from zero.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class UIPetDetailStatusSkillItem_Controller : MonoBehaviour
{
	[Header ("[Setup]")]
	public Text textType;
	public Text textName;
	public Text textInfo;
	public Text textStat;
	public Text textLevel;
	public Text textButtonUpgrade;
	public Image imageIcon;
	public Button buttonUpgrage;
	public RectTransform panelLock;
	public CanvasGroup canvasGroup;

	[Header ("[Debug]")]
	public Action<PassiveSkillDetail> callbackOnClickUpgradeSkill;
	public PassiveSkillDetail skillDetail;

	/// <summary>
	/// Nothing happens unless both a skill and a callback are set; the list controller supplies the
	/// callback when it creates the row.
	/// </summary>
	public void OnClickButtonUpgrade ()
	{
		if (skillDetail == null) {
			return;
		}
		if (callbackOnClickUpgradeSkill == null) {
			return;
		}
		callbackOnClickUpgradeSkill (skillDetail);
	}

	public void Refresh()
	{
		// skillDetail must be assigned before this runs, because it is read here without a null
		// check.
		var skillInfo = skillDetail.myInfo;
		var petDetail = UIPetDetail_Manager.Instance.controller.petDetail;
		textType.text = I2.Loc.LocalizationManager.GetTermTranslation ("MountPetDetail/Passive");
		textName.text = skillInfo.myName;
		textInfo.text = skillInfo.description;
		var mainStatValue = skillInfo.GetMainValueDetail (skillDetail.level, petDetail);
		// Produces a line shaped like "name : value unit", where the value is taken at the skill's
		// current level for the shown pet.
		textStat.text = string.Format ("{0} : {1} {2}",
		                               UI.PassiveSkillView.GetMainStatName (skillDetail),
		                               mainStatValue.value,
		                               UI.PassiveSkillView.GetMainStatUnit (skillDetail));
		imageIcon.sprite = skillInfo.avatar;

		if (skillDetail.unLocked) {
			textLevel.text = string.Format (I2.Loc.LocalizationManager.GetTermTranslation ("MountPetDetail/LevelSkill"),
			                               skillDetail.level);
			buttonUpgrage.gameObject.SetActive (true);
			panelLock.gameObject.SetActive (false);

			// At max level the button stays visible but is disabled and reads MAX.
			if (skillDetail.IsMaxLevel()) {
				buttonUpgrage.interactable = false;
				textButtonUpgrade.text = I2.Loc.LocalizationManager.GetTermTranslation ("MountPetDetail/MAX");
			} else {
				buttonUpgrage.interactable = true;
				buttonUpgrage.gameObject.SetActive (true);
				textButtonUpgrade.text = I2.Loc.LocalizationManager.GetTermTranslation ("MountPetDetail/Upgrade");
			}
		} else {
			// A locked skill shows no level and no upgrade button, only the lock panel.
			textLevel.text = string.Empty;
			buttonUpgrage.gameObject.SetActive (false);
			panelLock.gameObject.SetActive (true);
		}
	}

	public Coroutine StartShow (float delay)
	{
		return StartCoroutine (Show (delay));
	}

	public IEnumerator Show(float delay)
	{
		var behavior = SmartTween.TweenScaleXY (canvasGroup.transform);
		behavior.fromValue = Vector2.zero;
		behavior.duration = 0.4f;
		// Ready is called before the wait, and the row is filled only after it. As a result, rows
		// given rising delays appear one after another.
		behavior.Ready ();

		yield return Yielders.Get (delay);

		Refresh ();

		yield return behavior.ResetRoutine ();
	}
}
