/*
 * Holds the three images a pettodex list cell draws: avatar, frame and selection mark.
 */
using UnityEngine;
using UnityEngine.UI;

public class PettodexListItem_Panel : MonoBehaviour
{
    public Image imagePetAvatar;
    public Image imageItemFrame;
    public Image imageItemSelect;

}
