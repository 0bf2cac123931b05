// J15 online matchmaking, J16 the online match, J17 invitations and the in-match messages, on the GooglePlay
// types over the Play Games stand-in; the other player is a raw client of the stand-in server's room relay.
// Then MultiplayerOnlineListener's message rules and MatchControllerOnline's refusal of a malformed attack.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using AltaDor.Platform;
using GooglePlayGames;
using Host;
using PuppySharedData;
using UnityEngine;
using Xunit;
using Zaltavex.Util;
using Type = CharacterTypeToPrefab.CharacterType;

public class OnlineTests : EngineTest
{
    /// <summary>
    /// The path prefixes for the menu camera and for the notification window under it.
    /// </summary>
    const string Ui = "UI Root/Camera/";
    const string Notice = Ui + "NotificationPanel(Clone)/Window/";

    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test; Alice is the name
    /// the tests expect as the signed-in player, and English is set so the text assertions match.
    /// </summary>
    public OnlineTests()
    {
        NewProcess();
        Environment.SetEnvironmentVariable("ALTADOR_PLAYER", "Alice");
        Localization.language = "English";
    }

    public override void Dispose()
    {
        // The environment settings are process-wide, so they are cleared after each test;
        // otherwise the next test would inherit an invitation, auto-accept or offline state.
        NewProcess();
        foreach (string setting in new[] { "ALTADOR_PLAYER", "ALTADOR_INVITE", "ALTADOR_AUTO_ACCEPT", "ALTADOR_OFFLINE" })
        {
            Environment.SetEnvironmentVariable(setting, null);
        }
        base.Dispose();
        EngineLoop.SleepPerFrame = 0;
    }

    /// <summary>Forgets the static state a new process would not have (the platform and its log, the online listener, the sign-in).</summary>
    static void NewProcess()
    {
        AltaDor.Log.LogTarget = AltaDor.LogTarget.GUI;
        AltaDor.Log.DebugLevel = AltaDor.LogLevel.LogDebug;
        // This includes MultiplayerOnlineListener, whose static events the tests below subscribe
        // to with lambdas over their own local variables.
        ForgetStatics(typeof(Platform), typeof(PlatformManager), typeof(MultiplayerOnlineListener));
        PlayGamesPlatform.Instance.SignOut();
    }

    /// <summary>Runs the game until the condition holds: room events come in real time, so a loaded machine gets
    /// four times the game time it would need.</summary>
    static bool Until(Func<bool> condition, float seconds) { return EngineLoop.RunUntil(condition, seconds * 4); }

    /// <summary>The other player: a raw client of the room relay, speaking its line protocol.</summary>
    sealed class Peer : IDisposable
    {
        /// <summary>
        /// A background thread fills lines and Next drains it on the test thread, so a
        /// ConcurrentQueue is used; each line is stored as its space-separated words.
        /// </summary>
        readonly TcpClient tcp = new TcpClient();
        readonly StreamWriter writer;
        readonly ConcurrentQueue<string[]> lines = new ConcurrentQueue<string[]>();

        public Peer(string name)
        {
            // The room relay listens at ServerPort + 2.
            tcp.Connect("127.0.0.1", ServerPort + 2);
            // AutoFlush sends each line as soon as it is written, and NewLine is set to "\n" to
            // end every line with a single newline.
            writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true, NewLine = "\n" };
            var reader = new StreamReader(tcp.GetStream());
            // The reader thread is a background thread so that a blocked read does not keep the
            // process alive; closing the TcpClient in Dispose ends it through the caught
            // IOException.
            new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null) lines.Enqueue(line.Split(' '));
                }
                catch (IOException)
                {
                }
            }) { IsBackground = true }.Start();
            // The name is sent as Base64, which contains no spaces, so it always stays a single
            // word of the line.
            Send("hello", "peer", Base64(name));
        }

        public void Send(params string[] words) { writer.WriteLine(string.Join(" ", words)); }

        /// <summary>
        /// The payload is the fourth word of the data line, which NextData reads back as index 3.
        /// </summary>
        public void Data(byte[] data) { Send("data", "1", "*", Convert.ToBase64String(data)); }

        /// <summary>Runs the game until the relay tells this peer a line of that kind (skipping others).</summary>
        public string[] Next(string kind)
        {
            string[] found = null;
            Assert.True(Until(() =>
            {
                string[] line;
                while (found == null && lines.TryDequeue(out line)) if (line[0] == kind) found = line;
                return found != null;
            }, 10), "no " + kind);
            return found;
        }

        public byte[] NextData() { return Convert.FromBase64String(Next("data")[3]); }

        public void Dispose() { tcp.Close(); }
    }

    static string Base64(string text) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)); }

    /// <summary>
    /// Lets literal messages be written as Bytes(1, 1) instead of new byte[] { 1, 1 }.
    /// </summary>
    static byte[] Bytes(params byte[] data) { return data; }

    /// <summary>
    /// An attack is byte 3 followed by the UTF-16 text; a defense is byte 4 followed by the float's
    /// four bytes in machine order, so Defense(2) is five bytes.
    /// </summary>
    static byte[] Attack(string attack) { return new byte[] { 3 }.Concat(Encoding.Unicode.GetBytes(attack)).ToArray(); }

    static byte[] Defense(float defense) { return new byte[] { 4 }.Concat(BitConverter.GetBytes(defense)).ToArray(); }

    static void Click(string path) { Assert.DoesNotContain("error", Game.Run("click " + path)); }

    static string Text(string path) { return Game.Find(path).GetComponent<UILabel>().text; }

    /// <summary>Alice at Intro on the GooglePlay platform, signed in.</summary>
    static void SignedIn()
    {
        // The "GooglePlay" platform is chosen, and the wait lasts until both the platform and the
        // first login are done.
        StartGame("Intro", "GooglePlay");
        Assert.True(Until(() => Platform.IsPlatformInitialized() && UnityEngine.Object.FindObjectOfType<UserLoginManager>().firstLoginEnded, 10));
        Assert.True(Platform.MainUser.UserIsLogged());
    }

    /// <summary>The relay reads each hello on its own thread: an invitation waits until it knows the invitee.</summary>
    static void RelayKnows(string name)
    {
        // This reads the relay's private static fields by reflection: gate, which is locked while
        // looking, and players, each with a public Name field.
        object Relay(string field) => typeof(StandIn.RoomRelay).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // SpinUntil waits up to 5000 ms of real time without running the game, because the relay
        // works on its own threads.
        Assert.True(SpinWait.SpinUntil(() =>
        {
            lock (Relay("gate")) return ((System.Collections.IList)Relay("players")).Cast<object>().Any(p => (string)p.GetType().GetField("Name").GetValue(p) == name);
        }, 5000));
    }

    /// <summary>Alice signed in and in a room with Bob (the first to wait leads); Alice's handshake is read.</summary>
    static Peer Room(bool aliceLeads)
    {
        SignedIn();
        var bob = new Peer("Bob");
        bool started = false;
        // The started flag shows that Alice is waiting; CreateInstance must come before the
        // instance is handed to the platform.
        MultiplayerOnlineListener.OnMatchmakingStarted += () => started = true;
        MultiplayerOnlineListener.CreateInstance();
        Platform.InitializeOnlineListener(MultiplayerOnlineListener.Instance);
        // When Bob is to lead, he sends quick first and waits for progress, so he is already
        // waiting before Alice starts matchmaking.
        if (!aliceLeads)
        {
            bob.Send("quick", "4");
            bob.Next("progress");
        }
        Platform.Multiplayer.MatchWithInvitation(new MultiplayerRoomProperties(2, 2, 4));
        if (aliceLeads)
        {
            Assert.True(Until(() => started, 5));
            bob.Send("quick", "4");
        }
        // In both orders, Alice's first message is the handshake Bytes(1, 1); it is read here so
        // callers start after it.
        Assert.Equal(Bytes(1, 1), bob.NextData());
        return bob;
    }

    /// <summary>The Game scene as online matchmaking leaves it: Alice (Dinnamite) against Bob (Vinnie).</summary>
    static Peer OnlineGame(string turnOrder)
    {
        // Room(false) makes Bob the leader; the prefs that matchmaking would leave are written,
        // Game is loaded directly, and one frame starts it.
        Peer bob = Room(false);
        PuppyPlayerPrefs.Serialize("PlayerCharacterType", Type.Dinnamite);
        PuppyPlayerPrefs.Serialize("EnemyCharacterType", Type.Vinnie);
        PlayerPrefs.SetString("Mode", "Online");
        PlayerPrefs.SetString("TurnOrder", turnOrder);
        Game.Load("Game");
        EngineLoop.Frame();
        return bob;
    }

    [Fact]
    public void OnlineMatchmakingMeetsThePlayerExchangesCharactersSettlesTurnsAndLoadsGame()
    {
        // With lastMenu set to "FightPanel", Intro opens on the fight panel, whose Online button
        // is clicked next.
        MenuControllerPersistent.instance.lastMenu = "FightPanel";
        SignedIn();
        using var bob = new Peer("Bob");
        bob.Send("quick", "4");
        bob.Next("progress");
        Click(Ui + "FightPanel/Online");
        Click(Ui + "SelectCharacter/ConfirmButton");
        Assert.Equal("SearchingMatch", EngineLoop.LoadedScene);

        // Bob waited first, so he leads: Alice sends her handshake and answers his character with hers
        // (type, attack, defense, life, level, upgrades, skin: a new player's), his turn message with a confirmation,
        // his ready with hers.
        Assert.Equal(Bytes(1, 1), bob.NextData());
        // Bob's character message is 2, the type, then attack 7, defense 6, life 5, level 3,
        // upgrades 2 and skin 1.
        bob.Data(Bytes(2, (byte)Type.Vinnie, 7, 6, 5, 3, 2, 1));
        Assert.Equal(Bytes(2, (byte)Type.Dinnamite, 0, 0, 0, 1, 1, 0), bob.NextData());
        Assert.Equal("Alice", Text("PlayerName"));
        Assert.Equal("Bob", Text("EnemyName"));
        // The level byte 3 gives "Lv 3"; the stored stats copy the first five bytes, then add 0
        // and True, then end with the skin byte 1.
        Assert.Equal("Vinnie Lv 3", Text("EnemyRank"));
        Assert.Equal("7,6,5,3,2,0,True,1", PlayerPrefs.GetString("nextEnemyStats"));
        Assert.NotNull(GameObject.Find(Ui + "PanelCentral/EnemyPivot/Vinnie(Clone)"));
        bob.Data(Bytes(1, 2));
        // Receiving Bytes(1, 2) makes Alice's TurnOrder "First"; she confirms with Bytes(1, 4).
        Assert.Equal(Bytes(1, 4), bob.NextData());
        Assert.Equal("First", PlayerPrefs.GetString("TurnOrder"));
        bob.Data(Bytes(1, 5));
        Assert.Equal(Bytes(1, 5), bob.NextData());
        // MatchControllerOnline appears only after both ready messages have crossed.
        Assert.True(Until(() => GameObject.Find("MatchControllerOnline") != null, 5));
        Assert.Equal("Game", EngineLoop.LoadedScene);
    }

    [Fact]
    public void ADeclinedInvitationShowsMatchmakingFailedAndReturnsToIntro()
    {
        MenuControllerPersistent.instance.lastMenu = "FightPanel";
        // With ALTADOR_INVITE set, the Online button invites Bob; Bob declines using the second
        // word of the invitation line.
        Environment.SetEnvironmentVariable("ALTADOR_INVITE", "Bob");
        SignedIn();
        using var bob = new Peer("Bob");
        // The relay must know Bob before the invitation is sent, or it would not reach him.
        RelayKnows("Bob");
        Click(Ui + "FightPanel/Online");
        Click(Ui + "SelectCharacter/ConfirmButton");

        bob.Send("decline", bob.Next("invitation")[1]);
        Assert.True(Until(() => GameObject.Find(Notice + "Title") != null, 5));
        Assert.Equal("No match found", Text(Notice + "Title"));
        Click(Notice + "Accept");
        Assert.Equal("Intro", EngineLoop.LoadedScene);
    }

    [Fact]
    public void LostInternetShowsItsNoticeAndBackLeavesTheRoom()
    {
        MenuControllerPersistent.instance.lastMenu = "FightPanel";
        SignedIn();
        Click(Ui + "FightPanel/Online");
        Click(Ui + "SelectCharacter/ConfirmButton");

        // While ALTADOR_OFFLINE is set, the no-internet notice appears; one more frame passes
        // before its label is read, and clearing the setting removes the notice again.
        Environment.SetEnvironmentVariable("ALTADOR_OFFLINE", "1");
        Assert.True(Until(() => GameObject.Find("MatchMakingOnline/NoInternet") != null, 3));
        EngineLoop.Frame();
        Assert.Equal("Connection lost", Text("MatchMakingOnline/NoInternet"));
        Environment.SetEnvironmentVariable("ALTADOR_OFFLINE", null);
        Assert.True(Until(() => GameObject.Find("MatchMakingOnline/NoInternet") == null, 3));

        // Alice waits for a player; once she has left, the next one waits too instead of meeting her.
        Click("MatchMakingOnline/BackButton");
        Assert.Equal("Intro", EngineLoop.LoadedScene);
        using var bob = new Peer("Bob");
        bob.Send("quick", "4");
        bob.Next("progress");
    }

    [Fact]
    public void OnlineMatchSendsAttacksAndDefensesAndThePlayerWhoStaysWins()
    {
        using Peer bob = OnlineGame("First");
        // Player 1 is Alice and player 2 is Bob; up to 60 game seconds are allowed for the match
        // to start.
        var match = UnityEngine.Object.FindObjectOfType<MatchControllerFunctions>();
        PlayerFighter alice = match.gameFighterGOP1.GetComponent<PlayerFighter>(), enemy = match.gameFighterGOP2.GetComponent<PlayerFighter>();
        Assert.True(Until(() => match.Playing, 15));

        // Bob's defense absorbs 2 of Alice's perfect turn (2 + 3 + 4 and two for the extra combos); he gets her attack.
        bob.Data(Defense(2));
        float life = enemy.LifePoints;
        // The combo tiles come from the three p1_movement lists, and other tiles from 0 to 24 fill
        // the sequence up to 10 clicks.
        List<int> tiles = new[] { "Primary", "Secondary", "Special" }.SelectMany(k => PuppyPlayerPrefs.Deserialize<IList<int>>("p1_movement" + k)).ToList();
        foreach (int t in tiles.Concat(Enumerable.Range(0, 25).Except(tiles)).Take(10)) Game.Click(Game.Find(Ui + "Grid_Tiles/Grid/Tile(Clone)" + t));
        byte[] attack = bob.NextData();
        // The attack text is decoded from byte 1 onward, after its type byte.
        Assert.Equal("attack_combo3||||2|3|4", Encoding.Unicode.GetString(attack, 1, attack.Length - 1));
        Assert.True(Until(() => enemy.LifePoints < life, 5));
        Assert.Equal(life - 9, enemy.LifePoints);

        // Alice defends (a stop near the first bar's target) and Bob gets her defense; his attack goes through it.
        DefenseBar bar = match.defenseController.SlidersDefensa[0];
        // Alice presses Defense only when the first bar's mover is within 0.5 units of its target.
        Assert.True(Until(() => bar.gameObject.activeInHierarchy && Vector3.Distance(bar.Target.transform.position, bar.MoverIdle.transform.position) < 0.5f, 10));
        Click("DefenseButton");
        byte[] defense = bob.NextData();
        Assert.Equal(4, defense[0]);
        Assert.Equal(alice.DefenseValue, BitConverter.ToSingle(defense, 1));
        Animator bobsFighter = match.gameFighterGOP2.GetComponent<Animator>();
        // Bob's attack is sent only once his fighter is back in idle.
        Assert.True(Until(() => bobsFighter.currentState == "idle", 5));
        life = alice.LifePoints;
        float shield = alice.DefenseValue;
        bob.Data(Attack("attack1||||2|0|0"));
        Assert.True(Until(() => alice.LifePoints < life, 5));
        // Bob's 2 damage is reduced by Alice's defense value, and the result is compared to 3
        // decimal places.
        Assert.Equal(life - (2 - shield), alice.LifePoints, 3);

        bob.Send("leave");
        Assert.True(Until(() => GameObject.Find("MatchControllerOnline/OnlineNotifications") != null, 5));
        Assert.Equal("Your opponent left the match", Text("MatchControllerOnline/OnlineNotifications/Label"));
        Assert.True(Until(() => EngineLoop.LoadedScene == "EndOfMatch", 15));
        // Bob's leaving counts exactly one online win and no loss.
        Assert.Equal("Win", PlayerPrefs.GetString("Match_Result"));
        Assert.Equal(1, PlayerPrefs.GetInt("OnlineMatchesWon"));
        Assert.Equal(0, PlayerPrefs.GetInt("OnlineMatchesLost"));
    }

    [Fact]
    public void AKnockedOutPlayerLosesOnceWhenTheWinnersByeFollows()
    {
        using Peer bob = OnlineGame("Second");
        PlayerFighter alice = UnityEngine.Object.FindObjectOfType<MatchControllerFunctions>().gameFighterGOP1.GetComponent<PlayerFighter>();
        // At 1 life point, Bob's 2-damage attack knocks Alice out.
        alice.LifePoints = 1;

        bob.Data(Attack("attack1||||2|0|0"));
        // XpGainedLastCombat appearing shows the match end has been handled.
        Assert.True(Until(() => PlayerPrefs.HasKey("XpGainedLastCombat"), 10));
        // Leaving the app and coming back after the match has ended starts no second end.
        EngineLoop.Pause(true);
        EngineLoop.Pause(false);
        // Bytes(1, 7) is the message that makes the receiver leave the room, as ByeLeavesTheRoom
        // shows.
        bob.Data(Bytes(1, 7));
        Assert.True(Until(() => EngineLoop.LoadedScene == "EndOfMatch", 15));
        Assert.Equal("Lose", PlayerPrefs.GetString("Match_Result"));
        // Only one loss is counted and no teeth are gained, even though the pause, the resume and
        // the bye all followed the knockout.
        Assert.Equal(0, PlayerPrefs.GetInt("TeethGained"));
        Assert.Equal(1, PlayerPrefs.GetInt("OnlineMatchesLost"));
        Assert.Equal(0, PlayerPrefs.GetInt("OnlineMatchesWon"));
    }

    [Fact]
    public void AMessageButtonSendsItsMessageToTheBackend()
    {
        using Peer bob = OnlineGame("Second");
        // The server is read from EngineTest's private static field, and its stored messages from
        // the private _messages list.
        var server = (StandIn.StandInServer)typeof(EngineTest).GetField("server", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        var stored = (List<MessageAction>)typeof(StandIn.StandInServer).GetField("_messages", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(server);
        int before = stored.Count;

        Click("MatchControllerOnline/MessageButton");
        Click("MatchControllerOnline/MessageBackground/wellPlayed");
        // The new message is the first entry past the earlier count; its PlayerId is Dinnamite's
        // type number.
        Assert.True(Until(() => stored.Count > before, 5));
        Assert.Equal("wellPlayed", stored[before].Message);
        Assert.Equal((int)Type.Dinnamite, stored[before].PlayerId);
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(false, false)]
    [InlineData(true, true)]
    public void AnInvitationIsAskedOrAutoAcceptedThenJoinsTheInvitersRoom(bool autoAccept, bool accept)
    {
        // With ALTADOR_AUTO_ACCEPT set, no question is shown and the invitation is taken at once.
        if (autoAccept) Environment.SetEnvironmentVariable("ALTADOR_AUTO_ACCEPT", "1");
        SignedIn();
        using var bob = new Peer("Bob");
        // The relay must know Alice before Bob's invitation names her.
        RelayKnows("Alice");
        bob.Send("invite", "4", Base64("Alice"));
        if (!autoAccept)
        {
            Assert.True(Until(() => GameObject.Find(Notice + "Text") != null, 5));
            Assert.Equal("Bob invites you to an online match. Play?", Text(Notice + "Text"));
            Click(Notice + (accept ? "Accept" : "Cancel"));
        }
        if (!accept)
        {
            // On a refusal, Bob is told "failed" and Alice stays on Intro.
            bob.Next("failed");
            Assert.Equal("Intro", EngineLoop.LoadedScene);
            return;
        }
        Assert.True(Until(() => EngineLoop.LoadedScene == "CharacterSelector", 5));
        EngineLoop.Frame();
        Assert.Equal("Online", PlayerPrefs.GetString("Mode"));
        Click(Ui + "SelectCharacter/ConfirmButton");
        // After Alice confirms her character, Bob's "room" line shows both players share the
        // inviter's room.
        bob.Next("room");
    }

    [Fact]
    public void AnInvitationAfterTheMenuIsReloadedIsAskedOnce()
    {
        SignedIn();
        // Loading CharacterSelector and then Intro builds the menu a second time; after the extra
        // half second, exactly one notification must exist.
        Game.Load("CharacterSelector");
        Game.Load("Intro");
        EngineLoop.Frame();
        using var bob = new Peer("Bob");
        RelayKnows("Alice");
        bob.Send("invite", "4", Base64("Alice"));
        Assert.True(Until(() => GameObject.Find(Notice + "Text") != null, 5));
        EngineLoop.Run(0.5f);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<NotificationManager>());
    }

    [Fact]
    public void TheLeaderAnswersAHandshakeWithItsCharacterAndGivesTheOtherTheOppositeTurn()
    {
        // Dinnamite's stored stats "4,3,2,9,8,100,True,2" are sent as 4, 3, 2, 9, 8 and then the
        // last field 2: the sixth and seventh fields are not sent.
        PlayerPrefs.SetString("Dinnamite", "4,3,2,9,8,100,True,2");
        PuppyPlayerPrefs.Serialize("PlayerCharacterType", Type.Dinnamite);
        using Peer bob = Room(true);
        bool completed = false;
        MultiplayerOnlineListener.OnMatchmakingCompleted += () => completed = true;

        // As the leader, Alice answers Bob's handshake with her own character, not with a
        // handshake of her own.
        bob.Data(Bytes(1, 1));
        Assert.Equal(Bytes(2, (byte)Type.Dinnamite, 4, 3, 2, 9, 8, 2), bob.NextData());
        bob.Data(Bytes(2, (byte)Type.Vinnie, 7, 6, 5, 3, 2, 1));
        byte[] turn = bob.NextData();
        // The leader sends Bytes(1, 3) when its own order is "First" and Bytes(1, 2) otherwise,
        // and Bytes(1, 2) made the other player go first in the matchmaking test, so the two
        // orders are always opposite.
        Assert.Equal(PlayerPrefs.GetString("TurnOrder") == "First" ? Bytes(1, 3) : Bytes(1, 2), turn);
        bob.Data(Bytes(1, 4));
        Assert.Equal(Bytes(1, 5), bob.NextData());
        bob.Data(Bytes(1, 5));
        Assert.True(Until(() => completed, 2));
    }

    [Fact]
    public void ByeLeavesTheRoom()
    {
        using Peer bob = Room(false);
        bool closed = false;
        MultiplayerOnlineListener.OnDisconnect += () => closed = true;

        // Next runs the game while it waits for "left", so OnDisconnect has already fired once it
        // returns.
        bob.Data(Bytes(1, 7));
        bob.Next("left");
        Assert.True(closed);
        Assert.False(Platform.IsRoomConnected());
    }

    /// <summary>
    /// The inputs are: empty data, a lone 1, a character message one byte short of the eight in a
    /// valid one, and a defense with two bytes instead of a float's four.
    /// </summary>
    [Theory]
    [InlineData(new byte[0])]
    [InlineData(new byte[] { 1 })]
    [InlineData(new byte[] { 2, 1, 7, 6, 5, 3, 2 })]
    [InlineData(new byte[] { 4, 0, 0 })]
    public void MalformedDataIsIgnored(byte[] data)
    {
        using Peer bob = Room(false);
        int received = 0;
        MultiplayerOnlineListener.OnEnemyCharacterReceived += t => received++;
        MultiplayerOnlineListener.OnEnemyDefenseReceived += d => received++;

        bob.Data(data);
        // The valid handshake that follows is still answered, which shows the listener kept going
        // after the bad data without raising either event.
        bob.Data(Bytes(1, 1));
        Assert.Equal(Bytes(1, 1), bob.NextData());
        Assert.Equal(0, received);
    }

    /// <summary>
    /// The inputs are: empty text, too few fields, a missing last value, a non-number, and a
    /// negative value.
    /// </summary>
    [Theory]
    [InlineData("")]
    [InlineData("attack1|")]
    [InlineData("attack1||||2|3")]
    [InlineData("attack1||||2|x|4")]
    [InlineData("attack1||||2|-3|4")]
    public void AMalformedEnemyAttackIsRefused(string malformed)
    {
        using Peer bob = OnlineGame("Second");
        PlayerFighter alice = UnityEngine.Object.FindObjectOfType<MatchControllerFunctions>().gameFighterGOP1.GetComponent<PlayerFighter>();
        float life = alice.LifePoints;

        bob.Data(Attack(malformed));
        // The valid 2-damage attack ends the wait; one more second allows any damage from the
        // malformed attack to show before exactly 2 is asserted.
        bob.Data(Attack("attack1||||2|0|0"));
        Assert.True(Until(() => alice.LifePoints < life, 5));
        EngineLoop.Run(1);
        Assert.Equal(life - 2, alice.LifePoints);
    }
}
