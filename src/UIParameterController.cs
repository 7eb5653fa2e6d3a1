/*
 * Holds the icon, label and value text references for one parameter row.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIParameterController : MonoBehaviour
{
    public Image imgaeIcon;
    public Text textLabel;
    public Text textValue;
}
