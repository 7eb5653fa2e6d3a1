/*
 * Drives the evolution preview in three stages. StartShow shows only the current values, Estimate
 * shows current against estimated once result is set, and Animate switches the display to the
 * post-evolution state and shows the first unlocked skill. Each stage sets the arrows, the
 * estimate texts and visibility itself, so the stages can be called in sequence on the same
 * objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ST;

public class UIPetDetailUpgradeEstimate_Controller_Evolution : MonoBehaviour // Estimate and animation
{
    public UIEstimateControllerStars starsController;
    public UIEstimateControllerNumber maxLevelController;
    public UIEstimateControllerNumber skillCountController;
    public UIIconLabelController skillController;
    public Text textCost;

    public PetDetail petDetail;
    public EvolvePetResult result;
    public List<PetDetail> listPetSelected;

    public void StartShow()
    {
        // Entry 0 is the current star row and entry 1 the estimated row, so the list needs at
        // least two entries.
        UIStarList starListEstimate = starsController.listStarsController[0];
        UIStarList starListEstimated = starsController.listStarsController[1];

        // Before an estimate, the estimated star row, the arrow and the skill-count texts are
        // blanked or hidden.
        starListEstimated.gameObject.SetActive(false);
        starsController.imageArrow.enabled = false;

        // The current max level is derived from the current evolution level through
        // NextLvToEvolve.
        maxLevelController.textValueCurrent.text = string.Format("{0}", PetData.NextLvToEvolve(petDetail.levelEvolution));
        maxLevelController.textValueEstimate.text = string.Empty;
        maxLevelController.imageArrow.enabled = false;

        skillCountController.gameObject.SetActive(true);
        skillCountController.textValueCurrent.text = string.Empty;
        skillCountController.textValueEstimate.text = string.Empty;
        skillCountController.imageArrow.enabled = false;

        skillController.gameObject.SetActive(false);
    }

    public void Estimate()
    {
        UIStarList starListEstimate = starsController.listStarsController[0];
        UIStarList starListEstimated = starsController.listStarsController[1];

        // Both star rows are refreshed after their amount is set, e.g. 2 current stars and 3
        // estimated stars.
        starListEstimate.amount = petDetail.levelEvolution;
        starListEstimate.StartRefresh();
        starListEstimated.gameObject.SetActive(true);
        starListEstimated.amount = result.newLevelEvolution;
        starListEstimated.StartRefresh();
        starsController.imageArrow.enabled = true;

        maxLevelController.textValueCurrent.text = string.Format("{0}", PetData.NextLvToEvolve(petDetail.levelEvolution));
        maxLevelController.textValueEstimate.text = string.Format("{0}", result.newLevelCap);
        maxLevelController.imageArrow.enabled = true;

        skillCountController.textValueCurrent.text = petDetail.passiveSkills.Count.ToString();
        // The estimated count is always the current count plus one, whatever result contains.
        skillCountController.textValueEstimate.text = (petDetail.passiveSkills.Count + 1).ToString();
        skillCountController.imageArrow.enabled = true;

        skillController.gameObject.SetActive(false);

        // The gold cost is keyed on the current evolution level.
        textCost.text = string.Format("{0}", PetData.GoldNeedToEvolve(petDetail.levelEvolution));
    }

    public Coroutine Animate(int fromLevelEvolution, int fromMaxLevel)
    {
        UIStarList starListEstimate = starsController.listStarsController[0];

        // Row 0 now shows the new evolution level, and the max level shows result.newLevelCap with
        // no estimate.
        starListEstimate.amount = result.newLevelEvolution;
        starListEstimate.StartRefresh();

        maxLevelController.textValueCurrent.text = string.Format("{0}", result.newLevelCap);
        maxLevelController.textValueEstimate.text = string.Empty;
        maxLevelController.imageArrow.enabled = false;

        skillCountController.gameObject.SetActive(false);

        skillController.gameObject.SetActive(true);
        // Throws if result.listPassiveSkillUnlocked is empty; only the first unlocked skill is
        // shown.
        PassiveSkillDetail passiveSkillDetail = result.listPassiveSkillUnlocked[0];
        skillController.imageIcon.sprite = passiveSkillDetail.myInfo.avatar;
        skillController.textLabel.text = passiveSkillDetail.myInfo.myName;

        return null;
    }

}
