// Stand-in for Google Play Games' real-time multiplayer (GooglePlayGames.BasicApi.Multiplayer): rooms go
// through the stand-in server's room relay (stubs/Server/RoomRelay.cs) at 127.0.0.1, port of ALTADOR_SERVER
// + 2. A reader thread queues what the relay says; the queue runs on the engine's main loop (BeforeUpdate).
// The invitation screen invites the player named by ALTADOR_INVITE, or, when unset, auto-picks a waiting one.
// Invitations come already accepted (shouldAutoAccept) when ALTADOR_AUTO_ACCEPT=1.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public interface RealTimeMultiplayerListener
    {
        void OnRoomSetupProgress(float percent);
        void OnRoomConnected(bool success);
        void OnLeftRoom();
        void OnParticipantLeft(Participant participant);
        void OnPeersConnected(string[] participantIds);
        void OnPeersDisconnected(string[] participantIds);
        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }

    public class Participant
    {
        internal Participant(string participantId, string displayName)
        {
            ParticipantId = participantId;
            DisplayName = displayName;
        }

        public string ParticipantId { get; private set; }
        public string DisplayName { get; private set; }
    }

    public class Invitation
    {
        internal Invitation(string invitationId, Participant inviter)
        {
            InvitationId = invitationId;
            Inviter = inviter;
        }

        public string InvitationId { get; private set; }
        public Participant Inviter { get; private set; }
    }

    public interface IRealTimeMultiplayerClient
    {
        void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, ulong exclusiveBitMask, RealTimeMultiplayerListener listener);
        void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener);
        void AcceptInvitation(string invitationId, RealTimeMultiplayerListener listener);
        void DeclineInvitation(string invitationId);
        void SendMessageToAll(bool reliable, byte[] data);
        void SendMessage(bool reliable, string participantId, byte[] data);
        List<Participant> GetConnectedParticipants();
        Participant GetSelf();
        Participant GetParticipant(string participantId);
        void LeaveRoom();
        bool IsRoomConnected();
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    /// <summary>The real-time client over the relay's line protocol (see RoomRelay).</summary>
    class RelayClient : IRealTimeMultiplayerClient
    {
        readonly PlayGamesPlatform platform;
        readonly ConcurrentQueue<Action> events = new ConcurrentQueue<Action>();
        TcpClient tcp;
        StreamWriter writer;
        RealTimeMultiplayerListener listener;
        bool settingUp;
        List<Participant> room;
        Participant self;

        public RelayClient(PlayGamesPlatform platform) { this.platform = platform; }

        static string Encode(string text) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)); }
        static string Decode(string text) { return Encoding.UTF8.GetString(Convert.FromBase64String(text)); }

        /// <summary>Connects the signed-in player to the relay, unless already connected.</summary>
        internal bool Connect()
        {
            EngineLoop.BeforeUpdate -= Pump;
            EngineLoop.BeforeUpdate += Pump;
            if (tcp != null) return true;
            if (!platform.IsAuthenticated) return false;
            string server = Settings.Server;
            int port = int.Parse(server.Substring(server.LastIndexOf(':') + 1)) + 2;
            TcpClient client = new TcpClient();
            try
            {
                if (!client.ConnectAsync("127.0.0.1", port).Wait(2000)) throw new TimeoutException();
            }
            catch (Exception)
            {
                client.Dispose();
                Debug.LogWarning("Play Games: the room relay at 127.0.0.1:" + port + " is not reachable");
                return false;
            }
            tcp = client;
            writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
            new Thread(() => Read(client)) { IsBackground = true }.Start();
            return Send("hello", platform.PlayerId, Encode(platform.PlayerName));
        }

        internal void Close()
        {
            if (tcp == null) return;
            tcp.Close();
            tcp = null;
            writer = null;
            events.Enqueue(EndRoom());
        }

        void Read(TcpClient client)
        {
            try
            {
                StreamReader reader = new StreamReader(client.GetStream());
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] words = line.Split(' ');
                    events.Enqueue(() => Handle(words));
                }
            }
            catch (Exception)
            {
            }
            events.Enqueue(() =>
            {
                if (tcp != client) return;
                tcp = null;
                writer = null;
                EndRoom()();
            });
        }

        /// <summary>Forgets the room at once; the returned callback tells its listener.</summary>
        Action EndRoom()
        {
            RealTimeMultiplayerListener l = listener;
            bool wasSettingUp = settingUp;
            bool wasInRoom = room != null;
            settingUp = false;
            room = null;
            self = null;
            return () =>
            {
                if (wasSettingUp) l.OnRoomConnected(false);
                else if (wasInRoom) l.OnLeftRoom();
            };
        }

        void Pump()
        {
            Action next;
            while (events.TryDequeue(out next))
            {
                try
                {
                    next();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        bool Send(params string[] words)
        {
            try
            {
                writer.WriteLine(string.Join(" ", words));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Members are set once by the "room" message and after that can only be removed, so
        /// OnPeersConnected is never raised, unlike Play Games, which reports peers as they
        /// connect.
        /// </summary>
        void Handle(string[] words)
        {
            switch (words[0])
            {
                case "progress":
                    if (settingUp) listener.OnRoomSetupProgress(float.Parse(words[1]));
                    break;
                case "room":
                    if (!settingUp) break;
                    settingUp = false;
                    room = words.Skip(2).Select(w => w.Split(':')).Select(p => new Participant(p[0], Decode(p[1]))).ToList();
                    self = GetParticipant(words[1]);
                    listener.OnRoomConnected(true);
                    break;
                case "failed":
                    if (!settingUp) break;
                    settingUp = false;
                    listener.OnRoomConnected(false);
                    break;
                case "invitation":
                    if (platform.InvitationDelegate != null)
                    {
                        platform.InvitationDelegate(new Invitation(words[1], new Participant(words[2], Decode(words[3]))), Settings.AutoAccept);
                    }
                    break;
                case "data":
                    if (room != null) listener.OnRealTimeMessageReceived(words[1] == "1", words[2], Convert.FromBase64String(words[3]));
                    break;
                case "left":
                case "gone":
                    Participant other = GetParticipant(words[1]);
                    if (other == null) break;
                    room.Remove(other);
                    if (words[0] == "left") listener.OnParticipantLeft(other);
                    else listener.OnPeersDisconnected(new[] { other.ParticipantId });
                    break;
            }
        }

        void StartRoom(RealTimeMultiplayerListener roomListener, params string[] request)
        {
            listener = roomListener;
            room = null;
            self = null;
            settingUp = Connect() && Send(request);
            if (!settingUp) events.Enqueue(() => roomListener.OnRoomConnected(false));
        }

        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, ulong exclusiveBitMask, RealTimeMultiplayerListener listener)
        {
            // The opponent counts and the exclusive bit mask are ignored and only the variant is
            // sent, unlike Play Games, which matches players on all of them.
            StartRoom(listener, "quick", variant.ToString());
        }

        public void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
        {
            // No selection screen appears, and the opponent counts are ignored.
            string invitee = UnityEngine.Settings.Invite;
            if (string.IsNullOrEmpty(invitee)) StartRoom(listener, "invite", variant.ToString());
            else StartRoom(listener, "invite", variant.ToString(), Encode(invitee));
        }

        public void AcceptInvitation(string invitationId, RealTimeMultiplayerListener listener)
        {
            StartRoom(listener, "accept", invitationId);
        }

        public void DeclineInvitation(string invitationId)
        {
            if (Connect()) Send("decline", invitationId);
        }

        public void SendMessageToAll(bool reliable, byte[] data)
        {
            SendMessage(reliable, "*", data);
        }

        public void SendMessage(bool reliable, string participantId, byte[] data)
        {
            if (room != null) Send("data", reliable ? "1" : "0", participantId, Convert.ToBase64String(data));
        }

        public List<Participant> GetConnectedParticipants()
        {
            return room == null ? new List<Participant>() : new List<Participant>(room);
        }

        public Participant GetSelf() { return self; }

        public Participant GetParticipant(string participantId)
        {
            return room == null ? null : room.Find(p => p.ParticipantId == participantId);
        }

        public void LeaveRoom()
        {
            if (room == null && !settingUp) return;
            Send("leave");
            RealTimeMultiplayerListener l = listener;
            settingUp = false;
            room = null;
            self = null;
            events.Enqueue(() => l.OnLeftRoom());
        }

        public bool IsRoomConnected() { return room != null; }
    }
}
