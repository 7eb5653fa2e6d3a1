/// <summary>
/// Prize kinds; only None is defined.
/// </summary>
public enum EventPrize
{
    None
}
