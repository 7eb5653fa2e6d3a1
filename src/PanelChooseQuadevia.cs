/*
 * Holds the scene references for the mount-choosing panel: its canvas group and submit button.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelChooseQuadevia : MonoBehaviour
{
    public CanvasGroup myCanvasGroup;
    public Button buttonSubmit;
}
