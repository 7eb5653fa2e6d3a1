/// <summary>
/// Enum of friend prizes whose only defined value is None.
/// </summary>
public enum FriendPrize
{
    None
}
