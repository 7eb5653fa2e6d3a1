/*
 * View that holds the RectTransform under which upgrade panels are instantiated.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using I2.Loc;

public class UIPetDetail_Panel : MonoBehaviour {
	public RectTransform panelUpgradeHolder;
}
