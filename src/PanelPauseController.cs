/*
 * Shows or hides the pause menu by changing its canvas group's alpha and click blocking, without
 * deactivating the object; the menu starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;
public class PanelPauseController : MonoBehaviour {
    public PanelPauseManager manager;
    public CanvasGroup myCanvasGroup;
    public Button btnResume, btnSetting, btnQuit;

    void Awake()
    {
        Hide();
    }

    public void Show()
    {
        myCanvasGroup.alpha = 1;
        myCanvasGroup.blocksRaycasts = true;
    }
				
    public void Hide()
    {
        myCanvasGroup.alpha = 0;
        myCanvasGroup.blocksRaycasts = false;
    }
}
