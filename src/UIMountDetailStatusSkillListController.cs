/*
 * Builds the scrolling list of skill rows for mountDetail, with active skills first and passive
 * skills after. Rows are reused between refreshes, and only as many are created or destroyed as
 * needed to match the skill count. Each row's upgrade click comes back here and is passed to the
 * owner's callback, unless the skill or the callback is null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMountDetailStatusSkillListController : UIPanel
{
    [Header("[Settings]")]
    public UIMountDetailStatusSkillItemController prefabItem;
    public ScrollRect scrollView;
	[Header("[Debug]")]
	public List<UIMountDetailStatusSkillItemController> listItem;
    public MountDetail mountDetail;

    public System.Action<PassiveSkillDetail> callbackOnCLickUpgradePassiveSkill;
    public System.Action<ActiveSkillDetail> callbackOnCLickUpgradeActiveSkill;

	public void OnClickButtonUpgradePassive(PassiveSkillDetail skillDetail)
	{
		if (skillDetail == null)
		{
			return;
		}

		if (callbackOnCLickUpgradePassiveSkill == null)
		{
			return;
		}

		callbackOnCLickUpgradePassiveSkill(skillDetail);
	}

    public void OnClickButtonUpgradeActive(ActiveSkillDetail skillDetail)
	{
		if (skillDetail == null)
		{
			return;
		}

		if (callbackOnCLickUpgradeActiveSkill == null)
		{
			return;
		}

		callbackOnCLickUpgradeActiveSkill(skillDetail);
	}

    public Coroutine StartRefresh()
	{
        gameObject.SetActive(true);
		return StartCoroutine(Refresh());
	}
	
	public IEnumerator Refresh()
	{
		var listSkillActive = mountDetail.activeSkills;
		var listSkillPassive = mountDetail.passiveSkills;

		var size = listSkillPassive.Count + listSkillActive.Count;

		// Rows cloned from the hidden template start inactive, and each row in use is activated in
		// the loops below.
		prefabItem.gameObject.SetActive(false);
		// The row count is matched to the skill count by trimming from the front or appending
		// clones; for example, 2 active and 3 passive skills give 5 rows.
		while (listItem.Count > size)
		{
			Destroy(listItem[0].gameObject);
			listItem.RemoveAt(0);
		}
		while (listItem.Count < size)
		{
			var item = Instantiate(prefabItem);
			// Each row's clicks are wired only once, when the row is created, and reused rows keep
			// that wiring.
			item.onCLickUpgradePassiveSkill = OnClickButtonUpgradePassive;
			item.onCLickUpgradeActiveSkill = OnClickButtonUpgradeActive;
			item.transform.SetParent(scrollView.content, false);
			listItem.Add(item);
		}
		// itemIndex carries on across both loops, so passive rows follow the active ones. One row
		// is filled per frame.
		int itemIndex = 0;
		for (int i = 0; i < listSkillActive.Count; i++)
		{
			var item = listItem[itemIndex++];
			item.gameObject.SetActive(true);
			item.StartShowActiveSkill(listSkillActive[i], mountDetail);
			yield return null;
		}
		for (int i = 0; i < listSkillPassive.Count; i++)
		{
			var item = listItem[itemIndex++];
			item.gameObject.SetActive(true);
			item.StartShowPassiveSkill(listSkillPassive[i], mountDetail);
			yield return null;
		}
	}

	public Coroutine StartShow(MountDetail newMountDetail)
	{
		return StartCoroutine(Show(newMountDetail));
	}

	public IEnumerator Show(MountDetail newMountDetail)
	{
		yield return null;
	}
}
