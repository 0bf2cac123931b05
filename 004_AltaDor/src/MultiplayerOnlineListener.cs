/*
 * Keeps one persistent listener for two-player online matches and turns platform room and data
 * callbacks into static events for other code. Each message is a byte array whose first byte is a
 * messageType. Plain messages carry a messageInfo in the second byte, and the others carry
 * character bytes, a UTF-16 attack string or a float defense. Setup runs as a chain: both peers
 * send a handshake once the room completes, the server answers with its character, the client
 * answers with its own, and the server picks and sends the turn order. The client then confirms,
 * and the ready exchange fires OnMatchmakingCompleted on both sides. The role and the opponent id
 * live in static fields shared by all send helpers.
 */
using Zaltavex.Util;
using UnityEngine;
using System.Collections.Generic;
using System;
using AltaDor.Platform;
using PuppySharedData;

/**
 * MultiplayerOnlineListener is a MonoBehaviour singleton class that is always present, 
 */

public class MultiplayerOnlineListener : MonoBehaviour, IMultiplayerListener
{

    /// <summary>
    /// Set in OnRoomCompleted from whether this device is the first connected participant, and
    /// reset when the connection closes. Only the server answers handshakes with character data and
    /// picks the turn order.
    /// </summary>
    private static bool IAmServer = false; //this one will be true for the server

    // events for notifying the match controller
    public delegate void PlayerJoined(string name);
    public static PlayerJoined OnPlayerJoined;
    public delegate void EnemyAttackReceived(string attack);
    public static EnemyAttackReceived OnEnemyAttackReceived;
    public delegate void EnemyDefenseReceived(float defense);
    public static EnemyDefenseReceived OnEnemyDefenseReceived;
    public delegate void EnemyCharacterReceived(CharacterTypeToPrefab.CharacterType character);
    public static EnemyCharacterReceived OnEnemyCharacterReceived;
    public delegate void MatchmakingCompleted();
    public static MatchmakingCompleted OnMatchmakingCompleted;
    public delegate void MatchmakingFailed();
    public static MatchmakingFailed OnMatchmakingFailed;
    public delegate void MatchmakingStarted();
    public static MatchmakingStarted OnMatchmakingStarted;
    public delegate void EnemyLeftRoom();
    public static EnemyLeftRoom OnEnemyLeftRoom;
    public delegate void ConnectionClosed();
    public static ConnectionClosed OnDisconnect;

    // state of the singleton
    public static bool instantiated = false;
    /// <summary>
    /// Set by the first Awake, or by OnEnable when empty, and cleared only by OnDestroy of that
    /// same object, so a duplicate does not replace it.
    /// </summary>
    private static MultiplayerOnlineListener s_instance = null;// instance of this monobehavior

    // player related variables
    private static bool enemyMatchEnded = false;
    /// <summary>
    /// The opponent's participant id. Every send is skipped while it is null, which covers the time
    /// before the room completes and after the opponent leaves or the connection closes.
    /// </summary>
    private static string enemyParticipantId = null;

    public static MultiplayerOnlineListener Instance
    {
        get
        {
            return s_instance;
        }
    }

    /// <summary>
    /// AddComponent runs Awake immediately, which registers the new object as the instance or
    /// destroys it if one already exists.
    /// </summary>
    public static void CreateInstance()
    {
        //create new gameobject as the listener
        new GameObject("MultiplayerOnlineListener").AddComponent<MultiplayerOnlineListener>();
    }

    void Awake()
    {
        if (s_instance != null)
        {
            Log.Debug("Creating a second instance of MultiplayerOnlineListener");
            Destroy(this.gameObject);
            return;
        }

        Log.Debug("Multiplayer Online Listener Initialized");

        s_instance = this;
        instantiated = true;

        // Kept across scene loads so room and data callbacks are not lost when scenes change.
        DontDestroyOnLoad(this.gameObject);
    }

    void OnEnable()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }
    }

    void OnDestroy()
    {
        // A duplicate destroyed in Awake also reaches here and must not clear the real instance.
        if (s_instance != this)
        {
            Log.Debug("Second copy of MultiplayerOnlineListener destroyed");
            return;
        }

        instantiated = false;
        s_instance = null;
        Log.Debug("Multiplayer online listener destroyed");
    }

    public static void DestroyInstance()
    {
        Log.Debug("Calling destroy on Multiplayer online listener");
        if (s_instance != null)
        {
            Destroy(s_instance.gameObject);
            return;
        }
    }

    /// <summary>
    /// These values are the first byte on the wire and must match on both peers.
    /// </summary>
    private enum messageType : byte
    {
        empty = 0x00,
        message = 0x01,
        character = 0x02,
        attack = 0x03,
        defense = 0x04,
    };

    /// <summary>
    /// Second byte of a message-type packet. As with messageType, both peers must agree on these
    /// values.
    /// </summary>
    private enum messageInfo : byte
    {
        empty = 0x00,
        handshake = 0x01,
        firstTurn = 0x02,
        secondTurn = 0x03,
        confirmation = 0x04,
        ready = 0x05,
        keepAlive = 0x06,
        bye = 0x07,
    };

    /// <summary>
    /// Builds a two-byte packet of type then info. For example, a handshake is { message, handshake
    /// }.
    /// </summary>
    private static void SendMessage(messageType type, messageInfo message)
    {
        if (MultiplayerOnlineListener.enemyParticipantId == null)
        {
            return;
        }
        Log.Debug("Sending message: [" + type.ToString() + "] " + message.ToString());
        byte[] data = new byte[2];
        data[0] = (byte)type;
        data[1] = (byte)message;
        Platform.SendData(true, MultiplayerOnlineListener.enemyParticipantId, data);
    }

    private static void SendMessage(messageType type, byte[] data)
    {
        if (MultiplayerOnlineListener.enemyParticipantId == null)
        {
            return;
        }
        Log.Debug("Sending message: [" + type.ToString() + "] (binary data)");
        // The payload is shifted one byte to make room for the type, so receivers read payloads
        // from index 1.
        byte[] message = new byte[data.Length + 1];
        message[0] = (byte)type;
        data.CopyTo(message, 1);
        Platform.SendData(true, MultiplayerOnlineListener.enemyParticipantId, message);
    }

    public static void SendDefense(float value)
    {
        if (MultiplayerOnlineListener.enemyParticipantId == null)
        {
            return;
        }
        // BitConverter uses the machine's byte order, so both peers must share it for the four
        // bytes to decode to the same float.
        byte[] info = BitConverter.GetBytes(value);
        SendMessage(messageType.defense, info);
    }

    public static void SendAttack(string value)
    {
        if (MultiplayerOnlineListener.enemyParticipantId == null)
        {
            return;
        }
        byte[] info = MultiplayerOnlineListener.GetBytes(value);
        SendMessage(messageType.attack, info);
    }

    static public void SendDisconnect()
    {
        if (MultiplayerOnlineListener.enemyParticipantId == null)
        {
            return;
        }
        SendMessage(messageType.message, messageInfo.bye);

    }

    static byte[] GetBytes(string str)
    {
        // Copies the raw UTF-16 code units at two bytes per char, so "ab" becomes four bytes.
        byte[] bytes = new byte[str.Length * sizeof(char)];
        System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
        return bytes;
    }

    static string GetString(byte[] bytes)
    {
        // Skips byte 0, the message type, and reads the rest as UTF-16. A trailing odd byte is
        // dropped, so a 9-byte packet yields 4 chars.
        char[] chars = new char[(bytes.Length - 1) / sizeof(char)];
        System.Buffer.BlockCopy(bytes, 1, chars, 0, chars.Length * sizeof(char));
        return new string(chars);
    }

    static byte[] CharacterToBytes()
    {
        // Layout is the type byte, then fields 0 to 4 and field 7 of the comma-separated stats
        // stored under the character's enum name. With the type byte added by SendMessage the
        // packet is 8 bytes, which matches the receiver's length check. Byte.Parse throws if a
        // field is missing or outside 0 to 255.
        byte[] bytes = new byte[7];
        CharacterTypeToPrefab.CharacterType selectedChar = Zaltavex.Util.PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("PlayerCharacterType");
        string stats = PlayerPrefs.GetString(Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), selectedChar), String.Empty);
        string[] str_stats = stats.Split(',');

        bytes[0] = (byte)selectedChar;// type
        bytes[1] = Byte.Parse(str_stats[0]);// power
        bytes[2] = Byte.Parse(str_stats[1]);// defense
        bytes[3] = Byte.Parse(str_stats[2]);// chi
        bytes[4] = Byte.Parse(str_stats[3]);// pdamage
        bytes[5] = Byte.Parse(str_stats[4]);// sdamage
        bytes[6] = Byte.Parse(str_stats[7]);// level

        return bytes;
    }
    static CharacterTypeToPrefab.CharacterType BytesToCharacter(byte[] charBytes)
    {
        // Indices start at 1 because byte 0 is the message type. The rebuilt string has eight
        // fields in the order CharacterToBytes read them, with fields 5 and 6 filled with fixed
        // values.
        CharacterTypeToPrefab.CharacterType selectedChar = (CharacterTypeToPrefab.CharacterType)charBytes[1];
        PuppyPlayerPrefs.Serialize("EnemyCharacterType", selectedChar);
        string stats = charBytes[2].ToString();//power
        stats += "," + charBytes[3].ToString();//defense
        stats += "," + charBytes[4].ToString();//chi
        stats += "," + charBytes[5].ToString();//primary
        stats += "," + charBytes[6].ToString();//secondary
        stats += ",0";//special (moolk format)
        stats += ",True";//chi set (moolk format)
        stats += "," + charBytes[7].ToString();
        PlayerPrefs.SetString("nextEnemyStats", stats);
        return selectedChar;
    }
    //------ IMultiplayerListener events --------------
    public void OnRoomConnected()
    {
        Log.Debug("Room connected, matchmaking started (cant send messages before room completion)");
        // Only announces that matchmaking began. The opponent id is not known yet, so any send
        // here would be skipped.
        if (MultiplayerOnlineListener.OnMatchmakingStarted != null) MultiplayerOnlineListener.OnMatchmakingStarted();
    }

    public void OnRoomCompleted(bool success)
    {
        if (success)
        {
            Log.Debug("Room Completed");

            string[] participants = Platform.GetConnectedParticipants();
            // The first participant in the list becomes the server, so both peers must get the
            // list in the same order for exactly one of them to be server.
            if (participants.Length > 0)
            {
                // we know it can only be two
                if (participants[0] == Platform.GetSelfParticipantId())
                {
                    MultiplayerOnlineListener.IAmServer = true;
                }
                else
                {
                    MultiplayerOnlineListener.IAmServer = false;
                }

                for (int i = 0; i < participants.Length; i++)
                {
                    if (participants[i] != Platform.GetSelfParticipantId())
                    {
                        // Each participant other than this device becomes the opponent, is
                        // announced and is sent a handshake. With two participants this runs once.
                        MultiplayerOnlineListener.enemyParticipantId = participants[i];

                        if (MultiplayerOnlineListener.OnPlayerJoined != null)
                        {
                            MultiplayerOnlineListener.OnPlayerJoined(Platform.GetParticipantUserName(participants[i]));
                        }
                        MultiplayerOnlineListener.SendMessage(MultiplayerOnlineListener.messageType.message, MultiplayerOnlineListener.messageInfo.handshake);

                    }
                }
            }

        }
        else {
            Log.Debug("Room completion failed");
            if (MultiplayerOnlineListener.OnMatchmakingFailed != null)
            {
                MultiplayerOnlineListener.OnMatchmakingFailed();
            }
        }
    }

    public void OnPlayerJoinedRoom(string participantId, string playerName)
    {
        Log.Debug("Player joined room!");
        MultiplayerOnlineListener.enemyParticipantId = participantId;

        if (MultiplayerOnlineListener.OnPlayerJoined != null)
            MultiplayerOnlineListener.OnPlayerJoined(playerName);

        // A joining opponent is also greeted with a handshake, which starts the same exchange as
        // room completion.
        MultiplayerOnlineListener.SendMessage(MultiplayerOnlineListener.messageType.message, MultiplayerOnlineListener.messageInfo.handshake);
    }


    public void OnPlayerLeftRoom(string participantId)
    {
        Log.Debug("Player left room!");
        // Only the tracked opponent's departure clears the id and raises OnEnemyLeftRoom. When
        // nothing subscribes, the whole check is skipped and the id stays set.
        if (MultiplayerOnlineListener.OnEnemyLeftRoom != null)
        {
            //Hacky way to fix invalid second LeaveRoom call on PlayerLeftRoom.
            if (MultiplayerOnlineListener.enemyParticipantId == participantId)
            {
                MultiplayerOnlineListener.enemyParticipantId = null;
                MultiplayerOnlineListener.OnEnemyLeftRoom();
            } else if (MultiplayerOnlineListener.enemyParticipantId != participantId)
            {
                Debug.Log("Intercepting second LeaveRoom call!");
            }
        }

    }

    public void OnDataReceived(bool reliable, byte[] data, string senderParticipantId)
    {
        // Rejects empty packets before byte 0 is read. Unknown type bytes fall through the switch
        // and are ignored.
        if (data == null || data.Length < 1)
        {
            Log.Debug("Received empty data");
            return;
        }
        MultiplayerOnlineListener.messageType type = (MultiplayerOnlineListener.messageType)data[0];
        switch (type)
        {
            case MultiplayerOnlineListener.messageType.message:
                if (data.Length < 2)
                {
                    Log.Debug("Received malformed message");
                    break;
                }
                MultiplayerOnlineListener.messageInfo message = (MultiplayerOnlineListener.messageInfo)data[1];
                switch (message)
                {
                    case MultiplayerOnlineListener.messageInfo.ready:
                        //the server starts the match
                        Log.Debug("Received ready");
                        // The client echoes ready so that the server, on receiving it, also
                        // completes. The server does not reply, which ends the exchange.
                        if (MultiplayerOnlineListener.IAmServer == false)
                        {
                            Log.Debug("Not the server, responding with ready");
                            //the client confirms it will be ready
                            MultiplayerOnlineListener.SendMessage(MultiplayerOnlineListener.messageType.message, MultiplayerOnlineListener.messageInfo.ready);
                        }
                        Log.Debug("Loading game");
                        if (MultiplayerOnlineListener.OnMatchmakingCompleted != null)
                        {
                            MultiplayerOnlineListener.OnMatchmakingCompleted();
                        }
                        break;
                    case MultiplayerOnlineListener.messageInfo.firstTurn:
                        // Only the client receives turn messages. It stores its order and
                        // confirms.
                        PlayerPrefs.SetString("TurnOrder", "First");
                        SendMessage(messageType.message, messageInfo.confirmation);
                        break;
                    case MultiplayerOnlineListener.messageInfo.secondTurn:
                        PlayerPrefs.SetString("TurnOrder", "Second");
                        SendMessage(messageType.message, messageInfo.confirmation);
                        break;
                    case MultiplayerOnlineListener.messageInfo.handshake:
                        // Handshakes from both peers can cross. The client echoes one so that the
                        // server receives a handshake and starts sending its character.
                        if (MultiplayerOnlineListener.IAmServer == true)
                        {
                            Log.Debug("Handshake received. Starting sending character data");
                            MultiplayerOnlineListener.SendMessage(MultiplayerOnlineListener.messageType.character, MultiplayerOnlineListener.CharacterToBytes());
                        }
                        else
                        {
                            Log.Debug("Handshake received. Returning handshake");
                            MultiplayerOnlineListener.SendMessage(MultiplayerOnlineListener.messageType.message, MultiplayerOnlineListener.messageInfo.handshake);
                        }
                        break;
                    case MultiplayerOnlineListener.messageInfo.keepAlive:
                        Log.Debug("Received keepalive");
                        break;
                    case MultiplayerOnlineListener.messageInfo.bye:
                        Log.Debug("Received bye, disconnecting");
                        Platform.Disconnect();
                        break;
                    case MultiplayerOnlineListener.messageInfo.confirmation:
                        Log.Debug("Received turn confirmation, sending ready");
                        MultiplayerOnlineListener.SendMessage(MultiplayerOnlineListener.messageType.message, MultiplayerOnlineListener.messageInfo.ready);
                        break;
                }
                break;
            case MultiplayerOnlineListener.messageType.character:
                Log.Debug("Received character data");
                // Eight bytes are one type byte plus the seven built by CharacterToBytes.
                if (data.Length < 8)
                {
                    Log.Debug("Character data too short");
                    break;
                }
                if (MultiplayerOnlineListener.OnEnemyCharacterReceived != null)
                {
                    // BytesToCharacter also stores the enemy type and stats in preferences before
                    // the event fires.
                    MultiplayerOnlineListener.OnEnemyCharacterReceived(MultiplayerOnlineListener.BytesToCharacter(data));
                }
                if (MultiplayerOnlineListener.IAmServer == true)
                {
                    // Range(1, 3) yields 1 or 2, a coin flip. The server stores the opposite order
                    // to the one it sends, so exactly one side goes first.
                    if (UnityEngine.Random.Range(1, 3) == 1)
                    {
                        Log.Debug("Sending second turn");
                        PlayerPrefs.SetString("TurnOrder", "First");
                        MultiplayerOnlineListener.SendMessage(MultiplayerOnlineListener.messageType.message, MultiplayerOnlineListener.messageInfo.secondTurn);
                    }
                    else
                    {
                        Log.Debug("Sending first turn");
                        PlayerPrefs.SetString("TurnOrder", "Second");
                        MultiplayerOnlineListener.SendMessage(MultiplayerOnlineListener.messageType.message, MultiplayerOnlineListener.messageInfo.firstTurn);
                    }
                }
                else
                {
                    Log.Debug("Sending character data");
                    // The client answers the server's character with its own, which prompts the
                    // server to choose turns.
                    MultiplayerOnlineListener.SendMessage(MultiplayerOnlineListener.messageType.character, MultiplayerOnlineListener.CharacterToBytes());
                }
                break;
            case MultiplayerOnlineListener.messageType.attack:
                string attack = MultiplayerOnlineListener.GetString(data);
                Log.Debug("Attack received: " + attack);
                if (MultiplayerOnlineListener.OnEnemyAttackReceived != null)
                {
                    MultiplayerOnlineListener.OnEnemyAttackReceived(attack);
                }
                break;
            case MultiplayerOnlineListener.messageType.defense:
                // Needs the type byte plus four float bytes.
                if (data.Length < 1 + sizeof(float))
                {
                    Log.Debug("Defense data too short");
                    break;
                }
                if (MultiplayerOnlineListener.OnEnemyDefenseReceived != null)
                {
                    MultiplayerOnlineListener.OnEnemyDefenseReceived(BitConverter.ToSingle(data, 1));
                }
                break;
        }

    }

    public void OnConnectionClosed()
    {
        Log.Debug("Room Conection was closed!!!!");
        // Resets the role and the opponent so later sends are skipped until a new room completes.
        MultiplayerOnlineListener.IAmServer = false;
        MultiplayerOnlineListener.enemyParticipantId = null;
        if (MultiplayerOnlineListener.OnDisconnect != null)
        {
            MultiplayerOnlineListener.OnDisconnect();
        }
    }
}
