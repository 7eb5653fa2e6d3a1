public enum LoginMode
{
    Normal = 0
}
