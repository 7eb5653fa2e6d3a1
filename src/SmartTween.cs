/// <summary>
/// Exposes ST.SmartTween in the global namespace without adding members.
/// </summary>
public class SmartTween : ST.SmartTween
{
}
