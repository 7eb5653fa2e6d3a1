/*
 * Creates the left and right pet slots from one prefab inside their holders on wake, tags each
 * with its side, and refreshes both together.
 */
using MonsterTrainer;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class UIPetUsingListController : MonoBehaviour
{
    [Header("[Setup]")]
    public UIPetUsingController prefabPetUsingController;
    public RectTransform holderPetLeft;
    public RectTransform holderPetRight;

    [Header("[Debug]")]
    public UIPetUsingController petLeft;
    public UIPetUsingController petRight;
    protected void Awake()
    {
        // Passing false as the third argument keeps the prefab's local layout under each holder.
        petLeft = Object.Instantiate(prefabPetUsingController, holderPetLeft, false) as UIPetUsingController;
        petLeft.side = UIPetUsingController.Side.Left;
        petRight = Object.Instantiate(prefabPetUsingController, holderPetRight, false) as UIPetUsingController;
        petRight.side = UIPetUsingController.Side.Right;
    }
    public void Refresh()
    {
        petLeft.Refresh();
        petRight.Refresh();
    }
}
