/*
 * Empty slots show the main pet's icon at quarter opacity as a placeholder. Because of this,
 * petDetailMain and its current model info must be set before a reset.
 */
using UnityEngine;

public class UIPetSelectionControllerSkillup : UIPetSelectionController
{
    public override void StartReset()
    {
        base.StartReset();

        selectionView.imageAvatar.enabled = true;
        selectionView.imageAvatar.sprite = petDetailMain.GetCurrentModelInfo().icon;
        selectionView.imageAvatar.color = new Color(1, 1, 1, 0.25f);
        selectionView.imageIcon.enabled = false;
        selectionView.textStar.enabled = false;
    }
    public override void StartRefresh()
    {
        base.StartRefresh();
        if (petDetail == null || petDetail.GetCurrentModelInfo() == null)
        {
            return;
        }
    }
}
