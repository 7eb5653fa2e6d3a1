/*
 * Awake stretches panelCanvas over its whole parent, and the canvas-group toggle also shows or
 * hides the content group and its raycast blocking.
 */
using DG.Tweening;
using I2.Loc;
using ST;
using ST.Utils;
using UnityEngine;

public class UIMountDetailPanel : UIPanel
{
    public RectTransform panelCanvas;
    public CanvasGroup canvasgroupContent;
    public RectTransform buttonClose;
    public RectTransform panelUpgradeHolder;
    public void Awake()
    {
        panelCanvas.anchorMax = new Vector2(1,1);
        panelCanvas.anchorMin = new Vector2(0,0);
        // Zero offsets with full anchors make the rect match its parent exactly.
        panelCanvas.offsetMax = panelCanvas.offsetMin = Vector2.zero;
    }

    public override void SetCanvasGroupActive(bool isActive)
    {
        base.SetCanvasGroupActive(isActive);

        canvasgroupContent.alpha = isActive ? 1 : 0;
        canvasgroupContent.blocksRaycasts = isActive;
    }
}
