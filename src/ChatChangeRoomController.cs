/*
 * Room picker for the chat socket. Show stores the socket and current room, registers four socket
 * handlers and the back-key callback, plays the open tween and asks for the room list. Hide
 * removes the same handlers and callback, then deactivates the object when the close tween ends.
 * Socket handlers push their UI work onto UnityMainThreadDispatcher, and the list handler rebuilds
 * rooms before asking the ScrollViewOptimizer to redraw, which binds rows through
 * OnScrollRectItemChange. Clicking a row shows a toast, sends a change-room request or shows a
 * full-room popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SocketIO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the picker: a room number and its current user count.
/// </summary>
public class ChatRoomData
{
    public int roomId;
    public int userCount;
}

public class ChatChangeRoomController : MonoBehaviour {
    public ScrollViewOptimizer scrollViewOptimizer;

    // Reference
    public SocketIOComponent socket;

    [Header("Show/Hide Anim")]
    public RectTransform panelContents;
    public Image imageBackground;
    public Button buttonBack;

    //Property
    private int currentRoom;
    /// <summary>
    /// Read from the max field of the list reply; a room counts as full once its userCount reaches
    /// this value.
    /// </summary>
    private int maxUserPerRoom;
    private List<ChatRoomData> rooms = new List<ChatRoomData>();

    public void Show(int currentRoom, SocketIOComponent socket)
    {
        this.socket = socket;
        this.currentRoom = currentRoom;
        PressBackKeyController.instance.RegisterNewCallback(OnButtonCloseClicked);

        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogScreen("ChatChangeRoom");
        }

        gameObject.SetActive(true);

        // Register events
        socket.On("list room", OnReceivedListRoom);
        socket.On("change room error", OnChangeRoomError);
        socket.On("error", OnError);
        socket.On("join room", OnJoinRoom);

        // Animation
        StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack));

        listRoom();
    }
    /// <summary>
    /// Undoes exactly what Show registered, so it should follow each Show once.
    /// </summary>
    public IEnumerator Hide()
    {
        // Unregister events
        socket.Off("list room", OnReceivedListRoom);
        socket.Off("change room error", OnChangeRoomError);
        socket.Off("error", OnError);
        socket.Off("join room", OnJoinRoom);
        PressBackKeyController.instance.RemoveCurrentCallback();
        
        StartCoroutine(CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack, () =>
        {
            gameObject.SetActive(false);
        }));

        yield return null;
    }
    
    // Behavior
    public void OnScrollRectItemChange(RectTransform row, int index)
    {
        // Rows are recycled by the optimizer, so the click delegate is replaced on every rebind
        // rather than added to.
        ChatChangeRoomRowController chatChangeRoomRowController = row.GetComponent<ChatChangeRoomRowController>();
        chatChangeRoomRowController.SetData(rooms[index].roomId, rooms[index].userCount, maxUserPerRoom, rooms[index].roomId == currentRoom);
        chatChangeRoomRowController.onClickRoom = (obj) => { OnRoomClicked(obj.roomId); };
    }
    IEnumerator ReloadAllTable()
    {
        scrollViewOptimizer.BeginUpdate(rooms.Count);

        yield return null;
    }
    public void OnRoomClicked(int roomId)
    {
        ChatRoomData room = rooms.Find(x => x.roomId == roomId);

        // Checked before the capacity test, so picking the current room only shows a toast,
        // whatever its user count.
        if (roomId == currentRoom)
        {
            PopupManager.Instance.CreateToast(string.Format(I2.Loc.LocalizationManager.GetTermTranslation("UI/ChatAtTheSameRoom"), roomId));
        }
        else if (room.userCount < maxUserPerRoom)
        {
            changeRoom(room.roomId);
        }
        else
        {
            PopupManager.Instance.CreatePopupMessage(Constant.kError, I2.Loc.LocalizationManager.GetTermTranslation("Error/3000"), Constant.kOk, null);
        }
    }
    public void OnButtonCloseClicked()
    {
        StartCoroutine(Hide());
    }

    //Socket
    private void changeRoom(int room)
    {
        LoadingCanvas.Instance.Show();

        // The room number is sent as a JSON number built from a float.
        JSONObject j = new JSONObject((float)room);
        socket.Emit("change room", j);
    }

    // List room
    private void listRoom()
    {
        LoadingCanvas.Instance.Show();

        socket.Emit("list room");
    }

    // Response
    private void OnJoinRoom(SocketIOEvent e)
    {
        // A successful join ends the picker: the loading overlay is hidden and the panel closes.
        UnityMainThreadDispatcher.Instance().Enqueue(HideLoading());

        UnityMainThreadDispatcher.Instance().Enqueue(Hide());
    }
    private void OnReceivedListRoom(SocketIOEvent e)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(HideLoading());

        if (GameSetting.gameMode == GameSetting.GameMode.test)        
            Debug.Log("[SocketIO] New Messages received: " + e.name + " - " + e.data);

        // Rooms 1 to 100 are always listed with zero users, and the reply then fills in counts;
        // for example, an entry with room 3 and quantity 12 sets the third row to 12, while room
        // 150 is appended as a new row.
        rooms = new List<ChatRoomData>();
        for (int i = 0; i < 100; ++i)
        {
            ChatRoomData chatRoomData = new ChatRoomData();
            chatRoomData.roomId = i+1;
            chatRoomData.userCount = 0;
            rooms.Add(chatRoomData);
        }

        JSONObject jsonRooms = e.data.GetField("data");
        maxUserPerRoom = (int)e.data.GetField("max").f;

        for (int i = 0; i < jsonRooms.Count; ++i)
        {
            JSONObject r = jsonRooms[i];

            float id = 0;
            float count = 0;

            r.GetField(ref id, "room");
            r.GetField(ref count, "quantity");

            ChatRoomData chatRoomData = rooms.Find(x => x.roomId == (int)id);
            if(chatRoomData != null)
            {
                chatRoomData.userCount = (int)count;
            }
            else
            {
                chatRoomData = new ChatRoomData();
                chatRoomData.roomId = (int)id;
                chatRoomData.userCount = (int)count;
                rooms.Add(chatRoomData);
            }
        }

        // The table reload runs on the main thread after rooms has been rebuilt here.
        UnityMainThreadDispatcher.Instance().Enqueue(ReloadAllTable());
    }
    private void OnChangeRoomError(SocketIOEvent e)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(HideLoading());

        JSONObject json = e.data.GetField("code");
        // The error code is appended to the Error/ key to pick the localized text.
        PopupManager.Instance.CreatePopupMessage(Constant.kError, I2.Loc.LocalizationManager.GetTermTranslation("Error/" + json.f), Constant.kOk, null);
    }
    public void OnError(SocketIOEvent e)
    {
        if (GameSetting.gameMode == GameSetting.GameMode.test)
            Debug.Log("[SocketIO] Error received: " + e.name + " - " + e.data);

        // Any socket error clears the loading overlay, so a request that fails does not leave it
        // showing.
        UnityMainThreadDispatcher.Instance().Enqueue(HideLoading());
    }

    // Loading
    IEnumerator HideLoading()
    {
        LoadingCanvas.Instance.Hide();
        yield return null;
    }
    
    /// <summary>
    /// Editor context-menu hooks for sending change and list requests by hand.
    /// </summary>
    [ContextMenu("Change room 1")]
    public void TestChangeRoom1()
    {
        changeRoom(1);
    }

    [ContextMenu("Change room 2")]
    public void TestChangeRoom2()
    {
        changeRoom(2);
    }

    [ContextMenu("List room")]
    public void TestListRoom()
    {
        listRoom();
    }
}
