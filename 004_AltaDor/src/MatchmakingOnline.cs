using UnityEngine;
using System.Collections;
using Zaltavex.Util;
using System.Collections.Generic;
using AltaDor.Platform;
using System;

/// <summary>
/// Scrip attached to GUI in MatchMaking scene
/// Realiza todo el proceso de conexión entre los jugadores, esperan conectado a la room hasta que hay 2 jugadores
/// </summary>
public class MatchmakingOnline : MonoBehaviour
{

	private MultiplayerRoomProperties defaultRoomProperties;
	public MatchmakingFunctions matchmakingFunctions;
	public GameObject NoInternetMessage;
	private bool connected = true;
	private bool reconnectRoom = true;
	private bool reconnecting = false;
	private bool matchmakingStarted = false;
	private string enemyName;
	
	public MatchmakingOnline()
	{
		defaultRoomProperties = new MultiplayerRoomProperties(2,2,4);
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	public void Awake()
	{
		matchmakingFunctions.gearsSpinning.SetActive(true);
		InitializeOnlineRoom();
		ConnectRoom();
		StartCoroutine(CheckInternet());
		matchmakingFunctions.OnPlayerCharacterLoaded += OnCharacterLoaded;
	}
	
	/// <summary>
	/// Handler for matchmakingFunctions.OnPlayerCharacterLoaded
	/// </summary>
	/// <param name="playerCharacter">Player character.</param>
	public void OnCharacterLoaded(Character playerCharacter)
	{
		// The handshake sends the character's stored values: store them if never stored (a new player).
		matchmakingFunctions.characterLoader.SaveCharacterToPlayerPrefs(playerCharacter.Type, playerCharacter);
		matchmakingFunctions.playerLabel.text = Platform.MainUser.GetUserName();
		matchmakingFunctions.playerRank.text = playerCharacter.characterName + " Lv " + playerCharacter.RealLevel;
		matchmakingFunctions.enemyLabel.text = "Waiting for player...";
		matchmakingFunctions.enemyRank.text = string.Empty;
	}	

	/// <summary>
	/// Checks the connection periodically and if the internet is lost
	/// it assumes the player must leave the game
	/// </summary>
	private IEnumerator CheckInternet()
	{
		while(true)
		{
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				if(connected)
				{
					Log.Debug ("Internet connection lost!");
				}
				connected = false;
				NoInternetMessage.SetActive(true);
				if(Platform.IsRoomConnected())
				{
					Platform.Disconnect();
				}
			}
			else if(connected == false)
			{
				Log.Debug("Internet connection recovered");
				NoInternetMessage.SetActive(false);
				connected = true;
				if(reconnectRoom)
				{
					ConnectRoom();
				}
			}
			yield return new WaitForSeconds(2.0f);
		}
	}

	/// <summary>
	/// Resets the enemy info on the player side and the local side
	/// </summary>
	public void resetEnemy()
	{
		Log.Debug("Resseting Enemy");
		matchmakingFunctions.enemyLabel.text = "Waiting for player...";
		matchmakingFunctions.enemyRank.text = string.Empty;
		enemyName = string.Empty;
		matchmakingStarted = false;
		Destroy(matchmakingFunctions.gameFighterGOP2);
		matchmakingFunctions.gearsSpinning.SetActive(true);
		if(reconnectRoom && connected)
		{
			ConnectRoom();
		}
	}

	/// <summary>
	/// Fires when the platform indicates a player has joined the room
	/// </summary>
	/// <param name="playerName">The player name</param>
	public void OnPlayerJoined(string playerName)
	{
		if(playerName == null || playerName == string.Empty)
		{
			playerName = Localization.Get("UNKNOWN_PLAYER");
		}
		enemyName = playerName;
		matchmakingFunctions.enemyLabel.text = enemyName;
	}
	
	/// <summary>
	/// Initializes the online room subscribing to all online events
	/// </summary>
	public void InitializeOnlineRoom()
	{
		Log.Debug("Initializing room");
		MultiplayerOnlineListener.OnMatchmakingFailed += OnMatchmakingFailed;
		MultiplayerOnlineListener.OnMatchmakingCompleted += OnMatchmakingCompleted;
		MultiplayerOnlineListener.OnMatchmakingStarted += OnMatchmakingStarted;
		MultiplayerOnlineListener.OnEnemyCharacterReceived += OnEnemyCharacterReceived;
		MultiplayerOnlineListener.OnEnemyLeftRoom += resetEnemy;
		MultiplayerOnlineListener.OnDisconnect += OnConnectionClosed;
		MultiplayerOnlineListener.OnPlayerJoined += OnPlayerJoined;

		
		MultiplayerOnlineListener.CreateInstance();
		Platform.InitializeOnlineListener(MultiplayerOnlineListener.Instance);
		matchmakingFunctions.playerLabel.text = Platform.MainUser.GetUserName();
	}

	/// <summary>
	/// Connects the room.
	/// </summary>
	public void ConnectRoom()
	{
		if(Platform.Multiplayer.IsInvitationPending())
		{
			Platform.Multiplayer.AcceptInvitation();
		}
		else 
		{
			if(Platform.IsRoomConnected())
			{
				Log.Debug("Room is still connected, disconnecting");
				reconnecting = true;
				Platform.Disconnect();
				if(Platform.IsRoomConnected())
				{
					Log.Warn("Room connected after disconnecting");
				}
				else 
				{
					Log.Warn("Room NOT connected after disconnecting");
				}
			}
			Log.Debug("Starting quickmatch");
			Platform.Multiplayer.MatchWithInvitation(defaultRoomProperties);
		}
	}

	/// <summary>
	/// Wrapper for coroutine LoadFighterChangeScene
	/// </summary>
	/// <param name="oponentType">Oponent type.</param>
	/// <param name="scene">Scene to load.</param>
	public void LoadFighterChangeSceneAsync(CharacterTypeToPrefab.CharacterType oponentType, string scene)
	{
		StartCoroutine(matchmakingFunctions.LoadFighterChangeScene(oponentType, scene));
	}
	
	/// <summary>
	/// Leaves the room
	/// </summary>
	public void LeaveRoom()
	{
		if(enabled)
		{
			Log.Debug("User pressed back. Leaving room.");
			reconnectRoom = false;
			Platform.Disconnect();
		}
	}

	/// <summary>
	/// Occurs when online room accuses matchmaking failed
	/// </summary>
	public void OnMatchmakingFailed ()	
	{
		if(matchmakingStarted)
		{
			Notification.Show(
				Localization.Get("MATCHMAKING_FAILED_TITLE"),
				Localization.Get("MATCHMAKING_FAILED_TEXT"), Notification.Type.Ok, 
				Localization.Get("ACCEPT"),"CANCEL", (bool accepted) => {
					Platform.Disconnect();
					Application.LoadLevel("Intro");
			});
		}
		else 
		{	
			Platform.Disconnect();
			Application.LoadLevel("Intro");
		}
	}

	/// <summary>
	/// Occurs when online room accuses matchmaking completed
	/// </summary>
	public void OnMatchmakingCompleted ()
	{
		LoadFighterChangeSceneAsync(CharacterTypeToPrefab.CharacterType.Bonus,"Game");
	}

	/// <summary>
	/// Event fired when matchmaking started
	/// </summary>
	public void OnMatchmakingStarted ()
	{
		matchmakingStarted = true;
	}

	/// <summary>
	/// Event fired when the player has received the enemy character
	/// </summary>
	/// <param name="type">The enemy type</param>
	public void OnEnemyCharacterReceived(CharacterTypeToPrefab.CharacterType type)
	{

		matchmakingFunctions.LoadGameFighterOponent(type);
		var enemyCharacter = matchmakingFunctions.characterLoader.LoadEnemyFromPlayerPrefs(type);
		matchmakingFunctions.enemyLabel.text = enemyName;
		matchmakingFunctions.enemyRank.text = enemyCharacter.characterName + " Lv " + enemyCharacter.RealLevel;
	}

	/// <summary>
	/// Occurs when online room accuses disconnect
	/// </summary>
	public void OnConnectionClosed ()
	{
		if(!reconnecting)
		{
			resetEnemy();
		}
		reconnecting = false;
	}	

	/// <summary>
	/// Calls when the game object is destroyed
	/// </summary>
	public void OnDestroy()
	{
		MultiplayerOnlineListener.OnMatchmakingCompleted -= OnMatchmakingCompleted;
		MultiplayerOnlineListener.OnMatchmakingFailed -= OnMatchmakingFailed;
		MultiplayerOnlineListener.OnMatchmakingStarted -= OnMatchmakingStarted;
		MultiplayerOnlineListener.OnEnemyCharacterReceived -= OnEnemyCharacterReceived;
		MultiplayerOnlineListener.OnEnemyLeftRoom -= resetEnemy;
		MultiplayerOnlineListener.OnDisconnect -= OnConnectionClosed;
		MultiplayerOnlineListener.OnPlayerJoined -= OnPlayerJoined;
		matchmakingFunctions.OnPlayerCharacterLoaded -= OnCharacterLoaded;
		StopCoroutine(CheckInternet());
		Log.Debug("Destroying MatchMaking");
	}

	/// <summary>
	/// Occurs when application goes into pause on Android
	/// </summary>
	public void OnApplicationPause(bool isPaused)
	{
		if(isPaused)
		{
			Log.Debug("Application paused [matchmaking]");
           
        }
		else
		{
			Log.Debug("Application resumed [matchmaking]");
			if(Platform.IsRoomConnected())
			{
				Log.Debug("Room is still connected :D");
			}
			else 
			{
				Log.Debug("Room is disconnected :(");
			}
		}
	}
}
