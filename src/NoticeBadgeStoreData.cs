using PathologicalGames;
using UnityEngine;

/// <summary>
/// Notice badge store data.
/// </summary>
class NoticeBadgeStoreData
{
	#region Properties
	public RectTransform rect;
	public NoticeBadgeController badge;
	#endregion

	#region Public Methods

	/// <summary>
	/// Destroies the badge.
	/// </summary>
	public void DestroyBadge()
	{
		if (badge != null)
		{
			// Detached before despawn so the pooled badge is not left under, or destroyed with,
			// its old target.
			badge.gameObject.transform.SetParent(null);
			PoolManager.Pools["NoticeBadge"].Despawn(badge.transform);
		}
	}
	#endregion
}
