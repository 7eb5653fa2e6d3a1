/*
 * Displays the story pages in a horizontal snapping scroller with a page counter. Show registers
 * the back key, plays the show tween and runs coroutineShow. coroutineShow initializes the
 * scroller once; on the first open, or when an unlock effect is requested, it jumps to the latest
 * page unlocked for the player's level, then updates every page. ShouldMoveToPage, the scroll
 * delegate method, blocks pages past the latest unlocked one and shows a toast.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class StoryBookController : MonoBehaviour, HorizontalScrollSnapDelegate
{
	public System.Action onClosed;
	public List<StoryPageController> pages;
	public Text txtPageIndex;
	public HorizontalScrollSnap horizontalScrollSnap;
	public UI_ScrollRectOcclusion scrollRectOcclusion;

	[Header("Show/Hide Anim")]
	public RectTransform panelContents;
	public Image imageBackground;
	public Button buttonBack;

	bool isInited = false;

	public void Show(bool showUnlockEffect)
	{
		PressBackKeyController.instance.RegisterNewCallback(OnButtonCloseClicked);
		gameObject.SetActive(true);
		StartCoroutine(coroutineShow(showUnlockEffect));
		StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack));

		if(GoogleAnalyticsV4.instance != null)
		{
			GoogleAnalyticsV4.instance.LogScreen("StoryBook");
		}
	}

	IEnumerator coroutineShow(bool showUnlockEffect)
	{
		// Captured before Init, so the first open still jumps to the latest page even though
		// isInited is set to true in between.
		bool tIsInited = isInited;
		if(!isInited)
		{
			yield return StartCoroutine(Init());
			isInited = true;
		}

		if(!tIsInited || showUnlockEffect)
		{
			int lastPageIndex = GameInformation.instance.levelUpInfos.LatestPageIndexForLevel(DataManager.Instance.playerData.level);
			horizontalScrollSnap.GoToScreen(lastPageIndex, false);
			yield return null; //wait one frame before update page index
			UpdatePageIndex(lastPageIndex);

			yield return Yielders.Get(0.1f);
		}
		UpdateData(showUnlockEffect);
	}

	/// <summary>
	/// Steps run in order, one frame apart: the counter, then the scroller with this object as its
	/// delegate, then occlusion. Both screen-change callbacks keep the counter matched to the
	/// visible page.
	/// </summary>
	IEnumerator Init()
	{
		UpdatePageIndex(0);
		yield return null;
		horizontalScrollSnap.Init();
		horizontalScrollSnap.del = this;
		yield return null;
		scrollRectOcclusion.Init();
		horizontalScrollSnap.OnScreenChangedByDragging = (obj)=>{
			UpdatePageIndex(obj);
		};
		horizontalScrollSnap.OnScreenChangedByButton = (obj)=>{
			UpdatePageIndex(obj);
		};

	}

	void UpdateData(bool showUnlockEffect)
	{
		for(int i=0; i<pages.Count; i++)
		{
			// Pages are paired with storyPages by index, and each page receives its index, its
			// story data and the player's level.
			pages[i].SetData(i, GameInformation.instance.levelUpInfos.storyPages[i], DataManager.Instance.playerData.level, showUnlockEffect);
		}
	}

	void UpdatePageIndex(int pageNumber)
	{
		// The counter is 1-based; for example index 0 of 12 pages reads as the localized page word
		// followed by "1/12".
		txtPageIndex.text = I2.Loc.LocalizationManager.GetTermTranslation("Mission/Page") + " " + (pageNumber+1) + "/" + GameInformation.instance.levelUpInfos.storyPages.Count;
	}

	public void OnButtonCloseClicked()
	{
		PressBackKeyController.instance.RemoveCurrentCallback();
		// This panel deactivates before raising onClosed, the reverse of the mission panel's
		// order.
		StartCoroutine(CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack, ()=>{
			this.gameObject.SetActive(false);
			if(onClosed != null)
			{
				onClosed();
			}
		}));
	}

	public bool ShouldMoveToPage(int pageNumber)
	{
		int latestPage = GameInformation.instance.levelUpInfos.LatestPageIndexForLevel(DataManager.Instance.playerData.level);
		// Page indexes are 0-based; for example, with latest page 4, pages 0 to 4 are allowed and
		// page 5 is refused with a toast.
		if(pageNumber > latestPage)
		{
			PopupManager.Instance.CreateToast(I2.Loc.LocalizationManager.GetTermTranslation("Mission/PageNotUnlock"));
			return false;
		}
		return true;
	}
}
