/*
 * Fills a monster panel from the stored MountDetail: StartShow replaces the detail and refreshes,
 * and StartRefresh redraws the current one.
 */
using UnityEngine;

public class InterchangeEventFormationMountController : MonoBehaviour
{
    #region Setup

    [Header("Setup")]
    public InterchangeEventFormationMonsterPanel monsterPanel;

    [Header("Debug")]
    public MountDetail mountDetail;

    #endregion

    public void StartRefresh()
    {
        monsterPanel.imageAvatar.sprite = mountDetail.GetCurrentModelInfo().modelSprite;
        monsterPanel.startList.StartShow(mountDetail.levelEvolution);
        // The level text is the translated level label, a space, then the level number.
        monsterPanel.textLevel.text = string.Format("{0} {1}", I2.Loc.LocalizationManager.GetTermTranslation("Leaderboard/Leaderboard_Level2"), mountDetail.level);
    }

    public void StartShow(MountDetail newMountDetail)
    {
        mountDetail = newMountDetail;

        StartRefresh();
    }
}
