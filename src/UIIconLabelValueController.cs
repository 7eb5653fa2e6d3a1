/*
 * Holds the icon, label and value text references for one row.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIIconLabelValueController : MonoBehaviour
{
    public Image imageIcon;
    public Text textLabel;
    public Text textValue;
}
