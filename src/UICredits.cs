/*
 * Holds references to the credits panel and its scroll view and has no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICredits : MonoBehaviour 
{
	public RectTransform panelMain;
	public ScrollRect scrollRect;
}
