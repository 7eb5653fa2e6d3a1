/// <summary>
/// Login modes. Normal is explicitly 1, so the default 0 matches no member.
/// </summary>
public enum LoginMode
{
    Normal = 1
}
