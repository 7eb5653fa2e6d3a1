/*
 * Holds the label, quantity, icon and progress bar references for one progress row.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIMountProgessController : MonoBehaviour
{
    public Text textLabel;
    public Text textQuantity;
    public Image imageIcon;
    public UIProgressBarController imageValue;
}
