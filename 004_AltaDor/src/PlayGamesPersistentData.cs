/*
 * Play Games session state kept across scene loads for GooglePlayGamesManager: whether Play Games
 * was set up in this run and whether the user is logged in.
 */
public class PlayGamesPersistentData
{
    private static PlayGamesPersistentData instance;

    public static PlayGamesPersistentData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PlayGamesPersistentData();
            }
            return instance;
        }
    }

    public bool playGamesInitialized = false;
    public bool UserLogged = false;
}
