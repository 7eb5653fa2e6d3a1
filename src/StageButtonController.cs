/*
 * Controls one stage button. A click passes its StageInfo to onClick. Star display is driven by
 * the stored starAchieved for this stage's id: Refresh shows the earned stars instantly, while
 * ShowStarAchieved reveals the slots one at a time, popping each earned star with a sound.
 * BecomeActive plays a two-step scale tween and yields until it has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageButtonController : MonoBehaviour
{

    public Button button;
    public StageInfo stageInfo;
    public Action<StageInfo> onClick;
    [SerializeField]List<Image> listImageStar;
    public List<Image> listImageStarBG;
    public GameObject groupStar;

    public AudioClip starAchievedAudio; 

    public void OnClick()
    {
        if (this.onClick != null)
        {
            this.onClick(stageInfo);
        }
    }

    public void Refresh()
    {
        var stageData = DataManager.Instance.storyModeData.GetStageDataWithId(stageInfo.id);
        for (int i = 0; i < listImageStar.Count; i++)
        {
            listImageStar[i].gameObject.SetActive(false);
        }
        // starAchieved must not exceed listImageStar.Count, or the next loop indexes past the
        // list.
        var starAmount = stageData.starAchieved;
        for (int i = 0; i < starAmount; i++)
        {
            listImageStar[i].gameObject.SetActive(true);
        }
        // With zero stars, the whole star group is hidden.
        if (starAmount > 0)
        {
            groupStar.SetActive(true);    
        }
        else
        {
            groupStar.SetActive(false);
        }
    }

    public IEnumerator ShowStarAchieved()
    {
        var stageData = DataManager.Instance.storyModeData.GetStageDataWithId(stageInfo.id);
        int starAmount = stageData.starAchieved;
        groupStar.SetActive(true);
        // Uses listImageStarBG's count but also indexes listImageStar, so both lists need at least
        // that many entries.
        for (int i = 0; i < listImageStarBG.Count; i++)
        {
            listImageStarBG[i].gameObject.SetActive(false);
            listImageStar[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < listImageStarBG.Count; i++)
        {
            // Pauses before each slot, so the slots appear one after another.
            yield return Yielders.Get(0.2f);
            listImageStarBG[i].gameObject.SetActive(true);
            // For example, with 2 stars earned out of 3 slots, slots 0 and 1 pop and play sound,
            // and slot 2 shows only its background.
            if (i < starAmount)
            {
                listImageStar[i].gameObject.SetActive(true);
                AudioManager.PlaySound(starAchievedAudio, 1f);
                const float desScale1 = 1.4f;
                const float desScale2 = 1f;
                var star = listImageStar[i].gameObject;
                // Pops the star to 1.4 and back to 1 over 0.1 seconds each; the tween is not
                // awaited, so the next slot's wait runs alongside it.
                LeanTween.scale(star, new Vector3(desScale1, desScale1, desScale1), 0.1f).setOnComplete(() =>
                {
                    LeanTween.scale(star, new Vector3(desScale2, desScale2, desScale2), 0.1f).setOnComplete(() =>
                    {

                    });
                });
            }
        }
    }

    public IEnumerator BecomeActive()
    {
        const float desScale1 = 1.6f;
        const float desScale2 = 1.2f;
        var isWaitingForScale = true;
        // Grows to 1.6 and then settles at 1.2, 0.3 seconds each; the inner completion clears the
        // flag.
        LeanTween.scale(gameObject, new Vector3(desScale1, desScale1, desScale1), 0.3f).setOnComplete(() =>
        {
            LeanTween.scale(gameObject, new Vector3(desScale2, desScale2, desScale2), 0.3f).setOnComplete(() =>
            {
                isWaitingForScale = false;
            });
        });
        // Polls each frame until both tweens have completed, so callers can yield on this routine
        // to wait for the whole effect.
        while (isWaitingForScale)
        {
            yield return null;
        }
        yield return null;
    }
}
