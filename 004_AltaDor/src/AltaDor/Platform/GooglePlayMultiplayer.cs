#if GOOGLEPLAY
/*
 * Bridges Play Games real-time multiplayer to the game's IMultiplayerListener. This object itself
 * is passed as the room listener for quick matches, invitation-screen matches and accepted
 * invitations. Each room callback forwards to the listener set by InitializeOnlineListener, or
 * logs an error when none is set. Match creation refuses to start without a listener, so
 * InitializeOnlineListener must come first. Initialize registers OnInvitationReceived on the
 * shared builder, and an incoming invitation waits in pendingInvitation until it is accepted or
 * rejected.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.Native.PInvoke;

namespace AltaDor.Platform
{
	[RequireBase(typeof(GooglePlayPlatform))]
	public class GooglePlayMultiplayer : RealTimeMultiplayerListener, IMultiplayer
	{
		private IMultiplayerListener multiplayerListener;
		/// <summary>
		/// Holds only one invitation, so a newer one replaces an unanswered older one.
		/// </summary>
		private Invitation pendingInvitation = null;
		
		public GooglePlayMultiplayer() {}
		
		public virtual void Initialize()
		{
			GooglePlayPlatform googlePlayPlatform = (GooglePlayPlatform)Platform.Base;
			// Registers the invitation handler on the shared builder, so it applies only when that
			// builder is used afterwards.
			googlePlayPlatform.PlayGamesBuilder.WithInvitationDelegate(OnInvitationReceived);
			
		}

		public virtual void InitializeOnlineListener(IMultiplayerListener listener) {
			Log.Debug("Platform [GooglePlay]: Online Platform listener initialized");
			multiplayerListener = listener;
		}

		public virtual void ResetOnlineListener() {
			multiplayerListener = null;
		}
		
		public virtual void QuickMatch(MultiplayerRoomProperties roomProperties, ulong ExclusiveBitMask)
		{
			if(multiplayerListener != null) {
				Log.Debug("Platform [GooglePlay]: Initializing Quick Match");
				// Play Games counts opponents, not players, so one is subtracted for the local
				// player. For example, MinPlayers 2 and MaxPlayers 4 request 1 to 3 opponents.
				PlayGamesPlatform.Instance.RealTime.CreateQuickGame(roomProperties.MinPlayers - 1, roomProperties.MaxPlayers - 1, roomProperties.GameMode, ExclusiveBitMask, this);
			}
			else
				Log.Error("Platform [GooglePlay]: Trying to start quick match without initializing Online Listener");
		}
		
		public virtual void MatchWithInvitation(MultiplayerRoomProperties roomProperties)
		{
			if(multiplayerListener != null) {
				Log.Debug("Platform [GooglePlay]: Initializing Match with Invitation");
				// Uses the same opponent arithmetic as QuickMatch, but with no exclusive bit mask.
				PlayGamesPlatform.Instance.RealTime.CreateWithInvitationScreen(roomProperties.MinPlayers - 1, roomProperties.MaxPlayers - 1, roomProperties.GameMode, this);
			}
			else
				Log.Error("Platform [GooglePlay]: Trying to start quick match without initializing Online Listener");
		}
		
		public virtual void AcceptInvitation() {
			if(pendingInvitation != null) {
				// Clearing the invitation after accepting makes IsInvitationPending false. Room
				// events then arrive at this object's callbacks.
				PlayGamesPlatform.Instance.RealTime.AcceptInvitation(pendingInvitation.InvitationId, this);
				pendingInvitation = null;
			}
		}

		public virtual void RejectInvitation() {
			if(pendingInvitation != null) {
				PlayGamesPlatform.Instance.RealTime.DeclineInvitation(pendingInvitation.InvitationId);
				pendingInvitation = null;
			}
		}

		public virtual bool IsInvitationPending() {
			return pendingInvitation != null;
		}

		public virtual void Disconnect()
		{
			Log.Debug("Platform [GooglePlay]: Disconnecting from room");
			// The listener learns of the departure through OnLeftRoom, which forwards
			// OnConnectionClosed.
			PlayGamesPlatform.Instance.RealTime.LeaveRoom();
		}
		
		public virtual void SendData(bool reliable, string participantId, byte[] data)
		{
			Log.Debug("Platform [GooglePlay]: Sending data to participant " + participantId);
			PlayGamesPlatform.Instance.RealTime.SendMessage(reliable, participantId, data);
		}
		
		public virtual void BroadcastData(bool reliable, byte[] data)
		{
			Log.Debug("Platform [GooglePlay]: Broadcasting data to all participants");
			PlayGamesPlatform.Instance.RealTime.SendMessageToAll(reliable,data);
		}

		public virtual bool IsRoomConnected()
		{
			return PlayGamesPlatform.Instance.RealTime.IsRoomConnected();
		}
		
		public virtual string[] GetConnectedParticipants()
		{
			// Copies the participant list so that only the ids are returned. The order follows the
			// client's list.
			var participants = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants().ToArray();
			string[] participantIds = new string[participants.Length];
			
			for(int i = 0; i < participants.Length; i++)
				participantIds[i] = participants[i].ParticipantId;
		
			return participantIds;
		}

		public virtual string GetParticipantUserName(string participantId)
		{
			return PlayGamesPlatform.Instance.RealTime.GetParticipant(participantId).DisplayName;
		}

		public virtual string GetSelfParticipantId()
		{
			return PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId;
		}

		#region RealTimeMultiplayerListener implementation

		public void OnRoomSetupProgress(float percent)
		{
			if(multiplayerListener != null) {
				Log.Debug("Platform [GooglePlay]: Room Setup progress reported: " + percent);

				// Forwards OnRoomConnected only for progress strictly between 0 and 100. For
				// example, 40 is forwarded, while 0 and 100 are not.
				if(percent > 0 && percent < 100)
					multiplayerListener.OnRoomConnected();
			}
			else
				Log.Error("Platform [GooglePlay]: Received online callback, but there's no platform listener initialized to send it");
		}

		public void OnRoomConnected (bool success)
		{
			if(multiplayerListener != null) {
				// Both branches pass the same success flag on to OnRoomCompleted, and only the log
				// text differs.
				if(success) {
					Log.Debug("Platform [GooglePlay]: Room completed.");
					multiplayerListener.OnRoomCompleted(success);
				}
				else {
					Log.Debug("Platform [GooglePlay]: Room completion failed. Sending failure.");
					multiplayerListener.OnRoomCompleted(success);
				}
			}
			else
				Log.Error("Platform [GooglePlay]: Received online callback, but there's no platform listener initialized to send it");
		}

		public void OnLeftRoom()
		{
			if(multiplayerListener != null) {
				Log.Debug("Platform [GooglePlay]: User left room.");
				multiplayerListener.OnConnectionClosed();
			}
			else
				Log.Error("Platform [GooglePlay]: Received online callback, but there's no platform listener initialized to send it");
		}

		public void OnParticipantLeft (Participant participant)
		{
			if(multiplayerListener != null) {
				Log.Debug("Platform [GooglePlay]: Participant left room: " + participant.ParticipantId);
				multiplayerListener.OnPlayerLeftRoom(participant.ParticipantId);
			}
			else
				Log.Error("Platform [GooglePlay]: Received online callback, but there's no platform listener initialized to send it");
		}

		public void OnPeersConnected(string[] participantIds)
		{
			if(multiplayerListener != null) {
				for(int i = 0; i < participantIds.Length; i++) {
					Log.Debug("Platform [GooglePlay]: Participant entered room: " + participantIds[i]);
					// Fetches each joining participant's display name from the real-time client as
					// the id arrives.
					multiplayerListener.OnPlayerJoinedRoom(participantIds[i], PlayGamesPlatform.Instance.RealTime.GetParticipant(participantIds[i]).DisplayName);
				}
			}
			else
				Log.Error("Platform [GooglePlay]: Received online callback, but there's no platform listener initialized to send it");
		}

		public void OnPeersDisconnected(string[] participantIds)
		{
			if(multiplayerListener != null) {
				for(int i = 0; i < participantIds.Length; i++) {
					Log.Debug("Platform [GooglePlay]: Peer disconnected from room: " + participantIds[i]);
					// A peer disconnecting is reported to the listener the same way as a
					// participant leaving.
					multiplayerListener.OnPlayerLeftRoom(participantIds[i]);
				}
			}
			else
				Log.Error("Platform [GooglePlay]: Received online callback, but there's no platform listener initialized to send it");
		}

		public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
		{
			if(multiplayerListener != null) {
				Log.Debug("Platform [GooglePlay]: Data Received");
				// The listener receives the data before the sender id, which reverses the order of
				// this callback's arguments.
				multiplayerListener.OnDataReceived(isReliable, data, senderId);
			}
			else
				Log.Error("Platform [GooglePlay]: Received online callback, but there's no platform listener initialized to send it");
		}

		#endregion

		public void OnInvitationReceived(Invitation invitation, bool shouldAutoAccept) {
			// The invitation is stored only when something subscribes to
			// OnReceiveMultiplayerInvitation; otherwise it is dropped. shouldAutoAccept is only
			// passed on and never acted on here.
			if(Platform.OnReceiveMultiplayerInvitation != null) {
				pendingInvitation = invitation;
				Platform.OnReceiveMultiplayerInvitation(invitation.Inviter.DisplayName, shouldAutoAccept);
			}
		}
	}
}
#endif
