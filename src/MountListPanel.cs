/*
 * Exposes the ScrollRect whose content holds the grid's row objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class MountListPanel : MonoBehaviour {
	public ScrollRect scrollRect;
}
