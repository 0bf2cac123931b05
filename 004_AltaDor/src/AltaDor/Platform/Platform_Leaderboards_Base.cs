/*
 * Names two leaderboards and declares the service that shows them and reports long scores.
 */
namespace AltaDor.Platform
{
    public enum Leaderboards
    {
        Online,
        Survival
    }


    public interface ILeaderboards
    {
        void Initialize();

        void ShowAllLeaderboards();

        void ShowLeaderboard(Leaderboards leaderboard);

        void ReportScore(long score, Leaderboards leaderboard);
    }
}
