// A stand-in for the Unity engine: Resources, loading what the project ships under src/Resources/ (copied beside
// the built program as Resources/). A path is looked up without its extension, exactly first, then ignoring case.
// Formats:
//   <path>.json         {"type":"<TypeName>", ...fields}: a data asset, a ScriptableObject subclass found by
//                       its name (or full name) in the loaded assemblies, its fields filled by name (public and
//                       [SerializeField] fields, settable properties; nested [Serializable] classes, lists, enums).
//                       Without "type" (or when a "type" field of the asset's own is meant: use "$type" for the
//                       asset's type), it loads as the asked ScriptableObject type, or as a TextAsset.
//   <path>.txt/.json/.bytes/...  a TextAsset (text and bytes) when TextAsset or Object is asked.
//   <path>.prefab.json  a view (prefab): {"name":"..", "active":true, "tag":"..", "layer":0,
//                       "components":[{"type":"Image", "fields":{..}}], "children":[ ..same shape.. ]}.
//                       Its objects are templates (GameObject.isAsset) that get no messages until instantiated.
//                       Asking for a component type returns that component of the view's root.
//   In any field value: {"$ref":"Child/Path"} is the GameObject at that path below the view's root ("" = the
//                       root), or its component of the field's type; {"$asset":"path"} is Resources.Load(path)
//                       of the field's type.
// Art (Sprite, Texture, AudioClip, Material, ...) is not shipped: asking for it gives a blank object of the asked
// type named after the path's last part. Anything else missing gives null, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly object gate = new object();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        static Dictionary<string, List<string>> index;
        static string rootPath;

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            lock (gate) return LoadLocked(Normalize(path), type);
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        /// <summary>
        /// The load runs at once on the calling thread, and Complete is called before the request
        /// is returned, so asset can be read immediately. Unity's LoadAsync instead finishes on a
        /// later frame.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest();
            request.loaded = Load(path, type);
            request.Complete();
            return request;
        }

        /// <summary>
        /// Returns an operation that has already completed and unloads nothing. Unity frees assets
        /// that are no longer referenced, but here every loaded object stays in the cache for the
        /// life of the process.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        /// <summary>
        /// An empty body: the asset stays loaded and cached, unlike Unity, which unloads it from
        /// memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        static string Normalize(string path)
        {
            return path.Replace('\\', '/').Trim().Trim('/');
        }

        static string Key(string relative)
        {
            relative = relative.Replace('\\', '/');
            if (relative.EndsWith(".prefab.json", StringComparison.OrdinalIgnoreCase)) return relative.Substring(0, relative.Length - ".prefab.json".Length);
            int slash = relative.LastIndexOf('/');
            int dot = relative.LastIndexOf('.');
            return dot > slash + 1 ? relative.Substring(0, dot) : relative;
        }

        static List<string> Find(string key)
        {
            if (index == null)
            {
                index = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
                rootPath = Path.Combine(AppContext.BaseDirectory, "Resources");
                if (Directory.Exists(rootPath))
                    foreach (string file in Directory.GetFiles(rootPath, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                    {
                        string k = Key(Path.GetRelativePath(rootPath, file));
                        if (!index.TryGetValue(k, out List<string> list)) index[k] = list = new List<string>();
                        list.Add(file);
                    }
            }
            if (!index.TryGetValue(key, out List<string> files)) return new List<string>();
            // Files whose name matches exactly come first.
            return files.OrderBy(f => Key(Path.GetRelativePath(rootPath, f)) == key ? 0 : 1).ToList();
        }

        static bool IsView(string file) { return file.EndsWith(".prefab.json", StringComparison.OrdinalIgnoreCase); }

        static Object LoadLocked(string key, Type type)
        {
            List<string> files = Find(key);
            string view = files.FirstOrDefault(IsView);
            string plain = files.FirstOrDefault(f => !IsView(f));
            string json = files.FirstOrDefault(f => !IsView(f) && f.EndsWith(".json", StringComparison.OrdinalIgnoreCase));

            if (view != null && (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                GameObject go = Cached(view, () => LoadView(key, view)) as GameObject;
                if (go == null || type.IsAssignableFrom(typeof(GameObject))) return go;
                return go.GetComponent(type);
            }
            if (type == typeof(TextAsset)) return plain != null ? Cached("text|" + plain, () => LoadText(key, plain)) : null;
            if (json != null && (type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type)))
            {
                // An asset that names its type is one object whatever type is asked; else it is made as the asked type.
                Object data = Cached(json, () => LoadData(key, json, null));
                if (data == null) data = Cached(json + "|" + type.FullName, () => LoadData(key, json, type));
                if (data != null && type.IsInstanceOfType(data)) return data;
            }
            if (plain != null && type == typeof(Object)) return Cached("text|" + plain, () => LoadText(key, plain));
            if (IsArt(type)) return Cached(key + "|" + type.FullName, () => Placeholder(key, type));
            return null;
        }

        static Object Cached(string cacheKey, Func<Object> make)
        {
            if (cache.TryGetValue(cacheKey, out Object o) && o != null) return o;
            o = make();
            if (o != null) cache[cacheKey] = o;
            return o;
        }

        static string LastPart(string key)
        {
            int slash = key.LastIndexOf('/');
            return slash >= 0 ? key.Substring(slash + 1) : key;
        }

        static bool IsArt(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && type != typeof(GameObject) && type != typeof(TextAsset)
                && !typeof(Component).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type);
        }

        static Object Placeholder(string key, Type type)
        {
            Type concrete = type;
            // For an abstract art type, the blank object is the first concrete subclass found in
            // that type's own assembly, so its type may be narrower than the one asked for. When
            // there is none, the result is null.
            if (concrete.IsAbstract)
                concrete = type.Assembly.GetTypes().FirstOrDefault(t => !t.IsAbstract && type.IsAssignableFrom(t));
            if (concrete == null) return null;
            var o = (Object)Activator.CreateInstance(concrete, true);
            o.name = LastPart(key);
            return o;
        }

        static Object LoadText(string key, string file)
        {
            byte[] bytes = File.ReadAllBytes(file);
            var asset = new TextAsset(bytes);
            asset.name = LastPart(key);
            return asset;
        }

        static Object LoadData(string key, string file, Type type)
        {
            JObject obj;
            try { obj = JObject.Parse(File.ReadAllText(file)); }
            catch (JsonException) { return null; }
            Type dataType = null;
            string typeKey = obj["$type"] != null ? "$type" : "type";
            string typeName = obj[typeKey] is JValue v && v.Type == JTokenType.String ? (string)v : null;
            if (typeName != null) dataType = FindType(typeName, typeof(ScriptableObject));
            if (dataType != null) obj.Remove(typeKey);
            else if (typeKey == "$type" && type == null) Debug.LogWarning("Resources: no ScriptableObject type named " + typeName + " for " + key);
            else if (type != null && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters) dataType = type;
            if (dataType == null) return null;
            ScriptableObject asset = ScriptableObject.CreateInstance(dataType);
            asset.name = LastPart(key);
            try { Serializer(null).Populate(obj.CreateReader(), asset); }
            catch (JsonException e) { Debug.LogWarning("Resources: " + key + ": " + e.Message); }
            return asset;
        }

        static Object LoadView(string key, string file)
        {
            JObject obj;
            try { obj = JObject.Parse(File.ReadAllText(file)); }
            catch (JsonException e)
            {
                Debug.LogWarning("Resources: " + key + ": " + e.Message);
                return null;
            }
            var fills = new List<KeyValuePair<Component, JObject>>();
            GameObject root = BuildObject(obj, null, LastPart(key), fills);
            JsonSerializer serializer = Serializer(root);
            foreach (var fill in fills)
            {
                try { serializer.Populate(fill.Value.CreateReader(), fill.Key); }
                catch (JsonException e) { Debug.LogWarning("Resources: " + key + ": " + fill.Key.GetType().Name + ": " + e.Message); }
            }
            return root;
        }

        static GameObject BuildObject(JObject obj, Transform parent, string defaultName, List<KeyValuePair<Component, JObject>> fills)
        {
            string name = (string)obj["name"] ?? defaultName;
            var entries = new List<KeyValuePair<Type, JObject>>();
            if (obj["components"] is JArray components)
                foreach (JObject entry in components.OfType<JObject>())
                {
                    string typeName = (string)entry["type"];
                    Type t = typeName == null ? null : FindType(typeName, typeof(Component));
                    if (t == null) Debug.LogWarning("Resources: no component type named " + typeName + " in view object " + name);
                    else entries.Add(new KeyValuePair<Type, JObject>(t, entry["fields"] as JObject));
                }
            Type transformType = entries.Select(e => e.Key).FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            var go = new GameObject(name, true, transformType);
            if (obj["tag"] != null) go.tag = (string)obj["tag"];
            if (obj["layer"] != null) go.layer = (int)obj["layer"];
            if (obj["active"] != null) go.activeSelfValue = (bool)obj["active"];
            if (parent != null)
            {
                go.transform.parentValue = parent;
                parent.children.Add(go.transform);
            }
            var claimed = new HashSet<Component>();
            foreach (var entry in entries)
            {
                Component c;
                if (typeof(Transform).IsAssignableFrom(entry.Key)) c = go.transform;
                else
                {
                    // A component that an earlier one required may already be there.
                    c = go.components.FirstOrDefault(x => x.GetType() == entry.Key && !claimed.Contains(x)) ?? go.AddComponent(entry.Key);
                }
                claimed.Add(c);
                if (entry.Value != null) fills.Add(new KeyValuePair<Component, JObject>(c, entry.Value));
            }
            if (obj["children"] is JArray children)
                foreach (JObject child in children.OfType<JObject>())
                    BuildObject(child, go.transform, "GameObject", fills);
            return go;
        }

        internal static Type FindType(string name, Type baseType)
        {
            string cacheKey = baseType.FullName + "|" + name;
            if (typeCache.TryGetValue(cacheKey, out Type found)) return found;
            var candidates = new List<Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                    if ((t.FullName == name || t.Name == name) && baseType.IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
                        candidates.Add(t);
            }
            found = candidates.FirstOrDefault(t => t.FullName == name)
                ?? candidates.FirstOrDefault(t => t.Namespace == null || t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal))
                ?? candidates.FirstOrDefault();
            typeCache[cacheKey] = found;
            return found;
        }

        static JsonSerializer Serializer(GameObject root)
        {
            var settings = new JsonSerializerSettings
            {
                ContractResolver = new FieldResolver(),
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                DateParseHandling = DateParseHandling.None,
                MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
                Culture = System.Globalization.CultureInfo.InvariantCulture,
            };
            settings.Converters.Add(new ObjectReferenceConverter(root));
            settings.Converters.Add(new LayerMaskConverter());
            return JsonSerializer.Create(settings);
        }

        // Members filled by name: public and [SerializeField] fields (not [NonSerialized]), then settable public properties.
        class FieldResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type objectType)
            {
                if (typeof(Object).IsAssignableFrom(objectType)) return CreateObjectContract(objectType);
                JsonContract contract = base.CreateContract(objectType);
                if (contract is JsonObjectContract o && o.DefaultCreator == null && objectType.IsSerializable && !objectType.IsAbstract)
                    o.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                return contract;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var result = new List<JsonProperty>();
                var names = new HashSet<string>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(flags))
                    {
                        if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                        if (!names.Add(f.Name)) continue;
                        JsonProperty p = CreateProperty(f, memberSerialization);
                        p.Readable = true;
                        p.Writable = true;
                        p.Ignored = false;
                        result.Add(p);
                    }
                // Unity's serializer fills fields only. Here, a JSON key that names a settable
                // public property also runs that property's setter, unless a field with the same
                // name has already taken the key.
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (PropertyInfo pi in t.GetProperties(flags))
                    {
                        if (pi.GetIndexParameters().Length > 0 || pi.SetMethod == null || !pi.SetMethod.IsPublic) continue;
                        if (!names.Add(pi.Name)) continue;
                        JsonProperty p = CreateProperty(pi, memberSerialization);
                        p.Writable = true;
                        p.Ignored = false;
                        result.Add(p);
                    }
                return result;
            }
        }

        // A layer mask is written as its int value.
        class LayerMaskConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return objectType == typeof(LayerMask); }
            public override bool CanWrite { get { return false; } }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                if (token is JObject obj) token = obj["value"] ?? obj["m_Mask"];
                return (LayerMask)(token != null && token.Type == JTokenType.Integer ? (int)token : 0);
            }
        }

        class ObjectReferenceConverter : JsonConverter
        {
            readonly GameObject root;
            public ObjectReferenceConverter(GameObject root) { this.root = root; }

            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
            public override bool CanWrite { get { return false; } }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                if (!(token is JObject obj)) return null;
                if (obj["$asset"] != null) return Load((string)obj["$asset"], objectType);
                if (obj["$ref"] != null && root != null)
                {
                    GameObject go = Follow(root, (string)obj["$ref"]);
                    if (go == null) return null;
                    if (objectType.IsAssignableFrom(typeof(GameObject))) return go;
                    if (typeof(Component).IsAssignableFrom(objectType)) return go.GetComponent(objectType);
                }
                return null;
            }

            static GameObject Follow(GameObject root, string path)
            {
                Transform t = root.transform;
                foreach (string part in (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries))
                {
                    Transform next = null;
                    foreach (Transform child in t.children)
                        if (child.gameObject.name == part) { next = child; break; }
                    if (next == null)
                    {
                        Debug.LogWarning("Resources: no object at " + path + " in view " + root.name);
                        return null;
                    }
                    t = next;
                }
                return t.gameObject;
            }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { return loaded; } }
    }
}
