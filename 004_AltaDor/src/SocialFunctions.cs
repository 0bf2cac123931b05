/*
 * Play Games helpers for GooglePlayGamesManager: shows the leaderboards and achievements screens and
 * reads the cloud save (the same file SaveGameFunctions writes) into PlayerPrefs, raising
 * OnSaveGameRead once the read has ended, whether or not it succeeded.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

/// <summary>
/// LoadPlayerPrefsFromCloud chains two asynchronous Play Games calls, opening the save and then
/// reading its bytes, from inside the open callback. Each path through them, whether a failed open,
/// a failed read or a successful one, ends in one SaveGameRead call.
/// </summary>
public class SocialFunctions
{
    private const string SAVE_FILE_NAME = "randomfighters.sav";

    public static event SaveGameFunctions.OnSaveGameReadEvent OnSaveGameRead;

    public static void ShowRanking()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }

    public static void ShowAchievements()
    {
        PlayGamesPlatform.Instance.ShowAchievementsUI();
    }

    public static void LoadPlayerPrefsFromCloud()
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        // ReadCacheOrNetwork lets a cached copy answer, and UseOriginal settles a version conflict
        // by keeping the original.
        savedGameClient.OpenWithAutomaticConflictResolution(SAVE_FILE_NAME, DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseOriginal, (SavedGameRequestStatus openFileStatus, ISavedGameMetadata game) =>
            {
                if (openFileStatus != SavedGameRequestStatus.Success)
                {
                    Log.Error("Failed to open the cloud save");
                    // Listeners hear that the read ended even when the open fails; the return
                    // keeps ReadBinaryData from running on an unopened save.
                    SaveGameRead();
                    return;
                }
                savedGameClient.ReadBinaryData(game, (SavedGameRequestStatus readFileStatus, byte[] data) =>
                {
                    if (readFileStatus == SavedGameRequestStatus.Success)
                    {
                        // Only a successful read reaches PlayerPrefs; a failed one leaves them
                        // untouched.
                        SaveGameFunctions.ReadSaveFile(data);
                    }
                    else
                    {
                        Log.Error("Failed to read the cloud save");
                    }
                    SaveGameRead();
                });
            });
    }

    private static void SaveGameRead()
    {
        // With no subscribers the event is null, and calling it would throw.
        if (OnSaveGameRead != null)
        {
            OnSaveGameRead();
        }
    }
}
