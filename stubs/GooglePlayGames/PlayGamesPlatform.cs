// Stand-in for Google Play Games' PlayGamesPlatform and PlayGamesClientConfiguration: sign-in as the local
// player named by ALTADOR_PLAYER (it fails when ALTADOR_OFFLINE=1); achievements and leaderboard scores kept
// per player in <data folder>/playgames/<player id>.txt (tab-separated lines); the Show*UI calls only log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.Native.PInvoke;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback) { Instance.Authenticate(callback); }
        }

        class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed { get { return percentCompleted >= 100; } }
        }

        static PlayGamesPlatform instance;
        PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration.Builder().Build();
        readonly RelayClient relay;
        readonly ILocalUser user = new LocalUser();

        PlayGamesPlatform()
        {
            relay = new RelayClient(this);
            SavedGame = new SavedGameFiles(this);
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null) instance = new PlayGamesPlatform();
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance.configuration = configuration;
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        internal bool IsAuthenticated { get; private set; }
        internal string PlayerName { get; private set; }
        internal string PlayerId { get; private set; }
        internal InvitationReceivedDelegate InvitationDelegate { get { return configuration.invitationDelegate; } }

        public ILocalUser localUser { get { return user; } }
        public IRealTimeMultiplayerClient RealTime { get { return relay; } }
        public ISavedGameClient SavedGame { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            IsAuthenticated = !Settings.Offline;
            if (IsAuthenticated)
            {
                PlayerName = Settings.PlayerName;
                // The id is "g" plus 16 uppercase hex digits from the SHA-256 of the player's
                // name, so the same name always gives the same id and store file, unlike Play
                // Games, which assigns ids per account.
                PlayerId = "g" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(PlayerName)), 0, 8);
                relay.Connect();
            }
            callback(IsAuthenticated);
        }

        public void SignOut()
        {
            relay.Close();
            IsAuthenticated = false;
        }

        public string GetUserId() { return IsAuthenticated ? PlayerId : ""; }
        public string GetUserDisplayName() { return IsAuthenticated ? PlayerName : ""; }

        /// <summary>The local player has no picture.</summary>
        public string GetUserImageUrl() { return null; }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool done = Update("achievement", achievementID, r => Math.Max(progress, Number(r, 2)), r => Number(r, 3));
            if (callback != null) callback(done);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            // Steps only add up in the record's third column and never raise its percentage, so in
            // this stub an incremental achievement never completes, unlike Play Games, which
            // unlocks it once its steps reach the total.
            bool done = Update("achievement", achievementID, r => Number(r, 2), r => Number(r, 3) + steps);
            if (callback != null) callback(done);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            // Only achievements that have already been reported are returned, and none when signed
            // out, whereas Play Games lists every achievement the game defines.
            callback(Records("achievement").Select(r => new Achievement { id = r[1], percentCompleted = Number(r, 2) }).ToArray());
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            // The larger score is always kept, whereas Play Games keeps the better one by the
            // leaderboard's sort order.
            bool done = Update("score", board, r => Math.Max(score, Number(r, 2)));
            if (callback != null) callback(done);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Play Games achievements: " + string.Join(", ", Records("achievement").Select(r => r[1] + " " + r[2] + "% (" + r[3] + " steps)")));
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Play Games leaderboards: " + string.Join(", ", Records("score").Select(r => r[1] + " " + r[2])));
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Debug.Log("Play Games leaderboard " + leaderboardId + ": " + string.Join("", Records("score").Where(r => r[1] == leaderboardId).Select(r => r[2])));
        }

        string StoreFile { get { return Path.Combine(Settings.DataFolder, "playgames", PlayerId + ".txt"); } }

        List<string[]> Load()
        {
            return IsAuthenticated && File.Exists(StoreFile) ? File.ReadAllLines(StoreFile).Select(l => l.Split('\t')).ToList() : new List<string[]>();
        }

        IEnumerable<string[]> Records(string kind)
        {
            return Load().Where(r => r[0] == kind);
        }

        static double Number(string[] record, int index)
        {
            return record == null ? 0 : double.Parse(record[index], CultureInfo.InvariantCulture);
        }

        /// <summary>Rewrites one record from the old one (null when new); false when signed out.</summary>
        bool Update(string kind, string id, params Func<string[], double>[] values)
        {
            if (!IsAuthenticated) return false;
            List<string[]> records = Load();
            int i = records.FindIndex(r => r[0] == kind && r[1] == id);
            string[] old = i < 0 ? null : records[i];
            string[] updated = new[] { kind, id }.Concat(values.Select(v => v(old).ToString(CultureInfo.InvariantCulture))).ToArray();
            if (i < 0) records.Add(updated);
            else records[i] = updated;
            Directory.CreateDirectory(Path.GetDirectoryName(StoreFile));
            File.WriteAllLines(StoreFile, records.Select(r => string.Join("\t", r)));
            return true;
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);

    public class PlayGamesClientConfiguration
    {
        internal InvitationReceivedDelegate invitationDelegate;

        public class Builder
        {
            InvitationReceivedDelegate invitationDelegate;

            public Builder EnableSavedGames() { return this; }

            public Builder WithInvitationDelegate(InvitationReceivedDelegate invitationDelegate)
            {
                this.invitationDelegate = invitationDelegate;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { invitationDelegate = invitationDelegate };
            }
        }
    }
}
