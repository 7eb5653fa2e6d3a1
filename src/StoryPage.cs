/*
 * A story page: the localization term for its text and the sprites of its pieces, in piece order.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

[System.Serializable]
public class StoryPage {
	public string storyTerm;
	public List<Sprite> storyPieces;

	public string story {
		get {
			return LocalizationManager.GetTermTranslation (storyTerm);
		}
	}
}
