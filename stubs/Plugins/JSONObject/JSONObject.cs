// A stand-in for the JSONObject package: a JSON value (object, array, number, string, bool) parsed and printed over Newtonsoft.Json.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    public enum Type
    {
        NULL,
        STRING,
        NUMBER,
        OBJECT,
        ARRAY,
        BOOL
    }

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public double n;
    public bool useInt;
    public long i;
    public bool b;

    public float f { get { return (float)n; } }

    public JSONObject()
    {
    }

    public JSONObject(float value)
    {
        type = Type.NUMBER;
        n = value;
        i = (long)value;
    }

    public JSONObject(string json)
    {
        Copy(FromToken(JToken.Parse(json)));
    }

    void Copy(JSONObject other)
    {
        type = other.type;
        list = other.list;
        keys = other.keys;
        str = other.str;
        n = other.n;
        useInt = other.useInt;
        i = other.i;
        b = other.b;
    }

    static JSONObject FromToken(JToken token)
    {
        JSONObject obj = new JSONObject();
        // JToken.Parse reads an ISO-style date string as a Date token by default, which no case
        // here takes, so it comes out as NULL; the JSONObject package keeps such text a STRING.
        switch (token.Type)
        {
            case JTokenType.Object:
                obj.type = Type.OBJECT;
                obj.list = new List<JSONObject>();
                obj.keys = new List<string>();
                foreach (JProperty p in ((JObject)token).Properties())
                {
                    obj.keys.Add(p.Name);
                    obj.list.Add(FromToken(p.Value));
                }
                break;
            case JTokenType.Array:
                obj.type = Type.ARRAY;
                obj.list = new List<JSONObject>();
                foreach (JToken t in (JArray)token) obj.list.Add(FromToken(t));
                break;
            case JTokenType.Integer:
                obj.type = Type.NUMBER;
                obj.useInt = true;
                obj.i = (long)token;
                obj.n = obj.i;
                break;
            case JTokenType.Float:
                obj.type = Type.NUMBER;
                obj.n = (double)token;
                obj.i = (long)obj.n;
                break;
            case JTokenType.String:
                obj.type = Type.STRING;
                obj.str = (string)token;
                break;
            case JTokenType.Boolean:
                obj.type = Type.BOOL;
                obj.b = (bool)token;
                break;
        }
        return obj;
    }

    JToken ToToken()
    {
        switch (type)
        {
            case Type.OBJECT:
                JObject o = new JObject();
                for (int k = 0; k < list.Count; k++) o[keys[k]] = list[k] == null ? JValue.CreateNull() : list[k].ToToken();
                return o;
            case Type.ARRAY:
                JArray a = new JArray();
                foreach (JSONObject item in list) a.Add(item == null ? JValue.CreateNull() : item.ToToken());
                return a;
            case Type.NUMBER:
                if (useInt) return new JValue(i);
                return new JValue(n);
            case Type.STRING: return new JValue(str);
            case Type.BOOL: return new JValue(b);
        }
        return JValue.CreateNull();
    }

    public int Count
    {
        get { return list == null ? -1 : list.Count; }
    }

    public JSONObject this[int index]
    {
        get { return list != null && index < list.Count ? list[index] : null; }
    }

    public JSONObject GetField(string name)
    {
        if (type == Type.OBJECT)
        {
            for (int k = 0; k < keys.Count; k++)
            {
                if (keys[k] == name) return list[k];
            }
        }
        return null;
    }

    public bool GetField(ref float field, string name)
    {
        JSONObject value = GetField(name);
        if (value == null || value.type != Type.NUMBER) return false;
        field = value.f;
        return true;
    }

    public string Print()
    {
        return ToToken().ToString(Newtonsoft.Json.Formatting.None);
    }

    public override string ToString()
    {
        return Print();
    }
}
