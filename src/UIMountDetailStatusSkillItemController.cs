/*
 * Shows one row in the skill list, holding either an active or a passive skill of a mount.
 * ShowActiveSkill and ShowPassiveSkill store the skill and the mount and clear the other skill
 * kind. They then run the matching refresh, which fills the texts and icon and sets the upgrade
 * button and lock panel. The upgrade highlight is hidden first and turned back on only by the
 * result callback from the mount's upgrade check. Upgrade clicks are forwarded, with the stored
 * skill, to the handler for its kind.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class UIMountDetailStatusSkillItemController : MonoBehaviour
{
	public Text textType;
	public Text textName;
	public Text textInfo;
	public Text textStat;
	public Text textLevel;
	public Text textButtonUpgrade;
	public Image imageIcon;
	public Image imageButtonUpgrade;
	public Button buttonUpgrage;
	public RectTransform panelLock;
	public Color colorTextActive;
	public Color colorTextPassive;
	public PassiveSkillDetail passiveSkillDetail;
	public ActiveSkillDetail activeSkilDetail;
	public MountDetail mountDetail;

	public System.Action<PassiveSkillDetail> onCLickUpgradePassiveSkill;
	public System.Action<ActiveSkillDetail> onCLickUpgradeActiveSkill;

	public void OnClickButtonUpgrade()
	{
		// Passive is tried first, but the Show methods null the other kind, so normally only one
		// branch can match.
		if (passiveSkillDetail != null && onCLickUpgradePassiveSkill != null)
		{
			onCLickUpgradePassiveSkill(passiveSkillDetail);
			return;
		}

		if (activeSkilDetail != null && onCLickUpgradeActiveSkill != null)
		{
			onCLickUpgradeActiveSkill(activeSkilDetail);
			return;
		}
	}

	public Coroutine StartRefreshActiveSkill()
	{
		return StartCoroutine(RefreshActiveSkill());
	}
	
	public IEnumerator RefreshActiveSkill()
	{
		// Hiding the highlight first stops a highlight left over from this row's previous skill
		// from staying on while the new check runs.
		HighlighterManager.StartSetVisible(imageButtonUpgrade, false);
		var skillInfo = activeSkilDetail.myInfo;
		// When the skill info is null, the name, description, stat and icon keep whatever they
		// showed before.
		if (skillInfo != null)
		{
			textType.text = LocalizationManager.GetTermTranslation("MountPetDetail/Active");
			textType.color = colorTextActive;
			textName.text = skillInfo.myName;
			textInfo.text = skillInfo.description;
			var mainValue = skillInfo.GetMainValueDetail(activeSkilDetail.level, mountDetail);
			// The {1:0} format rounds the main value to a whole number.
			textStat.text = string.Format("{0} : {1:0} {2}", UI.ActiveSkillView.GetMainStatName(activeSkilDetail), mainValue.value, UI.ActiveSkillView.GetMainStatUnit(activeSkilDetail));
			imageIcon.sprite = skillInfo.avatar;
		}

		// Active skills are gated only by the mount being summoned; passive skills also need their
		// own unlock flag.
		if (mountDetail.hasSummoned)
		{
			textLevel.text = string.Format(LocalizationManager.GetTermTranslation("MountPetDetail/LevelSkill"), activeSkilDetail.level);
			buttonUpgrage.gameObject.SetActive(true);
			panelLock.gameObject.SetActive(false);
			if (activeSkilDetail.IsMaxLevel())
			{
				buttonUpgrage.interactable = false;
				textButtonUpgrade.text = LocalizationManager.GetTermTranslation("MountPetDetail/MAX");
			}
			else
			{
				buttonUpgrage.interactable = true;
				textButtonUpgrade.text = LocalizationManager.GetTermTranslation("MountPetDetail/Upgrade");
				// The upgrade check runs only below the maximum level, and its result arrives
				// through OnFinishCheckUpgradeActiveSkill.
				mountDetail.CheckUpgradeActiveSkill(activeSkilDetail, OnFinishCheckUpgradeActiveSkill);
			}
		}
		else
		{
			panelLock.gameObject.SetActive(true);
		}
		yield return null;
	}

	public void OnFinishCheckUpgradeActiveSkill(UpgradeActiveSkillMountResult result)
	{
		// The highlight is shown only for a Successful status, and any other status hides it.
		HighlighterManager.StartSetVisible(imageButtonUpgrade, result.status == UpgradeActiveSkillMountResult.Status.Successful);
	}

	public Coroutine StartRefreshPassiveSkill()
	{
		return StartCoroutine(RefreshPassiveSkill());
	}
	
	public IEnumerator RefreshPassiveSkill()
	{
		HighlighterManager.StartSetVisible(imageButtonUpgrade, false);
		var skillInfo = passiveSkillDetail.myInfo;
		if (skillInfo != null)
		{
			textType.color = colorTextPassive;
			textType.text = LocalizationManager.GetTermTranslation("MountPetDetail/Passive");
			textName.text = skillInfo.myName;
			textInfo.text = skillInfo.description;
			textStat.text = string.Format("{0} : {1:0} {2}", UI.PassiveSkillView.GetMainStatName(passiveSkillDetail), skillInfo.GetMainValueDetail(passiveSkillDetail.level, mountDetail).value, UI.PassiveSkillView.GetMainStatUnit(passiveSkillDetail));
			imageIcon.sprite = skillInfo.avatar;
		}

		// Both conditions are required. Otherwise the level text is cleared, the upgrade button is
		// hidden and the lock panel covers the row.
		if (passiveSkillDetail.unLocked && mountDetail.hasSummoned)
		{
			textLevel.text = string.Format(LocalizationManager.GetTermTranslation("MountPetDetail/LevelSkill"), passiveSkillDetail.level);
			buttonUpgrage.gameObject.SetActive(true);
			panelLock.gameObject.SetActive(false);
			if (passiveSkillDetail.IsMaxLevel())
			{
				buttonUpgrage.interactable = false;
				textButtonUpgrade.text = LocalizationManager.GetTermTranslation("MountPetDetail/MAX");
			}
			else
			{
				buttonUpgrage.interactable = true;
				textButtonUpgrade.text = LocalizationManager.GetTermTranslation("MountPetDetail/Upgrade");
				mountDetail.CheckUpgradePassiveSkill(passiveSkillDetail, OnFinishCheckUpgradePassiveSkill);
			}
		}
		else
		{
			textLevel.text = string.Empty;
			buttonUpgrage.gameObject.SetActive(false);
			panelLock.gameObject.SetActive(true);
		}
		yield return null;
	}

	public void OnFinishCheckUpgradePassiveSkill(UpgradePassiveSkillMountResult result)
	{
		HighlighterManager.StartSetVisible(imageButtonUpgrade, result.status == UpgradePassiveSkillMountResult.Status.Successful);
	}

	public void StartShowActiveSkill(ActiveSkillDetail newSkillDetail, MountDetail newMountDetail)
	{
		StartCoroutine(ShowActiveSkill(newSkillDetail, newMountDetail));
	}

	public IEnumerator ShowActiveSkill(ActiveSkillDetail newSkillDetail, MountDetail newMountDetail)
	{
		this.activeSkilDetail = newSkillDetail;
		// Clearing the passive skill makes OnClickButtonUpgrade route to the active handler.
		this.passiveSkillDetail = null;
		this.mountDetail = newMountDetail;
		yield return StartRefreshActiveSkill();
	}

	public void StartShowPassiveSkill(PassiveSkillDetail newSkillDetail, MountDetail newMountDetail)
	{
		StartCoroutine(ShowPassiveSkill(newSkillDetail, newMountDetail));
	}

	public IEnumerator ShowPassiveSkill(PassiveSkillDetail newSkillDetail, MountDetail newMountDetail)
	{
		this.passiveSkillDetail = newSkillDetail;
		// Clearing the active skill makes the passive branch the only one that can fire.
		this.activeSkilDetail = null;
		this.mountDetail = newMountDetail;
		yield return StartRefreshPassiveSkill();
	}
}
