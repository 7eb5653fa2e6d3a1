// A stand-in for the UnitySocketIO package: the client of the game's chat server; what it emits goes to the chat server's
// stand-in (ChatServer), whose answers reach the handlers on the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SocketIO
{
    public class SocketIOEvent
    {
        public string name { get; set; }
        public JSONObject data { get; set; }

        public SocketIOEvent(string name, JSONObject data)
        {
            this.name = name;
            this.data = data;
        }

        public override string ToString()
        {
            return string.Format("[SocketIOEvent: name={0}, data={1}]", name, data);
        }
    }

    public class SocketIOComponent : MonoBehaviour
    {
        /// <summary>
        /// Never read; unlike the package, no websocket is opened to this address.
        /// </summary>
        public string url = "ws://127.0.0.1/socket.io/?EIO=4&transport=websocket";

        [NonSerialized]
        Dictionary<string, List<Action<SocketIOEvent>>> handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();

        public void On(string ev, Action<SocketIOEvent> callback)
        {
            List<Action<SocketIOEvent>> list;
            if (!handlers.TryGetValue(ev, out list))
            {
                list = new List<Action<SocketIOEvent>>();
                handlers[ev] = list;
            }
            list.Add(callback);
        }

        public void Off(string ev, Action<SocketIOEvent> callback)
        {
            List<Action<SocketIOEvent>> list;
            if (handlers.TryGetValue(ev, out list)) list.Remove(callback);
        }

        public void Emit(string ev)
        {
            Emit(ev, null);
        }

        public void Emit(string ev, JSONObject data)
        {
            // Handled by the server within this call instead of sent over a socket; only the
            // answers wait for a frame.
            ChatServer.Instance.Receive(this, ev, data);
        }

        internal void Deliver(string ev, JSONObject data)
        {
            EngineLoop.Post(() =>
            {
                if (this == null) return;
                List<Action<SocketIOEvent>> list;
                if (!handlers.TryGetValue(ev, out list)) return;
                SocketIOEvent e = new SocketIOEvent(ev, data);
                foreach (Action<SocketIOEvent> handler in list.ToArray()) handler(e);
            });
        }

        void OnDestroy()
        {
            ChatServer.Instance.Leave(this);
        }
    }
}
