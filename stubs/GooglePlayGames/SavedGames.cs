// Stand-in for Google Play Games' saved games (GooglePlayGames.BasicApi.SavedGame): each saved game is a
// file <data folder>/savedgames/<player id>/<name>.bin, its played time in <name>.played beside it.
using System;
using System.IO;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum DataSource
    {
        ReadCacheOrNetwork
    }

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime,
        UseOriginal
    }

    public enum SavedGameRequestStatus
    {
        Success,
        AuthenticationError
    }

    public interface ISavedGameMetadata
    {
        TimeSpan TotalTimePlayed { get; }
    }

    public class SavedGameMetadataUpdate
    {
        internal TimeSpan? playedTime;

        public class Builder
        {
            TimeSpan? playedTime;

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                playedTime = newPlayedTime;
                return this;
            }

            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate { playedTime = playedTime }; }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void Delete(ISavedGameMetadata metadata);
    }
}

namespace GooglePlayGames
{
    class SavedGameFiles : ISavedGameClient
    {
        class SavedGameFile : ISavedGameMetadata
        {
            public string path;
            public TimeSpan TotalTimePlayed
            {
                get { return File.Exists(path + ".played") ? TimeSpan.FromMilliseconds(long.Parse(File.ReadAllText(path + ".played"))) : TimeSpan.Zero; }
            }
        }

        readonly PlayGamesPlatform platform;

        public SavedGameFiles(PlayGamesPlatform platform) { this.platform = platform; }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // The data source and the conflict strategy are ignored, because each name maps to a
            // single file and so there is never a conflict to resolve.
            if (!platform.IsAuthenticated)
            {
                callback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            string folder = Path.Combine(Settings.DataFolder, "savedgames", platform.PlayerId);
            Directory.CreateDirectory(folder);
            callback(SavedGameRequestStatus.Success, new SavedGameFile { path = Path.Combine(folder, filename) });
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            string file = ((SavedGameFile)metadata).path + ".bin";
            completedCallback(SavedGameRequestStatus.Success, File.Exists(file) ? File.ReadAllBytes(file) : new byte[0]);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            string path = ((SavedGameFile)metadata).path;
            File.WriteAllBytes(path + ".bin", updatedBinaryData);
            if (updateForMetadata.playedTime.HasValue)
            {
                File.WriteAllText(path + ".played", ((long)updateForMetadata.playedTime.Value.TotalMilliseconds).ToString());
            }
            callback(SavedGameRequestStatus.Success, metadata);
        }

        public void Delete(ISavedGameMetadata metadata)
        {
            string path = ((SavedGameFile)metadata).path;
            File.Delete(path + ".bin");
            File.Delete(path + ".played");
        }
    }
}
