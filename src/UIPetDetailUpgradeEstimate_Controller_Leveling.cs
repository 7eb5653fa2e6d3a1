/*
 * Shows pet leveling by feeding. Refresh shows the pet's current exp bar, level and main stat.
 * Estimate previews result, and Animate runs CommandAnimate, which fills the bar across levels and
 * fires callbackOnLevelUp as levels go up. A gain rate packs levels gained into its integer part
 * and the fill of the level being filled into its fraction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ST;
using I2.Loc;

public class UIPetDetailUpgradeEstimate_Controller_Leveling : MonoBehaviour // Estimate and animation
{
    public UIMountProgessController expController; // Exp controller in here instead on level controller.
    public UIEstimateControllerNumber levelController;
    public UIEstimateControllerNumber mainStatController;
    public Text textCost;

    public PetDetail petDetail;
    public LevelingPetResult result;
    public List<PetDetail> listPetSelected;

    public System.Action callbackOnLevelUp;

    public void ResetData()
    {
        // The cost text shows 0 when there is no result.
        textCost.text = string.Format("{0}", 0);
    }

    public void Refresh()
    {
        // Below the cap the bar is exp over expLimit, e.g. 45 of 60 gives 0.75 and "75 %". At the
        // cap it is full and shows the localized MAX term.
        if (petDetail.level < petDetail.levelCap)
        {
            float gainRate = (float)petDetail.exp / (float)petDetail.expLimit;
            expController.imageValue.fillAmount = gainRate;
            // FloorToInt rounds down, so 99.9 % shows as 99.
            expController.textQuantity.text = string.Format("{0:0} %", Mathf.FloorToInt(gainRate * 100));
            expController.imageValue.imageFill.color = Color.white;
        }
        else
        {
            expController.imageValue.fillAmount = 1f;

            expController.textQuantity.text = LocalizationManager.GetTermTranslation("MountPetDetail/MAX");
            expController.imageValue.imageFill.color = Color.white;
        }
        levelController.textValueCurrent.text = petDetail.level.ToString();
        levelController.imageArrow.enabled = false;
        levelController.textValueEstimate.text = string.Empty;

        PetStat mainStat = petDetail.myInfo.MainStat(petDetail.level);
        mainStatController.textLabel.text = string.Format("{0} :", mainStat.myName);
        mainStatController.textValueCurrent.text = mainStat.value;
        mainStatController.imageArrow.enabled = false;
        mainStatController.textValueEstimate.text = string.Empty;

        // With no result, the cost falls back to ResetData's 0.
        if (result != null) textCost.text = string.Format("{0}", result.goldNeedToLeveling);
        else ResetData();

    }

    public void Estimate()
    {
        // Example: level 5, result.newLevel 7, newExp 30, ExpNeedToUpLevel(7) 120 gives 2 + 0.25 =
        // 2.25, which the text shows as "225 %".
        float gainRate = result.newLevel - petDetail.level + (float)result.newExp / (float)PetData.ExpNeedToUpLevel(result.newLevel);
        expController.imageValue.fillAmount = gainRate;
        expController.textQuantity.text = string.Format("{0:0} %", Mathf.FloorToInt(gainRate * 100));

        levelController.imageArrow.enabled = true;
        levelController.textValueCurrent.text = petDetail.level.ToString();
        levelController.textValueEstimate.text = result.newLevel.ToString();

        PetStat mainStat = petDetail.myInfo.MainStat(petDetail.level);
        // The main stat is read from myInfo at the current level and at the estimated level.
        PetStat mainStatEstimated = petDetail.myInfo.MainStat(result.newLevel);
        mainStatController.imageArrow.enabled = true;
        mainStatController.textLabel.text = string.Format("{0} :", mainStat.myName);
        mainStatController.textValueCurrent.text = mainStat.value;
        mainStatController.textValueEstimate.text = mainStatEstimated.value;

        textCost.text = string.Format("{0}", result.goldNeedToLeveling);
    }

    /// <summary>
    /// The routine starts from the given fill fraction and level, and reads target.result and
    /// target.petDetail while it runs.
    /// </summary>
    public Coroutine Animate(float fromGainRate, int fromLevel)
    {
        CommandAnimate command = new CommandAnimate();
        command.fromGainRate = fromGainRate;
        command.fromLevel = fromLevel;

        return StartCoroutine(command.GetRoutine(this));
    }

    [System.Serializable]
    public class CommandAnimate
    {
        public float fromGainRate;
        public int fromLevel;
        /// <summary>
        /// The animation length in seconds.
        /// </summary>
        public float duration = 2;

        public IEnumerator GetRoutine(UIPetDetailUpgradeEstimate_Controller_Leveling target)
        {
            UIMountProgessController expController = target.expController;
            UIEstimateControllerNumber levelController = target.levelController;
            UIEstimateControllerNumber mainStatController = target.mainStatController;

            // Measured from fromLevel, so the integer part is the number of levels crossed during
            // the animation.
            float toGainRate = target.result.newLevel - fromLevel + (float)target.result.newExp / (float)PetData.ExpNeedToUpLevel(target.result.newLevel);
            float gainRate = fromGainRate;
            int level = fromLevel;

            expController.imageValue.fillAmount = fromGainRate;
            levelController.textValueCurrent.text = fromLevel.ToString();
            expController.imageValue.imageFill.color = Color.white;

            float progress = 0f;
            // progress rises by smoothDeltaTime / duration each frame. SmoothStep clamps it to 1,
            // so the last frame lands exactly on toGainRate.
            while (progress < 1f)
            {
                progress += Time.smoothDeltaTime / duration;
                gainRate = Mathf.SmoothStep(fromGainRate, toGainRate, progress);
                // Only the fraction is drawn, so the bar wraps once per level, e.g. 2.25 wraps
                // twice and ends at 0.25.
                expController.imageValue.fillAmount = gainRate - (int)gainRate;
                expController.textQuantity.text = string.Format("{0:0} %", Mathf.Floor(expController.imageValue.fillAmount * 100));

                // If several levels pass in one frame, the level jumps straight to the new value
                // and the callback fires once for that frame.
                if (fromLevel + (int)gainRate > level)
                {
                    level = fromLevel + (int)gainRate;
                    levelController.textValueCurrent.text = level.ToString();

                    if (target.callbackOnLevelUp != null) target.callbackOnLevelUp();
                }

                yield return null;
            }

            // The animated end state is then replaced by petDetail's stored exp, or by MAX at the
            // cap.
            if (target.petDetail.level < target.petDetail.levelCap)
            {
                float percent = (float)target.petDetail.exp / (float)target.petDetail.expLimit;
                expController.imageValue.fillAmount = percent;
                expController.textQuantity.text = string.Format("{0:0} %", Mathf.Floor(percent * 100));
                expController.imageValue.imageFill.color = Color.white;
            }
            else
            {
                expController.imageValue.fillAmount = 1f;
                expController.textQuantity.text = LocalizationManager.GetTermTranslation("MountPetDetail/MAX");
                expController.imageValue.imageFill.color = Color.white;
            }

            // Only the current stat text is updated, to the value at result.newLevel; the estimate
            // text is left as it was.
            mainStatController.textValueCurrent.text = target.petDetail.myInfo.MainStat(target.result.newLevel).value;
        }
    }
}
