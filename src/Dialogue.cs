/*
 * One dialogue page holding avatar sprite, avatar side and box placement, plus name and message
 * stored as localization keys that GetName and GetMessage translate when called.
 */
using UnityEngine;
using I2.Loc;
[System.Serializable]
public class Dialogue
{
	public enum AvatarPosition
	{
		Left,Right
	}
	public enum DialogPosition
	{
		Top,Bottom
	}

	
	public Sprite spriteAvatar;
	public string name;//key localization
	public string message;//key localization
	public AvatarPosition avatarPosition;
	public DialogPosition dialogPosition;
	public bool isDestroyLastDialogue;

	public string GetName()
	{
		return LocalizationManager.GetTermTranslation(name);
	}
	public string GetMessage()
	{
		return LocalizationManager.GetTermTranslation(message);
	}
}
