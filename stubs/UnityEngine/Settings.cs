// The stand-ins' settings, read from environment variables (listed in the README). Not part of Unity.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Settings
    {
        static string dataFolder;

        /// <summary>ALTADOR_DATA: folder of PlayerPrefs, saved games and persistentDataPath.</summary>
        public static string DataFolder
        {
            get
            {
                if (dataFolder == null)
                {
                    dataFolder = Path.GetFullPath(Environment.GetEnvironmentVariable("ALTADOR_DATA") ?? "data");
                }
                Directory.CreateDirectory(dataFolder);
                return dataFolder;
            }
            set { dataFolder = value == null ? null : Path.GetFullPath(value); }
        }

        /// <summary>ALTADOR_SERVER: address of the stand-in server (default 127.0.0.1:8780).</summary>
        public static string Server
        {
            get { return Environment.GetEnvironmentVariable("ALTADOR_SERVER") ?? "127.0.0.1:8780"; }
        }

        /// <summary>ALTADOR_SEED: seed of Random.</summary>
        public static int? Seed
        {
            get
            {
                int seed;
                return int.TryParse(Environment.GetEnvironmentVariable("ALTADOR_SEED"), out seed) ? seed : (int?)null;
            }
        }

        /// <summary>ALTADOR_PLAYER: the local player's name on the sign-in stand-in.</summary>
        public static string PlayerName
        {
            get { return Environment.GetEnvironmentVariable("ALTADOR_PLAYER") ?? "Player"; }
        }

        /// <summary>ALTADOR_INVITE: the player that the Play Games invitation screen picks (unset: any waiting player).</summary>
        public static string Invite
        {
            get { return Environment.GetEnvironmentVariable("ALTADOR_INVITE"); }
        }

        /// <summary>ALTADOR_AUTO_ACCEPT=1: invitations come already accepted (as from the Play Games notification).</summary>
        public static bool AutoAccept
        {
            get { return Environment.GetEnvironmentVariable("ALTADOR_AUTO_ACCEPT") == "1"; }
        }

        /// <summary>ALTADOR_OFFLINE=1: no internet.</summary>
        public static bool Offline
        {
            get { return Environment.GetEnvironmentVariable("ALTADOR_OFFLINE") == "1"; }
        }

        /// <summary>Points the hosts the game names (backend.example, updates.example) at the stand-in server.</summary>
        public static string MapUrl(string url)
        {
            Uri uri = new Uri(url);
            if (uri.Host.EndsWith(".example"))
            {
                return "http://" + Server + uri.PathAndQuery;
            }
            return url;
        }
    }
}
