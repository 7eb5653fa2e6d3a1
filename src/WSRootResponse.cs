/*
 * A web-service reply: an int status, an error and raw LitJson data.
 */
using LitJson;
using MonsterTrainer;

public class WSRootResponse : WSBaseDataResponse
{
    public int status;
    public WSError error;
    public JsonData data;
}
