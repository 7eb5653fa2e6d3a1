using PathologicalGames;
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Notice badge manager.
/// </summary>
public class NoticeBadgeManager : MonoBehaviour
{
	public enum Size
	{
		Normal = 0,
		Small = 1
	}

	#region Properties
	public Transform prefabNormal;
	public Transform prefabSmall;

	/// <summary>
	/// Offset used by the three-argument ShowBadgeOnPanel overload.
	/// </summary>
	public Vector3 defaultAnchoredPosition = new Vector3(-10f, -10f);

	/// <summary>
	/// One entry per shown badge; the rect identifies the target.
	/// </summary>
	List<NoticeBadgeStoreData> currentNoticeBadgeStore = new List<NoticeBadgeStoreData>();

	#endregion

	#region Public Methods
	/// <summary>
	/// Generates a badge.
	/// </summary>
	/// <returns>The badge.</returns>
	NoticeBadgeController GenerateBadge(Size size)
	{
		Transform pref = size == Size.Small ? prefabSmall : prefabNormal;

		// Requires a pool named NoticeBadge; NoticeBadgeStoreData despawns into the same pool.
		Transform newNoti = PoolManager.Pools["NoticeBadge"].Spawn(pref);

		NoticeBadgeController noticeBadge = newNoti.GetComponent<NoticeBadgeController>();
		return noticeBadge;
	}

	/// <summary>
	/// Shows the badge on panel.
	/// </summary>
	/// <returns>The badge on panel.</returns>
	/// <param name="rect">Rect.</param>
	/// <param name="type">Type.</param>
	/// <param name="numberOfNotice">Number of notice.</param>
	public NoticeBadgeController ShowBadgeOnPanel(RectTransform rect, NoticeBadgeType type, int numberOfNotice)
	{
		return ShowBadgeOnPanel (rect, type, numberOfNotice, defaultAnchoredPosition);
	}

	/// <summary>
	/// Shows the badge on panel.
	/// </summary>
	/// <returns>The badge on panel.</returns>
	/// <param name="rect">Rect.</param>
	/// <param name="type">Type.</param>
	/// <param name="numberOfNotice">Number of notice.</param>
	/// <param name="anchoredPosition">Anchored position.</param>
	public NoticeBadgeController ShowBadgeOnPanel(RectTransform rect, NoticeBadgeType type, int numberOfNotice, Vector3 anchoredPosition, Size size = Size.Normal)
	{
		// Returns null and leaves the existing badge untouched when the rect already has one. Call
		// HideAllBadgeOnPanel first to change it.
		if (IsShowingBadgeForPanel(rect))
		{
			return null;
		}
		NoticeBadgeController noticeBadge = GenerateBadge(size);
		noticeBadge.SetData(type);

		ShowOnPanel(noticeBadge, rect, anchoredPosition);

		return noticeBadge;
	}

	/// <summary>
	/// Hides the badge.
	/// </summary>
	/// <param name="badge">Badge.</param>
	public void HideBadge(NoticeBadgeController badge)
	{
		NoticeBadgeStoreData storeData = null;
		// Scans the whole list, so the last matching entry is the one removed.
		foreach (NoticeBadgeStoreData data in currentNoticeBadgeStore)
		{
			if (data.badge == badge)
			{
				storeData = data;
			}
		}
		if (storeData != null)
		{
			currentNoticeBadgeStore.Remove(storeData);
			storeData.DestroyBadge();
		}
	}

	/// <summary>
	/// Hides all badge on panel.
	/// </summary>
	/// <param name="rect">Rect.</param>
	public void HideAllBadgeOnPanel(RectTransform rect)
	{
		List<NoticeBadgeStoreData> objectsShouldRemove = new List<NoticeBadgeStoreData>();

		foreach (NoticeBadgeStoreData data in currentNoticeBadgeStore)
		{
			// Entries whose rect has been destroyed (Unity null) are purged on any call.
			if (data.rect == rect || data.rect == null)
			{
				objectsShouldRemove.Add(data);
			}
		}

		// Removed in a second loop because changing a List inside its own foreach throws.
		foreach (NoticeBadgeStoreData data in objectsShouldRemove)
		{
			currentNoticeBadgeStore.Remove(data);
			data.DestroyBadge();
		}
	}

	/// <summary>
	/// Hides all badges.
	/// </summary>
	public void HideAllBadges()
	{
		foreach (NoticeBadgeStoreData data in currentNoticeBadgeStore)
		{
			data.DestroyBadge();
		}

		// The list is replaced after the loop rather than modified during it.
		currentNoticeBadgeStore = new List<NoticeBadgeStoreData>();
	}

	/// <summary>
	/// Determines whether this instance is showing badge for panel the specified rect.
	/// </summary>
	/// <returns><c>true</c> if this instance is showing badge for panel the specified rect; otherwise, <c>false</c>.</returns>
	/// <param name="rect">Rect.</param>
	public bool IsShowingBadgeForPanel(RectTransform rect)
	{
		foreach (NoticeBadgeStoreData data in currentNoticeBadgeStore)
		{
			if (data.rect == rect)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Shows the on panel.
	/// </summary>
	/// <param name="badge">Badge.</param>
	/// <param name="rect">Rect.</param>
	/// <param name="anchoredPosition">Anchored position.</param>
	void ShowOnPanel(NoticeBadgeController badge, RectTransform rect, Vector3 anchoredPosition)
	{
		RectTransform newBadgeRect = (RectTransform)badge.transform;

		// worldPositionStays is false so the anchored position is relative to the target. Scale is
		// reset because pooled badges keep scale from earlier parents.
		newBadgeRect.SetParent(rect, false);
		newBadgeRect.localScale = Vector3.one;
		newBadgeRect.anchoredPosition3D = anchoredPosition;

		NoticeBadgeStoreData storeData = new NoticeBadgeStoreData();
		storeData.rect = rect;
		storeData.badge = badge;
		currentNoticeBadgeStore.Add(storeData);
	}
	#endregion
}
