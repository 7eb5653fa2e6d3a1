/*
 * A stage toggle forwards every toggle change to callbacks.onClick with its StageInfo. Its refresh
 * command tints every star image with a given color, then sets the first starAchieved stars back
 * to opaque white.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StageController : MonoBehaviour
{
    public Toggle toggle;
    public StageInfo stageInfo;
	[SerializeField]List<Image> listImageStar;

    public class Callbacks
    {
        public System.Action<StageInfo> onClick;
    }

    public Callbacks callbacks = new Callbacks();

    /// <summary>
    /// Forwards the click whether the toggle turned on or off.
    /// </summary>
    public void OnClick(bool isEnable)
    {
        if (callbacks.onClick != null)
        {
            callbacks.onClick(stageInfo);
        }
    }

    public class CommandRefresh
    {
        public Color color;
        public IEnumerator GetRoutine(StageController target)
        {
            var stageData = DataManager.Instance.storyModeData.GetStageDataWithId(target.stageInfo.id);
            for (int i = 0; i < target.listImageStar.Count; i++)
            {
                target.listImageStar[i].color = color;
            }
            var starAmount = stageData.starAchieved;
            for (int i = 0; i < starAmount; i++)
            {
                // White keeps the sprite's own colors, so earned stars look normal while the rest
                // keep the tint.
                target.listImageStar[i].color = new Color(1, 1, 1, 1);
            }
            yield return null;
        }
    }
}
