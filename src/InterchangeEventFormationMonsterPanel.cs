/*
 * Holds the avatar, level text and star list that the formation controllers fill in.
 */
using UnityEngine;
using UnityEngine.UI;

public class InterchangeEventFormationMonsterPanel : MonoBehaviour
{
    #region

    public Image imageAvatar;
    public Text textLevel;
    public UIStarList startList;

    #endregion
}
