/// <summary>
/// Empty slots stay fully blank, with avatar, icon and star text hidden after the base reset.
/// Filled slots draw as in the base class.
/// </summary>
public class UIPetSelectionControllerLeveling : UIPetSelectionController
{
    public override void StartReset()
    {
        base.StartReset();
        selectionView.imageAvatar.enabled = false;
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
