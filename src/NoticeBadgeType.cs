/// <summary>
/// Colour variants for notice badges: red or green.
/// </summary>
public enum NoticeBadgeType
{
    Red,
    Green
}
