/*
 * Fills a monster panel from a PetDetail, or hides the avatar and level and shows zero stars when
 * the slot has no pet. StartShow activates the object, then stores the detail and refreshes inside
 * a coroutine that finishes on its first step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InterchangeEventFormationPetController : MonoBehaviour
{
    #region Setup

    [Header("[Setup]")]
    public InterchangeEventFormationMonsterPanel monsterPanel;

    [Header("[Debug]")]
    public PetDetail petDetail;

    #endregion

    public void StartReset()
    {
        monsterPanel.imageAvatar.enabled = false;
        monsterPanel.startList.StartShow(0);
        monsterPanel.textLevel.enabled = false;
    }

    public void StartRefresh()
    {
        if (petDetail == null)
        {
            StartReset();
            return;
        }

        monsterPanel.startList.StartShow(petDetail.levelEvolution);
        // These are re-enabled because StartReset may have disabled the avatar and level text for
        // an earlier empty slot.
        monsterPanel.imageAvatar.enabled = (true);
        monsterPanel.imageAvatar.sprite = petDetail.GetCurrentModelInfo().modelSprite;

        monsterPanel.textLevel.enabled = (true);
        monsterPanel.textLevel.text = string.Format("{0} {1}", I2.Loc.LocalizationManager.GetTermTranslation("Leaderboard/Leaderboard_Level2"), petDetail.level);
    }

    public Coroutine StartShow(PetDetail newPetDetail)
    {
        gameObject.SetActive(true);
        return StartCoroutine(Show(newPetDetail));
    }

    public IEnumerator Show(PetDetail newPetDetail)
    {
        petDetail = newPetDetail;
        StartRefresh();

        yield break;
    }
}
