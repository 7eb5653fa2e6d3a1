/*
 * Holds the three images that the background controller tweens on show and hide.
 */
using UnityEngine;

public class UIPetDetailBackground_Panel : MonoBehaviour
{
	public UnityEngine.UI.Image imageBackground;
	public UnityEngine.UI.Image imageCoud;
	public UnityEngine.UI.Image imageBack;
}
