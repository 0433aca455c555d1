// Stand-in for the Play Games plugin's editor client: does nothing, and its sign-in fails.
using System;

namespace GooglePlayGames.BasicApi
{
    public class DummyClient : IPlayGamesClient
    {
        public void Authenticate(Action<bool> callback)
        {
            callback(false);
        }

        public bool IsAuthenticated()
        {
            return false;
        }

        public void SubmitScore(string leaderboardId, long score, Action<bool> callback)
        {
            callback(false);
        }

        public void SetDefaultLeaderboardForUI(string leaderboardId)
        {
        }

        public void ShowLeaderboardUI()
        {
        }
    }
}
