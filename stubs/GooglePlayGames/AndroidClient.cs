// Stand-in for the Play Games plugin's Android client (a sign-in service): sign-in succeeds, a
// submitted score is kept per leaderboard, printed and reported as sent, and showing the default
// leaderboard prints its kept score.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.Android
{
    public class AndroidClient : IPlayGamesClient
    {
        private readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        private bool authenticated;
        private string defaultLeaderboard;

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Console.WriteLine("Play Games: signed in");
            callback(true);
        }

        public bool IsAuthenticated()
        {
            return authenticated;
        }

        public void SubmitScore(string leaderboardId, long score, Action<bool> callback)
        {
            scores[leaderboardId] = score;
            Console.WriteLine("Play Games: score " + score + " sent to " + leaderboardId);
            callback(true);
        }

        public void SetDefaultLeaderboardForUI(string leaderboardId)
        {
            defaultLeaderboard = leaderboardId;
        }

        public void ShowLeaderboardUI()
        {
            long score;
            Console.WriteLine("Play Games: leaderboard " + defaultLeaderboard + ", " + (scores.TryGetValue(defaultLeaderboard ?? "", out score) ? "kept score " + score : "no score yet"));
        }
    }
}
