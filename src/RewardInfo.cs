/// <summary>
/// A serializable reward: an ItemInfo together with how many of it are given.
/// </summary>
[System.Serializable]
public class RewardInfo
{
	public ItemInfo reward;
	public int quantity;
}
