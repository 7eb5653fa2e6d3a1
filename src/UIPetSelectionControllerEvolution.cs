/// <summary>
/// For empty slots, shows the icon and the main pet's evolution level as text on top of the base
/// reset, so petDetailMain must be set first.
/// </summary>
public class UIPetSelectionControllerEvolution : UIPetSelectionController
{
    public override void StartReset()
    {
        base.StartReset();
        selectionView.imageIcon.enabled = true;
        selectionView.textStar.enabled = true;

        selectionView.textStar.text = petDetailMain.levelEvolution.ToString();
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
