/*
 * Holds the two text fields that show a mount's name and description.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelChooseQuadeviaInformation : MonoBehaviour
{
    public Text textName;
    public Text textInformation;
}
