/*
 * Holds the icon and label references for one UI element.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIIconLabelController : MonoBehaviour
{
    public Image imageIcon;
    public Text textLabel;
}
