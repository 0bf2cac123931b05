/*
 * Declares the online multiplayer contract: a room is joined by quick match or invitation, then
 * data is exchanged with participants identified by string ids. Room events and incoming data come
 * back through a listener registered with InitializeOnlineListener and cleared with
 * ResetOnlineListener.
 */
namespace AltaDor.Platform
{
    public interface IMultiplayerListener
    {
        void OnRoomConnected();
        void OnRoomCompleted(bool success);
        void OnPlayerJoinedRoom(string participantId, string participantName);
        void OnPlayerLeftRoom(string participantId);
        /// <summary>
        /// Receives a payload together with the sender's participant id and whether it came over
        /// the reliable channel.
        /// </summary>
        void OnDataReceived(bool reliable, byte[] data, string senderParticipantId);
        void OnConnectionClosed();
    }
    public interface IMultiplayer
    {
        ////////////////////////////////////////////////////////////////////////
        //                            GENERAL                                 //
        ////////////////////////////////////////////////////////////////////////
        void Initialize();
        void InitializeOnlineListener(IMultiplayerListener listener);
        void ResetOnlineListener();


        ////////////////////////////////////////////////////////////////////////
        //                            QUICKMATCH                              //
        ////////////////////////////////////////////////////////////////////////
        void QuickMatch(MultiplayerRoomProperties roomProperties,
                        ulong                     ExclusiveBitMask);

        ////////////////////////////////////////////////////////////////////////
        //                            INVITATION                              //
        ////////////////////////////////////////////////////////////////////////
        void MatchWithInvitation(MultiplayerRoomProperties roomProperties);

        void AcceptInvitation();

        void RejectInvitation();

        /// <summary>
        /// Lets callers check for a waiting invitation before calling AcceptInvitation or
        /// RejectInvitation.
        /// </summary>
        bool IsInvitationPending();

        ////////////////////////////////////////////////////////////////////////
        //                              ROOM                                  //
        ////////////////////////////////////////////////////////////////////////
        void Disconnect();

        /// <summary>
        /// SendData targets a single participant id, unlike BroadcastData, which takes no
        /// recipient.
        /// </summary>
        void SendData(bool reliable, string participantId, byte[] data);

        void BroadcastData(bool reliable, byte[] data);

        bool IsRoomConnected();

        string[] GetConnectedParticipants();

        /// <summary>
        /// Maps a participant id to a user name that can be displayed.
        /// </summary>
        string GetParticipantUserName(string participantId);

        string GetSelfParticipantId();
    }
}
