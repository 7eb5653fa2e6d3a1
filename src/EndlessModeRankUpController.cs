/*
 * Shows a rank-up screen: the player's row plus up to four rows below it, numbered from the
 * player's new rank. Awake hides the object, Show fills the rows, plays the rank-up sound and
 * hooks the back key, and Next or back loads the main menu scene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using MonsterTrainer;

public class EndlessModeRankUpController : MonoBehaviour {
	public enum Type{
		League = 0,
		Friend = 1,
		Global = 2
	}

	public CanvasGroup myCanvasGroup;
	public List<EndlessModeRankUpRowController> below4Rows;
	public EndlessModeRankUpRowController myRow;


    void Awake()
    {
        gameObject.SetActive(false);
    }

    public void Show(Type type,WSRankChanged rankChanged){
        PressBackKeyController.instance.RegisterNewCallback(OnButtonNextClicked);
        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogScreen("LeaderboardRankUp");
        }

		myCanvasGroup.alpha = 1.0f;

        gameObject.SetActive(true);

        // Ranks for the rows below are derived from the player's rank. With rankMe 12 they become
        // 13, 14, 15 and 16.
        rankChanged.me.rank = rankChanged.rankMe;
		for (int i=0;i<rankChanged.fourBelow.Count;i++) {
            rankChanged.fourBelow[i].rank = rankChanged.rankMe+i+1; // since server return no "rank" for below
		}

		myRow.SetData (rankChanged.me);
		// Rows beyond the number of entries returned stay hidden, so a short list shows fewer
		// rows.
		for (int i=0;i<below4Rows.Count;i++) {
			if (i < rankChanged.fourBelow.Count) {
				below4Rows [i].gameObject.SetActive (true);
				below4Rows [i].SetData (rankChanged.fourBelow [i]);
			} else {
				below4Rows [i].gameObject.SetActive (false);
			}
		}

        AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.rankUp, 1.0f);

        PressBackKeyController.instance.RegisterNewCallback(OnButtonNextClicked);
	}

	public void OnButtonNextClicked()
	{
        PressBackKeyController.instance.RemoveCurrentCallback();
        SceneLoader.LoadLevel("MainMenu", true);
	}
    
	public void OnButtonShareClicked()
	{
        FacebookAPI.DoPostScreenShot("Yay, I have just reached new best score!", null, null);
	}
}
