using LitJson;

public class WSRootResponse
{
    public int status;
    public WSError error;
    public JsonData data;
    public bool isLoadedFromCache;
}
