/*
 * Keeps at most one selected item among the mount items. It routes each item's click to
 * FocusQuadevia and reports the chosen item's mountType through callbackOnSelectQuadevia.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChooseQuadeviaSelectionController : MonoBehaviour
{
    [Header("[Setup]")]
    public List<ChooseQuadeviaSelectionItemController> listItemController;

    [Header("[Debug]")]
    public ChooseQuadeviaSelectionItemController selectedItemController;

    public System.Action<IMountInfo.MountType> callbackOnSelectQuadevia;

    void Awake()
    {
        selectedItemController = null;

        for (int i = 0; i < listItemController.Count; i++) {
            listItemController[i].callbackOnClick = FocusQuadevia;
        }
    }

    public void FocusQuadevia(ChooseQuadeviaSelectionItemController newSelectedItemController)
    {
        // Null clicks and clicks on the already selected item are ignored, so re-clicking plays no
        // sound and raises no callback.
        if (newSelectedItemController == null) {
            return;
        }

        if (selectedItemController == newSelectedItemController) {
            return;
        }

        // Only on the first selection are all other items darkened. Later switches rely on the
        // previous item's landing animation to darken it, while the rest stay dark.
        if (selectedItemController == null) {
            for (int i = 0; i < listItemController.Count; i++) {
                ChooseQuadeviaSelectionItemController itemController = listItemController[i];

                if (itemController != newSelectedItemController) {
                    itemController.chooseQuadeviaSelectionItemPanel.StartDarken();
                }
            }
        }

        if (selectedItemController != null) {
            selectedItemController.StartUnselect();
        }

        selectedItemController = newSelectedItemController;
        selectedItemController.StartSelect();

        AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.buttonClicked, 1);

        if (callbackOnSelectQuadevia != null) {
            callbackOnSelectQuadevia(selectedItemController.mountType);
        }
    }
}
