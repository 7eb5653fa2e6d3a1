/*
 * Holds the panel's moving root and the parent for child views.
 */
using UnityEngine;

public class UIPetDetailStatus_Panel : MonoBehaviour
{
    public RectTransform panelMain;
    public RectTransform panelContents;

}
