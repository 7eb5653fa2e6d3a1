/*
 * Displays one chat room row and reports clicks back to the picker through onClickRoom.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChatChangeRoomRowController : MonoBehaviour {
    public Action<ChatChangeRoomRowController> onClickRoom;
    [HideInInspector]
    public int roomId;
    [HideInInspector]
    public int userCount;
    [HideInInspector]
    public int maxUserCount;

    // Reference
    public Text txtRoomName;
    public Text txtUserCount;
    public Image imgMyBackground;

    // Behavior
    public void SetData(int roomId, int userCount, int maxUserCount, bool isCurrentRoom)
    {
        this.roomId = roomId;
        this.userCount = userCount;
        this.maxUserCount = maxUserCount;
        // The highlight background appears only on the user's current room.
        imgMyBackground.gameObject.SetActive(isCurrentRoom);

        txtRoomName.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("UI/ChatRoomName"), roomId);
        txtUserCount.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("UI/ChatRoomUserCount"), userCount, maxUserCount);
        // A full room shows its count in red; for example, 20 users with a max of 20 turns red,
        // while 19 stays white.
        txtUserCount.color = userCount >= maxUserCount ? Color.red : Color.white;
    }
    public void OnClick()
    {
        // Does nothing until the picker assigns the delegate on bind.
        if (onClickRoom != null)
        {
            onClickRoom(this);
        }
    }
}
