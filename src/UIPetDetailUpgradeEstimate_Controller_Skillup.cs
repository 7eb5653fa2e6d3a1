/*
 * Fills the skill-up preview like the upgrade estimate but appends the stat unit to both values.
 * It also switches between a max-level view and an upgrade view: at max level the cost, gold icon,
 * estimate values and arrows are hidden and textMax is shown, otherwise the reverse. skillDetail,
 * result and petDetail must be set first.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using ST;

public class UIPetDetailUpgradeEstimate_Controller_Skillup : MonoBehaviour
{
    [Header("[Setup]")]
    public UIBasicSkillController skillController;
    public UIEstimateControllerNumber levelController;
    public UIEstimateControllerNumber statController;
    public Text textCost;
    public Text textMax;
    public Image imageGold;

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
        // The unit from GetMainStatUnit is appended with no space, e.g. a value of 12 and a unit
        // of "%" gives "12%".
        statController.textValueCurrent.text = string.Format("{0}{1}", skillDetail.myInfo.GetMainValueDetail(skillDetail.level, petDetail).value, UI.PassiveSkillView.GetMainStatUnit(skillDetail));
        statController.textValueEstimate.text = string.Format("{0}{1}", skillDetail.myInfo.GetMainValueDetail(result.newLevel, petDetail).value, UI.PassiveSkillView.GetMainStatUnit(skillDetail));

        skillController.imageIcon.sprite = skillDetail.myInfo.avatar;
        skillController.textName.text = skillDetail.myInfo.myName;
        skillController.textDescription.text = skillDetail.myInfo.description;

        // The cost is written even at max level, where it is then hidden.
        textCost.text = string.Format("{0}", PetData.GoldNeedToUpgradePassiveSkill(skillDetail.level));
        // Both branches set the same six objects, so the view stays consistent when one panel is
        // refreshed for skills above and below max level.
        if (skillDetail.IsMaxLevel())
        {
            textMax.gameObject.SetActive(true);

            textCost.gameObject.SetActive(false);
            imageGold.gameObject.SetActive(false);

            levelController.textValueEstimate.gameObject.SetActive(false);
            levelController.imageArrow.gameObject.SetActive(false);

            statController.textValueEstimate.gameObject.SetActive(false);
            statController.imageArrow.gameObject.SetActive(false);
        }
        else
        {
            textMax.gameObject.SetActive(false);

            textCost.gameObject.SetActive(true);
            imageGold.gameObject.SetActive(true);

            levelController.textValueEstimate.gameObject.SetActive(true);
            levelController.imageArrow.gameObject.SetActive(true);

            statController.textValueEstimate.gameObject.SetActive(true);
            statController.imageArrow.gameObject.SetActive(true);
        }
    }
}
