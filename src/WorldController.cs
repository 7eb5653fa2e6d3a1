/*
 * Runs the world map panel. Awake loads data, initializes the area controller, enables icons only
 * up to the last unlocked area, and routes their clicks here. A click brings the icon to the
 * front, zooms it onto the area panel and hides it, then opens the area panel with the icon's
 * stage prefab. When that show finishes, the icon reappears and zooms back down.
 */
using System.Collections;
using UnityEngine;

public class WorldController : PanelController
{
    public AreaController areaMapController;
    public System.Collections.Generic.List<WorldIconController> ListArea;

    public void Awake()
    {
        // Data must be initialized before storyModeData is read below.
        DataManager.Init();
        areaMapController.Initialize();
        var areaIdLast = DataManager.Instance.storyModeData.lastUnlockedAreaId;
        ListArea.ForEach(item =>
        {
            // Areas with an id up to and including the last unlocked one are clickable.
            item.button.interactable = item.areaId <= areaIdLast;
            item.callbacks.onClick = OnClick;
        });
    }

    public override void PanelWillAppear()
    {
        base.PanelWillAppear();
    }

    public override void PanelDidAppear()
    {
        base.PanelDidAppear();
        StartCoroutine(DoActionShowDialogueMission());
    }

    IEnumerator DoActionShowDialogueMission()
    {
        yield return null;
    }

    public override void PanelWillDisappear()
    {
        base.PanelWillDisappear();
    }

    public void OnClick(WorldIconController area)
    {
        StartCoroutine (GetRoutineShow(area));
    }

    IEnumerator GetRoutineShow(WorldIconController area)
    {
        // The zooming icon is drawn above its sibling icons.
        area.transform.SetAsLastSibling();
        WorldIconController.CommandZoom cmdZoomIn = new WorldIconController.CommandZoom() { duration = 0.2f, toPosition = areaMapController.rectTransformArea.position, toScale = new Vector3(1, 1, 1) };
        // Waits for the zoom-in to finish before the icon is hidden.
        yield return StartCoroutine(area.GetRoutineCommand(cmdZoomIn));
        area.gameObject.SetActive(false);
        AreaController.CommandShow cmdShow = new AreaController.CommandShow() { duration = 0.2f, prefabStageManager = area.prefabStageManager };
        areaMapController.gameObject.SetActive(true);
        // The show is not awaited; the rest of the sequence is driven by the onFinish handler
        // below.
        StartCoroutine(areaMapController.GetRoutineCommand(cmdShow));
        areaMapController.actionShow.onFinish += () =>
        {
            area.gameObject.SetActive(true);
            // Returns the image to the icon's own position and shrinks it to 0.3 scale.
            WorldIconController.CommandZoom cmdZoomOut = new WorldIconController.CommandZoom() { duration = 0.2f, toPosition = area.transform.position, toScale = new Vector3(0.3f, 0.3f, 0.3f) };
            StartCoroutine(area.GetRoutineCommand(cmdZoomOut));
        };
        yield break;
    }

    public void OnButtonEnlessClick()
    {

    }
}
