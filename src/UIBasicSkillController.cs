/*
 * Holds the icon, name and description references for one skill entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBasicSkillController : MonoBehaviour
{
    public Image imageIcon;
    public Text textName;
    public Text textDescription;
}
