/*
 * Holds the status panel's use-left, use-right, remove, sell and lock buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPetDetailStatusButtons_Panel : MonoBehaviour
{
	public Button buttonUseLeft;
	public Button buttonUseRight;
	public Button buttonRemove;
	public Button buttonSell;
	public Button buttonLock;
}
