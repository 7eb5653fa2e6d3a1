/*
 * Holds inspector references for one mail entry's avatar, item icons and text; it contains no
 * logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMail : MonoBehaviour
{
    [Header("Settings")]
    public RawImage imageAvatar;
    public Image imageItemIcon;
    public Image imageItemIconFull;

    public Text textUserName;
    public Text textTime;
    public Text textQuantity;
    public Text textMessage;
}
