// Stand-in for Google Play Games' real-time multiplayer service: the room relay of the stand-in server, on
// 127.0.0.1 (the lead starts it at the server's port + 2). One line per message, words split by spaces,
// names and data in base64. Client to relay: hello <player id> <name> | quick <variant> |
// invite <variant> [<invitee name>] | accept <invitation id> | decline <invitation id> |
// data <reliable 1|0> <participant id|*> <data> | leave. Relay to client: progress <percent> |
// room <own participant id> <participant id>:<name>... | failed | invitation <id> <inviter participant id>
// <inviter name> | data <reliable> <sender participant id> <data> | left <participant id> | gone <participant id>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIn
{
    public static class RoomRelay
    {
        class Player
        {
            public TcpClient Client;
            public StreamWriter Out;
            public string Pid;
            public string Name;
            public string Waiting;
            public Room Room;
        }

        class Room
        {
            public readonly List<Player> Members = new List<Player>();
            public bool Connected;
        }

        class Invite
        {
            public Room Room;
            public Player Invitee;
        }

        static readonly object gate = new object();
        static readonly List<Player> players = new List<Player>();
        static readonly Dictionary<string, Invite> invites = new Dictionary<string, Invite>();
        static TcpListener listener;
        static int next;

        public static void Start(int port)
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, port);
            l.Start();
            listener = l;
            new Thread(() => AcceptAll(l)) { IsBackground = true }.Start();
        }

        public static void Stop()
        {
            if (listener != null) listener.Stop();
            listener = null;
            lock (gate)
            {
                foreach (Player p in players) p.Client.Close();
            }
        }

        static void AcceptAll(TcpListener l)
        {
            try
            {
                while (true)
                {
                    TcpClient client = l.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
            }
        }

        static void Serve(TcpClient client)
        {
            Player me = new Player { Client = client, Out = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" } };
            lock (gate)
            {
                me.Pid = "p_" + ++next;
                players.Add(me);
            }
            try
            {
                StreamReader reader = new StreamReader(client.GetStream());
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lock (gate) Handle(me, line.Split(' '));
                }
            }
            catch (Exception)
            {
            }
            lock (gate)
            {
                // A dropped connection leaves the room, and its pending invitations fail.
                players.Remove(me);
                Leave(me, "gone");
                foreach (string id in invites.Where(i => i.Value.Invitee == me).Select(i => i.Key).ToList()) Decline(id);
            }
            client.Close();
        }

        static string Encode(string text) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)); }
        static string Decode(string text) { return Encoding.UTF8.GetString(Convert.FromBase64String(text)); }

        static void Send(Player p, params string[] words)
        {
            try
            {
                p.Out.WriteLine(string.Join(" ", words));
            }
            catch (Exception)
            {
            }
        }

        static void Handle(Player me, string[] words)
        {
            Invite invite;
            switch (words[0])
            {
                case "hello":
                    me.Name = Decode(words[2]);
                    break;
                case "quick":
                    Leave(me, "left");
                    Quick(me, words[1]);
                    break;
                case "invite":
                    Leave(me, "left");
                    if (words.Length < 3)
                    {
                        Quick(me, words[1]);
                        break;
                    }
                    string name = Decode(words[2]);
                    Player invitee = players.Find(p => p != me && p.Name == name);
                    if (invitee == null)
                    {
                        Send(me, "failed");
                        break;
                    }
                    me.Room = new Room();
                    me.Room.Members.Add(me);
                    string id = "i_" + ++next;
                    invites[id] = new Invite { Room = me.Room, Invitee = invitee };
                    Send(invitee, "invitation", id, me.Pid, Encode(me.Name));
                    Send(me, "progress", "20");
                    break;
                case "accept":
                    Leave(me, "left");
                    if (!invites.Remove(words[1], out invite) || invite.Invitee != me || invite.Room.Members.Count == 0)
                    {
                        Send(me, "failed");
                        break;
                    }
                    invite.Room.Members.Add(me);
                    Open(invite.Room);
                    break;
                case "decline":
                    Decline(words[1]);
                    break;
                case "data":
                    if (me.Room == null || !me.Room.Connected) break;
                    foreach (Player p in me.Room.Members)
                    {
                        // The reliable flag is only passed along. Over this TCP connection every
                        // message arrives, in order, whereas Play Games may drop or reorder
                        // unreliable messages.
                        if (p != me && (words[2] == "*" || words[2] == p.Pid)) Send(p, "data", words[1], me.Pid, words[3]);
                    }
                    break;
                case "leave":
                    Leave(me, "left");
                    break;
            }
        }

        /// <summary>Pairs the player with one waiting for the same variant, or makes it wait.</summary>
        static void Quick(Player me, string variant)
        {
            // Rooms here hold exactly two players, as does an invite room. Play Games can fill a
            // room with up to eight participants.
            Player other = players.Find(p => p != me && p.Waiting == variant);
            if (other == null)
            {
                me.Waiting = variant;
                Send(me, "progress", "20");
                return;
            }
            other.Waiting = null;
            Room room = new Room();
            room.Members.Add(other);
            room.Members.Add(me);
            Open(room);
        }

        static void Open(Room room)
        {
            room.Connected = true;
            string list = string.Join(" ", room.Members.Select(m => m.Pid + ":" + Encode(m.Name)));
            foreach (Player m in room.Members)
            {
                m.Room = room;
                Send(m, "room", m.Pid, list);
            }
        }

        /// <summary>The invitation's room fails for its inviter.</summary>
        static void Decline(string id)
        {
            Invite invite;
            if (!invites.Remove(id, out invite) || invite.Room.Connected) return;
            foreach (Player p in invite.Room.Members)
            {
                p.Room = null;
                Send(p, "failed");
            }
            invite.Room.Members.Clear();
        }

        /// <summary>Takes the player out of waiting and of its room; the others hear "left" or "gone".</summary>
        static void Leave(Player me, string how)
        {
            me.Waiting = null;
            Room room = me.Room;
            if (room == null) return;
            me.Room = null;
            room.Members.Remove(me);
            if (room.Connected)
            {
                foreach (Player p in room.Members) Send(p, how, me.Pid);
            }
            else
            {
                foreach (string id in invites.Where(i => i.Value.Room == room).Select(i => i.Key).ToList()) invites.Remove(id);
            }
        }
    }
}
