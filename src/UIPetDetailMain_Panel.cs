/*
 * References the card's avatar, shadow, name, lock and element visuals, the animated panel with
 * its canvas group, and two particle systems.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIPetDetailMain_Panel : MonoBehaviour
{
	public Image imageAvatar;
	public Image imageShadow;
	public Text textName;
	public Image imageLock;
	public Image imageElement;
	public RectTransform panelMain;
	public CanvasGroup canvasGroup;
	public ParticleSystem particleSacrifice;
	public ParticleSystem particleLevelup;
}
