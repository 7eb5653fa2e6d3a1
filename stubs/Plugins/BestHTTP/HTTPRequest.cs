// A stand-in for the BestHTTP package: requests are sent for real with HttpClient and their callbacks run on the engine's frame loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch
    }

    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public static class HTTPManager
    {
        public static TimeSpan ConnectTimeout = TimeSpan.FromSeconds(20);
        public static TimeSpan RequestTimeout = TimeSpan.FromSeconds(60);
        public static bool IsCachingDisabled;
        public static TimeSpan MaxConnectionIdleTime = TimeSpan.FromSeconds(20);
        /// <summary>
        /// IsCachingDisabled, MaxConnectionIdleTime and MaxConnectionPerServer are never read in
        /// this stub, whereas BestHTTP uses them for its cache and connection pool; ConnectTimeout
        /// is read only when the shared client is first built.
        /// </summary>
        public static byte MaxConnectionPerServer = 4;

        static HttpClient client;

        internal static HttpClient Client
        {
            get
            {
                if (client == null)
                {
                    SocketsHttpHandler handler = new SocketsHttpHandler();
                    handler.ConnectTimeout = ConnectTimeout;
                    handler.UseCookies = false;
                    client = new HttpClient(handler);
                    client.Timeout = Timeout.InfiniteTimeSpan;
                }
                return client;
            }
        }
    }

    public class HTTPRequest
    {
        public Uri Uri { get; private set; }
        public HTTPMethods MethodType { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        /// <summary>
        /// Stored but unused in this stub.
        /// </summary>
        public bool UseAlternateSSL { get; set; }
        public TimeSpan Timeout { get; set; }
        public HTTPRequestStates State { get; private set; }
        public HTTPResponse Response { get; private set; }

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        WWWForm form;
        CancellationTokenSource cancel;

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null)
        {
        }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
            Timeout = HTTPManager.RequestTimeout;
        }

        public void SetHeader(string name, string value)
        {
            headers[name] = value;
        }

        public void SetFields(WWWForm wwwForm)
        {
            form = wwwForm;
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            cancel = new CancellationTokenSource(Timeout);
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
            foreach (KeyValuePair<string, string> h in headers)
                message.Headers.TryAddWithoutValidation(h.Key, h.Value);
            if (form != null)
            {
                ByteArrayContent content = new ByteArrayContent(form.data ?? new byte[0]);
                content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                message.Content = content;
            }
            CancellationToken token = cancel.Token;
            HTTPManager.Client.SendAsync(message, token).ContinueWith(task =>
            {
                HTTPResponse response = null;
                HTTPRequestStates state;
                try
                {
                    HttpResponseMessage result = task.Result;
                    byte[] data = result.Content.ReadAsByteArrayAsync(token).Result;
                    response = new HTTPResponse((int)result.StatusCode, result.ReasonPhrase, data);
                    state = HTTPRequestStates.Finished;
                }
                catch (Exception e)
                {
                    // This stub reports TimedOut for any timeout, including a slow connect, and
                    // never sets the Queued or ConnectionTimedOut states that BestHTTP uses.
                    state = State == HTTPRequestStates.Aborted ? HTTPRequestStates.Aborted
                        : token.IsCancellationRequested ? HTTPRequestStates.TimedOut : HTTPRequestStates.Error;
                    if (state == HTTPRequestStates.Error) Debug.Log("HTTPRequest " + Uri + " failed: " + (e.InnerException ?? e).Message);
                }
                EngineLoop.Post(() => Finish(state, response));
            });
            return this;
        }

        void Finish(HTTPRequestStates state, HTTPResponse response)
        {
            if (State != HTTPRequestStates.Processing) return;
            State = state;
            Response = response;
            if (Callback != null) Callback(this, response);
        }

        public void Abort()
        {
            if (State != HTTPRequestStates.Processing) return;
            State = HTTPRequestStates.Aborted;
            cancel.Cancel();
            EngineLoop.Post(() =>
            {
                if (Callback != null) Callback(this, null);
            });
        }
    }

    public class HTTPResponse
    {
        public int StatusCode { get; private set; }
        public string Message { get; private set; }
        public byte[] Data { get; private set; }
        /// <summary>
        /// Always false here, since this stub keeps no cache.
        /// </summary>
        public bool IsFromCache { get { return false; } }

        string dataAsText;
        Texture2D texture;

        internal HTTPResponse(int statusCode, string message, byte[] data)
        {
            StatusCode = statusCode;
            Message = message;
            Data = data;
        }

        public string DataAsText
        {
            get
            {
                if (Data == null) return string.Empty;
                if (dataAsText == null) dataAsText = System.Text.Encoding.UTF8.GetString(Data);
                return dataAsText;
            }
        }

        public Texture2D DataAsTexture2D
        {
            get
            {
                if (Data == null) return null;
                if (texture == null)
                {
                    texture = new Texture2D(0, 0);
                    texture.LoadImage(Data);
                }
                return texture;
            }
        }
    }
}
