// Stand-in for the Play Games plugin's client interface (a sign-in service): only the members
// that the AdMobPlugin stand-in calls.
using System;

namespace GooglePlayGames.BasicApi
{
    public interface IPlayGamesClient
    {
        void Authenticate(Action<bool> callback);

        bool IsAuthenticated();

        void SubmitScore(string leaderboardId, long score, Action<bool> callback);

        void SetDefaultLeaderboardForUI(string leaderboardId);

        void ShowLeaderboardUI();
    }
}
