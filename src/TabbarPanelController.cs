/*
 * A tab bar that shows one panel at a time, with tabButtons[i] opening tabItems[i]. Init wires
 * each button, hides every panel except the default, waits one frame, then opens the default tab.
 * A switch runs the panel callbacks in a fixed order: old WillDisappear, new activated and
 * WillAppear, old DidDisappear and deactivated, then new DidAppear.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TabbarPanelController : MonoBehaviour
{
    public RectTransform[] tabButtons;
    public PanelController[] tabItems;
    public RectTransform[] badgeContainers;
    public int defaultTabIndex = 1;

    private int currentTabIndex = -1;

    public IEnumerator Init()
    {
        for (int i = 0; i < tabButtons.Length; i++)
        {
            Button button = tabButtons[i].GetComponent<Button>();
            if (button != null)
            {
                // The button variable is declared inside the loop, so each listener keeps its own
                // button; the click is mapped back to an index by OnTabButtonClicked.
                button.onClick.AddListener(() => OnTabButtonClicked(button));
            }
        }
        for (int i = 0; i < tabItems.Length; i++)
        {
            if (i != defaultTabIndex)
            {
                tabItems[i].gameObject.SetActive(false);
            }
        }
        yield return null;
        SwitchToTab(defaultTabIndex);
    }

    public void OnTabButtonClicked(Button button)
    {
        for (int i = 0; i < tabButtons.Length; i++)
        {
            if (tabButtons[i].gameObject == button.gameObject)
            {
                SwitchToTab(i);
                return;
            }
        }
    }

    void SwitchToTab(int index)
    {
        // Ignores repeats and out-of-range indexes, so a defaultTabIndex of 1 with a single tab
        // leaves no tab open after Init.
        if (index == currentTabIndex || index < 0 || index >= tabItems.Length)
        {
            return;
        }
        PanelController oldTab = currentTabIndex >= 0 ? tabItems[currentTabIndex] : null;
        PanelController newTab = tabItems[index];
        currentTabIndex = index;

        if (oldTab != null)
        {
            oldTab.PanelWillDisappear();
            // Plays only when a tab replaces another, so Init's first open is silent.
            AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.switchTab, 1f);
        }
        newTab.gameObject.SetActive(true);
        newTab.PanelWillAppear();
        if (oldTab != null)
        {
            oldTab.PanelDidDisappear();
            oldTab.gameObject.SetActive(false);
        }
        newTab.PanelDidAppear();
    }
}
