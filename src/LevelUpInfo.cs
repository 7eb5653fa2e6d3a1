/*
 * Maps player levels to story pieces, four per page, with level 2 unlocking the first piece. Piece
 * number n (page times 4 plus piece) unlocks at level n + 2. For example, level 7 gives 5, which
 * is page 1, piece 1.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

[System.Serializable]
public class LevelUpInfo{
    public List<StoryPage> storyPages;
	public string storyPieceNameTerm;
	public string storyPieceDescriptionTerm;

	public List<LevelInfo> levelInfos;

	public int maxStamina = 10;

	public string storyPieceName {
		get {
			return LocalizationManager.GetTermTranslation (storyPieceNameTerm);
		}
	}

	public string storyPieceDescription {
		get {
			return LocalizationManager.GetTermTranslation (storyPieceDescriptionTerm);
		}
	}

	/// <summary>
	/// Any piece whose number is at most level − 2 counts as unlocked.
	/// </summary>
	public bool IsPieceUnlocked(int level,int pageIndex,int pieceIndex){
		return level - 2 >= (pageIndex * 4 + pieceIndex);
	}

	public bool IsNewestPiece(int level,int pageIndex,int pieceIndex){
		return level - 2 == (pageIndex * 4 + pieceIndex);
	}

	/// <summary>
	/// Level 1 gives piece index −1, because C# remainder keeps the sign, so this expects level 2
	/// or higher.
	/// </summary>
	public Sprite getUnlockedStoryPieceForLevel(int level){
		int pageIndex = (level - 2) / 4;
		int pieceIndex = (level - 2) % 4;
		
		return storyPages [pageIndex].storyPieces [pieceIndex];
	}

	public int LatestPageIndexForLevel(int level)
	{
		int pageIndex = (level - 2) / 4;
		// The page index is capped at the last page, but the piece index from
		// LatestPieceIndexForLevel is not capped.
		if (pageIndex > storyPages.Count - 1) {
			pageIndex = storyPages.Count - 1;
		}
		return pageIndex;
	}

	public int LatestPieceIndexForLevel(int level)
	{
		int pieceIndex = (level - 2) % 4;
		return pieceIndex;
	}
}
