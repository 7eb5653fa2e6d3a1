/*
 * Fills a passive-skill upgrade preview. It shows the current and estimated skill level, the main
 * stat at both levels for the pet, the skill's icon, name and description, and the gold cost.
 * skillDetail, result and petDetail must all be set before Refresh is called.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using ST;

public class UIPetDetailUpgradeEstimate_Controller : MonoBehaviour
{
    [Header("[Setup]")]
    public UIBasicSkillController skillController;
    public UIEstimateControllerNumber levelController;
    public UIEstimateControllerNumber statController;
    public Text textCost;

    [Header("[Debug]")]
    public PetDetail petDetail;
    public List<PetDetail> listPetselected;
    public PassiveSkillDetail skillDetail;
    public UpgradePassiveSkillPetResult result;

    public void Refresh()
    {
        levelController.textValueCurrent.text = string.Format("{0}", skillDetail.level);
        levelController.textValueEstimate.text = string.Format("{0}", result.newLevel);

        statController.textLabel.text = string.Format("{0} :", UI.PassiveSkillView.GetMainStatName(skillDetail));
        // Both values come from GetMainValueDetail with the same pet, differing only in level, so
        // the two numbers can be compared side by side.
        statController.textValueCurrent.text = string.Format("{0}", skillDetail.myInfo.GetMainValueDetail(skillDetail.level, petDetail).value);
        statController.textValueEstimate.text = string.Format("{0}", skillDetail.myInfo.GetMainValueDetail(result.newLevel, petDetail).value);

        skillController.imageIcon.sprite = skillDetail.myInfo.avatar;
        skillController.textName.text = skillDetail.myInfo.myName;
        skillController.textDescription.text = skillDetail.myInfo.description;

        // The cost is looked up by the current skill level, not by result.newLevel.
        textCost.text = string.Format("{0}", PetData.GoldNeedToUpgradePassiveSkill(skillDetail.level));
    }
}
