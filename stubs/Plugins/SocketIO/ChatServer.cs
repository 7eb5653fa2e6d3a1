// A plain stand-in for the game's chat server (a host, not rebuilt): in-memory rooms of connected clients. It answers
// "list room" with the rooms' user counts and the room size, and "change room" with "join room" or, when the room is
// full or unknown, "change room error" with code 3000.
using System.Collections.Generic;
using System.Text;

namespace SocketIO
{
    public class ChatServer
    {
        public static readonly ChatServer Instance = new ChatServer();

        public int roomCount = 100;
        public int maxUserPerRoom = 50;

        readonly Dictionary<SocketIOComponent, int> roomOfClient = new Dictionary<SocketIOComponent, int>();

        public int UserCount(int room)
        {
            int count = 0;
            foreach (int r in roomOfClient.Values)
            {
                if (r == room) count++;
            }
            return count;
        }

        internal void Receive(SocketIOComponent client, string ev, JSONObject data)
        {
            if (!roomOfClient.ContainsKey(client)) roomOfClient[client] = 1;
            if (ev == "list room")
            {
                StringBuilder rooms = new StringBuilder();
                for (int room = 1; room <= roomCount; room++)
                {
                    if (room > 1) rooms.Append(',');
                    rooms.Append("{\"room\":").Append(room).Append(",\"quantity\":").Append(UserCount(room)).Append('}');
                }
                client.Deliver("list room", new JSONObject("{\"data\":[" + rooms + "],\"max\":" + maxUserPerRoom + "}"));
            }
            else if (ev == "change room")
            {
                int room = data == null ? 0 : (int)data.f;
                if (room < 1 || room > roomCount || (roomOfClient[client] != room && UserCount(room) >= maxUserPerRoom))
                {
                    client.Deliver("change room error", new JSONObject("{\"code\":3000}"));
                    return;
                }
                roomOfClient[client] = room;
                client.Deliver("join room", new JSONObject("{\"room\":" + room + "}"));
            }
            else
            {
                client.Deliver("error", new JSONObject("{\"message\":\"unknown event " + ev + "\"}"));
            }
        }

        internal void Leave(SocketIOComponent client)
        {
            roomOfClient.Remove(client);
        }
    }
}
