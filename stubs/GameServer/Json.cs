// A stand-in for the game's server: the answers' JSON and the error codes.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn;

internal static class Json
{
    static readonly JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
    static readonly JsonSerializer serializer = JsonSerializer.Create(settings);

    // {"s":200,"data":{...}}
    public static Reply Ok(object data)
    {
        JObject root = new JObject();
        root["s"] = 200;
        root["data"] = data == null ? new JObject() : JToken.FromObject(data, serializer);
        return new Reply { status = 200, json = root.ToString(Formatting.None) };
    }

    // {"s":<status>,"code":<code>}
    public static Reply Fail(int status, int code)
    {
        JObject root = new JObject();
        root["s"] = status;
        root["code"] = code;
        return new Reply { status = status, json = root.ToString(Formatting.None) };
    }

    public static JToken From(object value)
    {
        return value == null ? null : JToken.FromObject(value, serializer);
    }
}

internal static class Errors
{
    // HTTP-like statuses put in "s".
    public const int BadRequest = 400;
    public const int Unauthorized = 401;
    public const int PaymentRequired = 402;
    public const int NotFound = 404;
    public const int Conflict = 409;

    // Codes the client compares: 1001 sends it back to the login scene, 1101 is a failed login,
    // 504 a dungeon event that is over (or that does not run).
    public const int BadToken = 1001;
    public const int LoginFailed = 1101;
    public const int EventClosed = 504;

    // The stand-in's own codes for the rest (the client shows error.message for them).
    public const int NotEnoughGold = 2001;
    public const int NotEnoughDiamond = 2002;
    public const int NotEnoughSoulStone = 2003;
    public const int NotEnoughStamina = 2004;
    public const int NotEnoughItem = 2005;
    public const int UnknownId = 3001;
    public const int MissingField = 3002;
    public const int InvalidGiftCode = 3003;
    public const int SlotFull = 3004;
    public const int WrongState = 3005;
    public const int NameTaken = 3006;
    public const int MaxLevel = 3007;

    public static Failure Unknown() { return new Failure(NotFound, UnknownId); }
    public static Failure Missing() { return new Failure(BadRequest, MissingField); }
    public static Failure State() { return new Failure(Conflict, WrongState); }
    public static Failure Full() { return new Failure(Conflict, SlotFull); }
    public static Failure Max() { return new Failure(Conflict, MaxLevel); }
    public static Failure Short(int code) { return new Failure(PaymentRequired, code); }
}
