/*
 * Holds one chat line: the sender's name and the message text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatMessageData
{
    public string userName;
    public string message;
}
