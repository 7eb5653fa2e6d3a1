/*
 * Decides when to remind the player to rate the app. High scores in endless mode are counted up to
 * a cap, and the reminder is due at the cap unless a step-by-step tutorial is active. Rating later
 * resets the count. Rating now clears remindAgain, after which every method returns early or
 * false; it also opens the Android rating URL and logs rate events.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RemindRatingData
{
    // Counts highscores set in endless mode; the rating reminder shows once it reaches the maximum
    int timeGetHighScore;
	public bool remindAgain;
    public int maxTimeGetHighScoreInEndLessMode = 5;

	/// <summary>
	/// Sets the same values as the field initializers, so a new instance starts counting from zero
	/// toward 5.
	/// </summary>
	public RemindRatingData()
	{
		remindAgain = true;
		maxTimeGetHighScoreInEndLessMode = 5;
		timeGetHighScore = 0;
	}

	public void AddTimeGetHighScoreInEndLessMode()
	{
		if(!remindAgain)
		{
			return;
		}
		// The count stops at the cap instead of growing further.
		if(timeGetHighScore >= maxTimeGetHighScoreInEndLessMode)
		{
			return;
		}
		timeGetHighScore++;
	}

    public bool CanShowPopupRemindRating()
    {
	    if(!remindAgain)
        {
            return false;
        }

		// No reminder while any step-by-step tutorial stage is in progress.
		if (DataManager.Instance.stepByStepTutorialStage != StepByStepTutorialStage.None)
		{
			return false;
		}
		if (timeGetHighScore >= maxTimeGetHighScoreInEndLessMode)
		{
			return true;
		}

		return false;
    }
    
	public void RateLater()
    {
		if(!remindAgain)
		{
			return;
		}
        timeGetHighScore = 0;
		// Restores the cap to 5, so the player needs five more high scores before the next
		// reminder.
		maxTimeGetHighScoreInEndLessMode = 5;
    }

    public void RateNow()
    {
		if(!remindAgain)
		{
			return;
		}
        // Cleared before opening the URL, so repeated taps do nothing.
        remindAgain = false;
		Application.OpenURL(Constant.androidRatingURL());
        if(Facebook.Unity.FB.IsInitialized)
        {
            Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.Rate);
        }
        if(TALRILIAManager.Instance != null)
		{
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            TALRILIAManager.Instance.TrackRichEvent("af_rate", parameters);
        }
	}
}
