/*
 * Shows the details of one stage and animates the panel's horizontal scale. Given a stageInfo,
 * GetRoutineCommand fills the title, story, stamina cost, daily plays left and reward icons. It
 * then tweens localScale.x from its current value to toScaleX. With no stageInfo it only animates,
 * which is how the hide collapses it. Initialize sets width scale to zero, the starting point for
 * the first show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AreaDetailController : MonoBehaviour 
{
	public class CommandShow
	{
		public StageInfo stageInfo;
		public float duration;
		public float toScaleX;
	}

	[Header("[Settings]")]
	public Text textTitle;
	public Text textStory;
    public Text textEnergy;
    public Text textTimesLeft;
	public Button buttonPlay;
    public List<Image>listImageReward;

	public void Initialize()
	{
		this.transform.localScale = new Vector3(0f, 1f, 1f);
	}

    public IEnumerator GetRoutineCommand(AreaDetailController.CommandShow cmd)
    {
        StageInfo stageInfo = cmd.stageInfo;
        if (stageInfo != null)
        {
            StageData stageData = DataManager.Instance.storyModeData.GetStageDataWithId(stageInfo.id);

            textTitle.text = stageInfo.name;
            textStory.text = stageInfo.description;
            textEnergy.text = stageInfo.staminaCost.ToString();
            // The daily limit is 3: with 1 play today the text reads "2 times left (3 times a
            // day)".
            textTimesLeft.text = string.Format ("{0} times left\n({1} times a day)", 3 - stageData.GetPlayedTimeToday(), 3);
            
            // All reward slots are hidden first, so slots beyond this stage's reward count stay
            // hidden.
            this.listImageReward.ForEach(item =>
            {
                item.gameObject.SetActive(false);
            });

            List<StageRewardInfo> listReward = stageInfo.rewards;
            // Shows at most as many rewards as there are slots; 5 rewards with 3 slots shows the
            // first 3.
            int count = Mathf.Min(listReward.Count, this.listImageReward.Count);
            for (int i = 0; i < count; i++)
            {
                Sprite sprite = listReward[i].itemId.icon;
                this.listImageReward[i].gameObject.SetActive(true);
                this.listImageReward[i].sprite = sprite;
            }
        }

        // Starting from the current scale lets a hide that begins mid-show carry on smoothly
        // instead of jumping.
        Vector3 fromScale = this.transform.localScale;
        Vector3 scale = fromScale;
        float t = 0;
        while (t < 1)
        {
            yield return null;
            t += Time.deltaTime / cmd.duration;

            scale.x = Mathf.SmoothStep(fromScale.x, cmd.toScaleX, t);
            transform.localScale = scale;
        }
    }
}
