// A stand-in for the LitJson package: a JSON value (object, array or primitive) that reads and writes JSON text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace LitJson
{
    /// <summary>
    /// A JsonData has type None until it is first used as an object or array, or wraps a primitive.
    /// Object members keep their insertion order in object_keys, which ToJson follows. Text is read
    /// and written through Newtonsoft.Json's reader and writer rather than LitJson's own.
    /// </summary>
    public enum JsonType
    {
        None,
        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }

    public class JsonData : IDictionary
    {
        JsonType type;
        Dictionary<string, JsonData> inst_object;
        List<string> object_keys;
        List<JsonData> inst_array;
        string inst_string;
        int inst_int;
        long inst_long;
        double inst_double;
        bool inst_boolean;

        public JsonData()
        {
        }

        public JsonData(object obj)
        {
            if (obj is bool) { type = JsonType.Boolean; inst_boolean = (bool)obj; }
            else if (obj is int) { type = JsonType.Int; inst_int = (int)obj; }
            else if (obj is long) { type = JsonType.Long; inst_long = (long)obj; }
            else if (obj is double) { type = JsonType.Double; inst_double = (double)obj; }
            else if (obj is float) { type = JsonType.Double; inst_double = (float)obj; }
            else if (obj is string) { type = JsonType.String; inst_string = (string)obj; }
            else if (obj is Enum) { type = JsonType.Int; inst_int = Convert.ToInt32(obj); }
            else if (obj != null) throw new ArgumentException("Unable to wrap the given object with JsonData");
        }

        public static implicit operator JsonData(bool data) { return new JsonData(data); }
        public static implicit operator JsonData(double data) { return new JsonData(data); }
        public static implicit operator JsonData(int data) { return new JsonData(data); }
        public static implicit operator JsonData(long data) { return new JsonData(data); }
        public static implicit operator JsonData(string data) { return new JsonData(data); }

        public bool IsArray { get { return type == JsonType.Array; } }

        public int Count
        {
            get
            {
                if (type == JsonType.Array) return inst_array.Count;
                if (type == JsonType.Object) return inst_object.Count;
                throw new InvalidOperationException("Instance of JsonData is not a collection");
            }
        }

        public JsonData this[string prop_name]
        {
            get
            {
                EnsureDictionary();
                return inst_object[prop_name];
            }
            set
            {
                EnsureDictionary();
                if (!inst_object.ContainsKey(prop_name)) object_keys.Add(prop_name);
                inst_object[prop_name] = value;
            }
        }

        public int Add(object value)
        {
            EnsureList();
            inst_array.Add(value as JsonData ?? (value == null ? null : new JsonData(value)));
            return inst_array.Count - 1;
        }

        public void SetJsonType(JsonType type)
        {
            if (this.type == type) return;
            this.type = type;
            if (type == JsonType.Object) { inst_object = new Dictionary<string, JsonData>(); object_keys = new List<string>(); }
            else if (type == JsonType.Array) inst_array = new List<JsonData>();
        }

        void EnsureDictionary()
        {
            if (type == JsonType.Object) return;
            if (type != JsonType.None) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            SetJsonType(JsonType.Object);
        }

        void EnsureList()
        {
            if (type == JsonType.Array) return;
            if (type != JsonType.None) throw new InvalidOperationException("Instance of JsonData is not a list");
            SetJsonType(JsonType.Array);
        }

        public string ToJson()
        {
            StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
            using (Newtonsoft.Json.JsonTextWriter w = new Newtonsoft.Json.JsonTextWriter(sw))
            {
                w.StringEscapeHandling = Newtonsoft.Json.StringEscapeHandling.EscapeNonAscii;
                Write(this, w);
            }
            return sw.ToString();
        }

        static void Write(JsonData data, Newtonsoft.Json.JsonWriter w)
        {
            if (data == null) { w.WriteNull(); return; }
            switch (data.type)
            {
                case JsonType.Object:
                    w.WriteStartObject();
                    foreach (string key in data.object_keys)
                    {
                        w.WritePropertyName(key);
                        Write(data.inst_object[key], w);
                    }
                    w.WriteEndObject();
                    break;
                case JsonType.Array:
                    w.WriteStartArray();
                    foreach (JsonData item in data.inst_array) Write(item, w);
                    w.WriteEndArray();
                    break;
                case JsonType.String: w.WriteValue(data.inst_string); break;
                case JsonType.Int: w.WriteValue(data.inst_int); break;
                case JsonType.Long: w.WriteValue(data.inst_long); break;
                case JsonType.Double: w.WriteValue(data.inst_double); break;
                case JsonType.Boolean: w.WriteValue(data.inst_boolean); break;
                default: w.WriteNull(); break;
            }
        }

        internal static JsonData Read(Newtonsoft.Json.JsonReader r)
        {
            switch (r.TokenType)
            {
                case Newtonsoft.Json.JsonToken.StartObject:
                    JsonData obj = new JsonData();
                    obj.SetJsonType(JsonType.Object);
                    while (r.Read() && r.TokenType != Newtonsoft.Json.JsonToken.EndObject)
                    {
                        string key = (string)r.Value;
                        r.Read();
                        obj[key] = Read(r);
                    }
                    return obj;
                case Newtonsoft.Json.JsonToken.StartArray:
                    JsonData arr = new JsonData();
                    arr.SetJsonType(JsonType.Array);
                    while (r.Read() && r.TokenType != Newtonsoft.Json.JsonToken.EndArray)
                        arr.inst_array.Add(Read(r));
                    return arr;
                case Newtonsoft.Json.JsonToken.Integer:
                    if (r.Value is System.Numerics.BigInteger) return new JsonData((double)(System.Numerics.BigInteger)r.Value);
                    long l = Convert.ToInt64(r.Value);
                    if (l >= int.MinValue && l <= int.MaxValue) return new JsonData((int)l);
                    return new JsonData(l);
                case Newtonsoft.Json.JsonToken.Float: return new JsonData(Convert.ToDouble(r.Value, CultureInfo.InvariantCulture));
                case Newtonsoft.Json.JsonToken.String: return new JsonData((string)r.Value);
                case Newtonsoft.Json.JsonToken.Boolean: return new JsonData((bool)r.Value);
                case Newtonsoft.Json.JsonToken.Null:
                case Newtonsoft.Json.JsonToken.Undefined: return null;
            }
            throw new JsonException("Invalid token in JSON text: " + r.TokenType);
        }

        public override string ToString()
        {
            switch (type)
            {
                case JsonType.Array: return "JsonData array";
                case JsonType.Boolean: return inst_boolean.ToString();
                case JsonType.Double: return inst_double.ToString(CultureInfo.InvariantCulture);
                case JsonType.Int: return inst_int.ToString();
                case JsonType.Long: return inst_long.ToString();
                case JsonType.Object: return "JsonData object";
                case JsonType.String: return inst_string;
            }
            return "Uninitialized JsonData";
        }

        object IDictionary.this[object key]
        {
            get { return this[(string)key]; }
            set { this[(string)key] = value as JsonData ?? (value == null ? null : new JsonData(value)); }
        }

        bool IDictionary.Contains(object key)
        {
            EnsureDictionary();
            return inst_object.ContainsKey((string)key);
        }

        void IDictionary.Add(object key, object value) { ((IDictionary)this)[key] = value; }

        void IDictionary.Remove(object key)
        {
            EnsureDictionary();
            if (inst_object.Remove((string)key)) object_keys.Remove((string)key);
        }

        void IDictionary.Clear()
        {
            EnsureDictionary();
            inst_object.Clear();
            object_keys.Clear();
        }

        ICollection IDictionary.Keys { get { EnsureDictionary(); return object_keys.ToArray(); } }
        ICollection IDictionary.Values { get { EnsureDictionary(); return object_keys.ConvertAll(k => inst_object[k]).ToArray(); } }
        bool IDictionary.IsFixedSize { get { return false; } }
        bool IDictionary.IsReadOnly { get { return false; } }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }

        void ICollection.CopyTo(Array array, int index)
        {
            EnsureDictionary();
            foreach (string k in object_keys) array.SetValue(new DictionaryEntry(k, inst_object[k]), index++);
        }

        /// <summary>
        /// A Hashtable gives no defined order, so members may come out in any order, unlike
        /// LitJson, which enumerates them in insertion order.
        /// </summary>
        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            EnsureDictionary();
            Hashtable ordered = new Hashtable();
            foreach (string k in object_keys) ordered[k] = inst_object[k];
            return ordered.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            if (type == JsonType.Array) return inst_array.GetEnumerator();
            return ((IDictionary)this).GetEnumerator();
        }
    }

    public class JsonException : Exception
    {
        public JsonException(string message) : base(message)
        {
        }

        public JsonException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
