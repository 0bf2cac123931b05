/*
 * Handles real-time Google Play Games multiplayer as a lazily created singleton that the platform
 * calls back. On connection, the peer listed first among the connected participants becomes the
 * server and sends a handshake. The client echoes the handshake. The server sends its character,
 * the client stores it and replies with its own, and the server stores that and picks the turn
 * order at random. The client confirms, and the server sends ready, which the client answers
 * before both load the Game scene. Every message starts with a messageType byte. Scene names
 * passed in through OnChangeScene decide how disconnects and room exits are handled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Timers;
using PuppyBackend.Util;
using Zaltavex.Util;

using PuppySharedData;

using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;

public class GooglePlayOnlineListener : RealTimeMultiplayerListener
{
	private string scene = string.Empty;
	private bool showingWaitingRoom = false;
	
	
	public MatchmakingFunctions matchmakingFunctions;
	public MatchmakingOnline matchmakingOnline;
	public MatchControllerOnline matchController;
	
	
	private bool enemyNameLoaded = false;
	private bool enemyReady = false;
	
	private bool enemyLeftMatch = false;
	public bool matchEnded = false;
	
	private bool reconnectRoom = false;
	private MessagePhase messagePhase;
	
	private DateTime lastMessageReceivedTime;
	private Timer messageTimer;
	private bool IAmServer = false;
	
	private byte[] lastMessage;

	#region Singleton
	/// <summary>
	/// The private constructor forces every instance to come from InitializeInstance.
	/// </summary>
	private GooglePlayOnlineListener()
	{
		
	}
	
	private static GooglePlayOnlineListener sInstance = null;
	
	public static GooglePlayOnlineListener Instance
	{
		get 
		{
			// Instance creates the listener on first use, and again after OnChangeScene or Destroy
			// have cleared it.
			if(sInstance == null)
			{
				InitializeInstance();
			}
			return sInstance;
		}
	}

	public static void InitializeInstance()
	{
		if(sInstance == null)
		{
			Debug.Log("Initializing Online Listener");
			sInstance = new GooglePlayOnlineListener();
			// The starting scene comes from the loaded level. After that, OnChangeScene updates
			// it.
			sInstance.scene = Application.loadedLevelName;
			
			sInstance.messageTimer = new Timer();
			// A 10-second System.Timers interval, started by the server on room connection and
			// stopped in OnLeftRoom or on an unknown scene.
			sInstance.messageTimer.Interval = 10000;
			sInstance.messageTimer.Elapsed += new ElapsedEventHandler(sInstance.TimeoutClock);
			
		}
	}
	#endregion
	
	#region Util
	static byte[] GetBytes (string str)
	{
	    // Copies the raw UTF-16 code units, two bytes per char, so "Fire" becomes 8 bytes.
	    byte[] bytes = new byte[str.Length * sizeof (char)];
	    System.Buffer.BlockCopy (str.ToCharArray (), 0, bytes, 0, bytes.Length);
	    return bytes;
	}
	
	static string GetString (byte[] bytes)
	{
	    // Byte 0 is the messageType prefix, so decoding starts at byte 1. A 9-byte attack message
	    // gives (9-1)/2 = 4 chars, and an odd trailing byte is dropped.
	    char[] chars = new char[(bytes.Length - 1) / sizeof (char)];
	    System.Buffer.BlockCopy(bytes, 1, chars, 0, chars.Length * sizeof (char));
	    
	    return new string (chars);
	}
	#endregion
	
	#region Character Send and Receive
	/// <summary>
	/// Convert my character data to bytes array.
	/// </summary>
	/// <returns>
	/// Character bytes.
	/// </returns>
	private static byte[] CharacterToBytes()
	{
		// Seven payload bytes plus the type byte that SendMessage adds make the 8-byte message
		// that the receiver's length check expects.
		byte[] charBytes = new byte[7];
		
		CharacterTypeToPrefab.CharacterType charType = PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("PlayerCharacterType");
		// The stats are stored as a comma-separated string under a key named after the character
		// type. Fields 0 to 4 and 7 are sent. Byte.Parse throws if a field is missing or lies
		// outside 0 to 255.
		string charInfo = PlayerPrefs.GetString( Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), charType), string.Empty);
		string[] charData = charInfo.Split(',');
		
		charBytes[0] = (byte)charType;
		charBytes[1] = Byte.Parse(charData[0]);
		charBytes[2] = Byte.Parse(charData[1]);
		charBytes[3] = Byte.Parse(charData[2]);
		charBytes[4] = Byte.Parse(charData[3]);
		charBytes[5] = Byte.Parse(charData[4]);
		charBytes[6] = Byte.Parse(charData[7]);
		
		return charBytes;
	}
	/// <summary>
	/// Convert enemy caracter data from bytes array.
	/// </summary>
	/// <param name='charBytes'>
	/// Caracter bytes.
	/// </param>
	private static void BytesToCharacter(byte[] charBytes)
	{
		// charBytes is the whole received message, so the type sits at index 1 after the
		// messageType byte, and the stats sit at 2 to 7.
		CharacterTypeToPrefab.CharacterType enemyCharacterType = (CharacterTypeToPrefab.CharacterType) charBytes[1];
		PuppyPlayerPrefs.Serialize("EnemyCharacterType", enemyCharacterType);
		
		string enemyCharInfo = charBytes[2].ToString();
		
		enemyCharInfo += "," + charBytes[3].ToString();
		enemyCharInfo += "," + charBytes[4].ToString();
		enemyCharInfo += "," + charBytes[5].ToString();
		enemyCharInfo += "," + charBytes[6].ToString();
		// Fields 5 and 6 are not sent, so fixed values fill them. This rebuilds the eight-field
		// layout that CharacterToBytes reads.
		enemyCharInfo += ",0";
		enemyCharInfo += ",True";
		enemyCharInfo += "," + charBytes[7].ToString();
		
		PlayerPrefs.SetString("nextEnemyStats", enemyCharInfo);
		// Uses the singleton's matchmakingFunctions, which must be assigned before character data
		// arrives.
		sInstance.matchmakingFunctions.LoadGameFighterOponent(enemyCharacterType);
	}
	#endregion
	
	enum MessagePhase
	{
		characterInfo,
		game
	}
	
	private void TimeoutClock(object source, ElapsedEventArgs e)
	{
	}
	
	public void OnRoomConnected(bool success)
	{
		if(success)
		{
			Debug.Log("Room connected succesfully.");
			// Both peers run this comparison, and only the peer whose id is first in the connected
			// list takes the server role. A failed connection changes nothing.
			if(GooglePlayGames.PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants()[0].ParticipantId == GooglePlayGames.PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId)
			{
				IAmServer = true;
				Debug.Log("Configuring as Server");
				
				Debug.Log("Sending handshake.");
				
				SendMessage(messageType.message, messageInfo.handshake);
				
				messageTimer.Start();
			}
			else
			{
				IAmServer = false;
			}
		}
	}
	
	/// <summary>
	/// Reads incoming messages, with the first byte being the origin, the second the type and the remaining it's data
	/// </summary>
	/// <param name='isReliable'>
	/// Is reliable.
	/// </param>
	/// <param name='senderId'>
	/// Sender identifier.
	/// </param>
	/// <param name='data'>
	/// Data.
	/// </param>
	public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
	{
		if(data == null || data.Length < 1)
		{
			Debug.LogWarning("Received empty message");
			return;
		}
		// Byte 0 chooses the payload kind. Unknown values fall through the switch without effect.
		messageType typeM = (messageType)data[0];
		switch(typeM)
		{
		case messageType.message:
			if(data.Length < 2)
			{
				Debug.LogWarning("Received incomplete message");
				break;
			}
			messageInfo infoM = (messageInfo)data[1];
			switch(infoM)
			{
			case messageInfo.ready:
				Debug.Log("Received ready");
				// The server sent ready after the confirmation, so only the client answers. Both
				// peers then load the Game scene.
				if(!IAmServer)
				{
					Debug.Log("Not the server, responding with ready");
					SendMessage(messageType.message, messageInfo.ready);
				}
				Debug.Log("Loading game");
				matchmakingOnline.LoadFighterChangeSceneAsync(CharacterTypeToPrefab.CharacterType.Bonus, "Game");
				messagePhase = MessagePhase.game;
				break;
			case messageInfo.firstTurn:
				PlayerPrefs.SetString("TurnOrder", "First");
				SendMessage(messageType.message, messageInfo.confirmation);
				break;
			case messageInfo.secondTurn:
				PlayerPrefs.SetString("TurnOrder", "Second");
				SendMessage(messageType.message, messageInfo.confirmation);
				break;
			case messageInfo.handshake:
				if(IAmServer)
				{
					Debug.Log("Handshake received. Starting sending character data");
					SendMessage(messageType.character, CharacterToBytes());
				}
				else
				{
					Debug.Log("Handshake received. Returning handshake");
					SendMessage(messageType.message, messageInfo.handshake);
				}
				break;
			case messageInfo.keepAlive:
				Debug.Log("Received keepalive");
				break;
			case messageInfo.bye:
				Debug.Log("Received bye");
				matchEnded = true;
				break;
			case messageInfo.confirmation:
				Debug.Log("Received turn confirmation, sending ready");
				SendMessage(messageType.message, messageInfo.ready);
				break;
			}
			break;
		case messageType.character:
			Debug.Log("Received character data");
			if(data.Length < 8)
			{
				Debug.LogWarning("Received incomplete character data");
				break;
			}
			BytesToCharacter(data);
			if(IAmServer)
			{
				// Range(1, 3) yields 1 or 2. On 1 the server goes first and tells the client it is
				// second. On 2 it is the other way round.
				if(UnityEngine.Random.Range(1, 3) == 1)
				{
					Debug.Log("Sending second turn");
					PlayerPrefs.SetString("TurnOrder", "First");
					SendMessage(messageType.message, messageInfo.secondTurn);
				}
				else
				{
					Debug.Log("Sending first turn");
					PlayerPrefs.SetString("TurnOrder", "Second");
					SendMessage(messageType.message, messageInfo.firstTurn);
				}
			}
			else
			{
				Debug.Log("Sending character data");
				SendMessage(messageType.character, CharacterToBytes());
			}
			break;
		case messageType.attack:
			string spell = GetString(data);
			Debug.Log("Attack received: " + spell);
			matchController.DoEnemyAttack(spell);
			break;
		case messageType.defense:
			// One type byte plus a 4-byte float. BitConverter uses the local byte order on both
			// sides.
			if(data.Length < 1 + sizeof(float))
			{
				Debug.LogWarning("Received incomplete defense data");
				break;
			}
			float delay = BitConverter.ToSingle(data, 1);
			matchController.DoEnemyDefense(delay);
			break;
		}
		// Updated after every non-empty message, including incomplete or unknown ones.
		lastMessageReceivedTime = System.DateTime.Now;
	}
	
	public void OnChangeScene(string level)
	{
		scene = level;
		Debug.Log("Scene loaded: "+scene);
		// Only the Game and SearchingMatch scenes keep the listener. Any other scene stops the
		// timer and drops the singleton, so the next Instance access builds a fresh one.
		switch(scene)
		{
		case "Game":
			if(enemyLeftMatch)
			{
				matchController.EnemyLeaveMatch();
			}
			break;
		case "SearchingMatch":
			break;
		default:
			Debug.Log("Unknown Scene loaded");
			Debug.Log("Destroying Online Listener");
			messageTimer.Stop();
			sInstance = null;
			break;
		}
	}
	
	public void OnRoomSetupProgress(float progress)
	{
		Debug.Log("room setup progress: " + progress);
	}
	
	public void OnParticipantLeft(Participant participant)
	{
		Debug.Log("Participant left...");
		string[] participants = new string[1];
		participants[0] = participant.ParticipantId;
		// A single departure goes through the same handling as a peer disconnect.
		OnPeersDisconnected(participants);
	}
	
	public void OnPeersConnected(string[] participantIds)
	{
		Debug.Log("Peers connected");
	}
	
	public void OnPeersDisconnected(string[] participantIds)
	{
		Debug.Log("Peers disconnected on scene: " + scene);

		// Once the match has ended, a disconnect is no longer treated as the enemy leaving.
		if(scene == "Game" && !matchEnded)
		{
			matchController.EnemyLeaveMatch();
		}
		else if(scene == "SearchingMatch")
		{	
			//Sets player disconnected from other peers if this message was sent at loading local game
			//1. Reset enemy character parameters
			//2. Disconnect from actual room
			//3. Creates new room for searching
			matchmakingOnline.resetEnemy();
			Debug.Log("Leaving room");
			PlayGamesPlatform.Instance.RealTime.LeaveRoom();
			Debug.Log("Reinitializing room");
			matchmakingOnline.InitializeOnlineRoom();
			
		}
		
	}
	
	/// <summary>
	/// Only these byte values travel on the wire, so both peers must share this numbering and
	/// order.
	/// </summary>
	enum messageInfo : byte
	{
		empty = 0,
		handshake,
		firstTurn,
		secondTurn,
		confirmation,
		ready,
		keepAlive,
		bye
	}
	
	public enum messageType : byte
	{
		empty = 0,
		message,
		character,
		attack,
		defense
	}

	/// <summary>
	/// Control messages are always two bytes, type then info, and are sent reliably to every
	/// participant.
	/// </summary>
	private void SendMessage(messageType type, messageInfo message)
	{
		Debug.Log("Sending message: ["+type.ToString()+"] "+message.ToString());
		byte[] messageBytes = new byte[2];
		messageBytes[0] = (byte)type; //Origin
		messageBytes[1] = (byte)message; //Type
		GooglePlayGames.PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, messageBytes);
		lastMessage = messageBytes;
	}
	
	public void SendMessage(messageType type, byte[] data)
	{
		Debug.Log("Sending message: ["+type.ToString()+"] (binary data)");
		// Payload messages are the type byte followed by the data, sent reliably to all.
		byte[] messageBytes = new byte[data.Length+1];
		messageBytes[0] = (byte)type; //Origin
		data.CopyTo(messageBytes, 1);
		GooglePlayGames.PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, messageBytes);
		lastMessage = messageBytes;
	}
	
	public void SendMessage(messageType type, float value)
	{
		byte[] valueBytes = BitConverter.GetBytes(value);
		this.SendMessage(type, valueBytes);
	}
	
	public void SendMessage(messageType type, String value)
	{
		byte[] valueBytes = GetBytes(value);
		this.SendMessage(type, valueBytes);
	}
	

	public void OnLeftRoom()
	{
		Debug.Log("OnLeftRoom called on scene: "+scene);
		// A room exit in SearchingMatch rebuilds the room only when reconnectRoom is set, and it
		// clears the flag first. In Game before the match ends, it counts as this player leaving.
		messageTimer.Stop();
		if(scene == "SearchingMatch")
		{
			if(matchmakingFunctions != null && reconnectRoom)
			{
				Debug.Log("Reconnecting room");
				reconnectRoom = false;
				matchmakingOnline.InitializeOnlineRoom();
			}
		}
		else if(scene == "Game" && !matchEnded)
		{
			Debug.Log("Match didn't end. Sending loose screen");
			matchController.PlayerLeaveMatch();
		}
	}
	
	public void MatchEnded(bool result)
	{
		// matchEnded is set before the bye goes out, so a later room exit or disconnect on this
		// side is not reported as a leave. The peer sets its own flag on receiving the bye.
		matchEnded = true;
		SendMessage(messageType.message, messageInfo.bye);
	}
	
	public void Destroy()
	{
		if(GooglePlayGames.PlayGamesPlatform.Instance.RealTime.IsRoomConnected())
		{
			GooglePlayGames.PlayGamesPlatform.Instance.RealTime.LeaveRoom();
		}
		// Clearing the singleton makes the next Instance access create a new listener with fresh
		// state.
		sInstance = null;
	}
}
