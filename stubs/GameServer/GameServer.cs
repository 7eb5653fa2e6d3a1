// A stand-in for the game's server (a host that is not rebuilt): WebserviceHelper's endpoints over HTTP on loopback, players kept in memory
// (and in a file, when the host names one, so that a restarted server knows them).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GameServerStandIn;

public static class GameServer
{
    public const string PortVariable = "GAME_SERVER_PORT";
    public const string DataVariable = "GAME_SERVER_DATA";

    static readonly object gate = new object();
    static HttpListener listener;
    static Router router;

    public static string BaseUrl { get; private set; }
    internal static Players Players { get { return router.players; } }

    // What check-version answers as the chat server's socket URL (set by the host that runs one).
    public static string ChatSocketUrl = "";

    // Starts serving on http://127.0.0.1:<port>/ (0 picks a free port) and returns the base URL, e.g. "http://127.0.0.1:5000/api".
    // dataFile: where the players are kept between runs (read at the start, written after each request); null keeps them in memory only.
    public static string Start(int port, string dataFile = null)
    {
        lock (gate)
        {
            if (listener != null) return BaseUrl;
            if (port == 0) port = FreePort();
            router = new Router();
            router.players.Load(dataFile);
            UserApi.Register(router);
            GameApi.Register(router);
            PetApi.Register(router);
            MountApi.Register(router);
            InventoryApi.Register(router);
            ShopApi.Register(router);
            TreasureHuntApi.Register(router);
            SocialApi.Register(router);
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            BaseUrl = "http://127.0.0.1:" + port + Router.Root;
            router.baseUrl = BaseUrl;
            HttpListener current = listener;
            Task.Run(() => Serve(current));
            return BaseUrl;
        }
    }

    public static void Stop()
    {
        lock (gate)
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
            router = null;
            BaseUrl = null;
        }
    }

    // GAME_SERVER_PORT, or 0 (a free port) when it is not set.
    public static int PortFromEnvironment()
    {
        int port;
        return int.TryParse(Environment.GetEnvironmentVariable(PortVariable), out port) ? port : 0;
    }

    // GAME_SERVER_DATA, or null when it is not set.
    public static string DataFileFromEnvironment()
    {
        string path = Environment.GetEnvironmentVariable(DataVariable);
        return string.IsNullOrEmpty(path) ? null : path;
    }

    static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    static void Serve(HttpListener server)
    {
        Router routes = router;
        while (server.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = server.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(_ => Answer(routes, context));
        }
    }

    static void Answer(Router routes, HttpListenerContext context)
    {
        try
        {
            string body = "";
            if (context.Request.HasEntityBody)
            {
                using (var reader = new System.IO.StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
            }
            Reply reply = routes.Handle(context.Request.Url.AbsolutePath, context.Request.Url.Query, body, context.Request.Headers["accessToken"]);
            byte[] data = Encoding.UTF8.GetBytes(reply.json);
            context.Response.StatusCode = reply.status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }
        catch (Exception)
        {
            try { context.Response.Abort(); } catch (Exception) { }
        }
    }
}

namespace GameServerStandIn
{
    internal class Reply
    {
        public int status;
        public string json;
    }

    // A failed answer: {"s":<status>,"code":<code>}.
    internal class Failure
    {
        public int status;
        public int code;

        public Failure(int status, int code)
        {
            this.status = status;
            this.code = code;
        }
    }

    internal class Call
    {
        public Player player;
        public Players players;
        public string baseUrl;
        public Dictionary<string, string> fields;

        public string Str(string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : null;
        }

        public int Int(string name, int fallback = -1)
        {
            int value;
            return int.TryParse(Str(name), out value) ? value : fallback;
        }

        public List<string> StrList(string name)
        {
            string json = Str(name);
            if (string.IsNullOrEmpty(json)) return new List<string>();
            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(json) ?? new List<string>();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    internal class Router
    {
        public const string Root = "/api";

        readonly Dictionary<string, Func<Call, object>> routes = new Dictionary<string, Func<Call, object>>();
        readonly HashSet<string> open = new HashSet<string>();
        public readonly Players players = new Players();
        public string baseUrl;

        // needsPlayer: the request must carry a known accessToken header.
        public void Add(string path, Func<Call, object> handler, bool needsPlayer = true)
        {
            routes[Root + path] = handler;
            if (!needsPlayer) open.Add(Root + path);
        }

        public Reply Handle(string path, string query, string body, string accessToken)
        {
            Func<Call, object> handler;
            if (!routes.TryGetValue(path, out handler)) return Json.Fail(Errors.NotFound, Errors.UnknownId);
            Call call = new Call();
            call.players = players;
            call.baseUrl = baseUrl;
            call.fields = Form.Parse(query);
            foreach (KeyValuePair<string, string> field in Form.Parse(body)) call.fields[field.Key] = field.Value;
            lock (players)
            {
                call.player = players.ByAccessToken(accessToken);
                if (call.player == null && !open.Contains(path)) return Json.Fail(Errors.Unauthorized, Errors.BadToken);
                object result;
                try
                {
                    result = handler(call);
                }
                catch (Exception)
                {
                    // A field that does not read as what it should be (a malformed JSON list, a missing number).
                    result = Errors.Missing();
                }
                players.Save();
                Failure failure = result as Failure;
                return failure != null ? Json.Fail(failure.status, failure.code) : Json.Ok(result);
            }
        }
    }

    internal static class Form
    {
        // Reads "a=1&b=2" (a query string with or without '?', or a url-encoded form body).
        public static Dictionary<string, string> Parse(string text)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(text)) return fields;
            foreach (string pair in text.TrimStart('?').Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                fields[Decode(key)] = Decode(value);
            }
            return fields;
        }

        static string Decode(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }
    }
}
