/*
 * Holds the button, images, star text and star list for one selection slot.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIPetSelection : MonoBehaviour
{
    public Button button;
    public Image imageAvatar, imageIcon;
    public Text textStar;
    public UIStarList starList;
}
