// A stand-in for the LitJson package: maps JSON text to and from objects (public fields and properties by name) over Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace LitJson
{
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    /// <summary>
    /// Only Write(double) exists on this stub's JsonWriter, so an exporter can emit nothing but a
    /// number; LitJson's JsonWriter also writes strings, booleans, integers and the starts and ends
    /// of arrays and objects.
    /// </summary>
    public class JsonWriter
    {
        readonly Newtonsoft.Json.JsonWriter writer;

        internal JsonWriter(Newtonsoft.Json.JsonWriter writer)
        {
            this.writer = writer;
        }

        public void Write(double number)
        {
            writer.WriteValue(number);
        }
    }

    public class JsonMapper
    {
        static readonly Dictionary<Type, Action<object, JsonWriter>> exporters = new Dictionary<Type, Action<object, JsonWriter>>();
        static readonly Dictionary<Type, Dictionary<Type, Func<object, object>>> importers = new Dictionary<Type, Dictionary<Type, Func<object, object>>>();

        static JsonSerializerSettings settings;

        static JsonSerializerSettings Settings()
        {
            if (settings != null) return settings;
            settings = new JsonSerializerSettings();
            settings.ContractResolver = new DefaultContractResolver();
            settings.DateParseHandling = DateParseHandling.None;
            settings.FloatParseHandling = FloatParseHandling.Double;
            settings.MissingMemberHandling = MissingMemberHandling.Ignore;
            settings.ObjectCreationHandling = ObjectCreationHandling.Replace;
            settings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            settings.StringEscapeHandling = StringEscapeHandling.EscapeNonAscii;
            settings.Culture = CultureInfo.InvariantCulture;
            settings.Converters.Add(new CustomConverter());
            return settings;
        }

        public static void RegisterExporter<T>(ExporterFunc<T> exporter)
        {
            exporters[typeof(T)] = (obj, writer) => exporter((T)obj, writer);
        }

        public static void RegisterImporter<TJson, TValue>(ImporterFunc<TJson, TValue> importer)
        {
            Dictionary<Type, Func<object, object>> table;
            if (!importers.TryGetValue(typeof(TValue), out table))
            {
                table = new Dictionary<Type, Func<object, object>>();
                importers[typeof(TValue)] = table;
            }
            table[typeof(TJson)] = input => importer((TJson)input);
        }

        public static JsonData ToObject(string json)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                if (!reader.Read()) return null;
                return JsonData.Read(reader);
            }
        }

        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings());
        }

        public static string ToJson(object obj)
        {
            JsonData data = obj as JsonData;
            if (data != null) return data.ToJson();
            return JsonConvert.SerializeObject(obj, Settings());
        }

        // Applies the registered importers and exporters, with LitJson's view of a JSON number (int, long or double).
        class CustomConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return exporters.ContainsKey(objectType) || importers.ContainsKey(objectType);
            }

            public override bool CanRead { get { return true; } }
            public override bool CanWrite { get { return true; } }

            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
            {
                Action<object, JsonWriter> exporter;
                if (value != null && exporters.TryGetValue(value.GetType(), out exporter))
                    exporter(value, new JsonWriter(writer));
                else
                    writer.WriteValue(value);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                object raw = reader.Value;
                if (reader.TokenType == JsonToken.Integer)
                {
                    long l = Convert.ToInt64(raw);
                    raw = l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
                }
                if (raw == null)
                {
                    if (objectType.IsValueType && Nullable.GetUnderlyingType(objectType) == null)
                        throw new JsonException("Can't assign null to an instance of type " + objectType);
                    return null;
                }
                Dictionary<Type, Func<object, object>> table;
                Func<object, object> importer;
                if (importers.TryGetValue(objectType, out table) && table.TryGetValue(raw.GetType(), out importer))
                    return importer(raw);
                if (objectType.IsEnum) return Enum.ToObject(objectType, raw);
                return Convert.ChangeType(raw, objectType, CultureInfo.InvariantCulture);
            }
        }
    }
}
