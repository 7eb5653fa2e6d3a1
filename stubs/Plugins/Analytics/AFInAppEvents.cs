// A plain stand-in for AppsFlyer's event names (analytics, not rebuilt).
public static class AFInAppEvents
{
    public const string SPENT_CREDITS = "af_spent_credits";
    public const string PRICE = "af_price";
    public const string CONTENT_TYPE = "af_content_type";
}
