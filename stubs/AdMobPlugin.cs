// Stand-in for the native plugin for sharing, rating, store pages, sign-in and leaderboards: it
// prints what the phone would do, and hands sign-in and leaderboards on to the Play Games client
// that PlayGamesClientFactory returns.
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public static class AdMobPlugin
{
    public static bool facebookInstalled = true;
    public static bool twitterInstalled = true;
    // Made on first use; a test sets it to null for a new client, signed out.
    public static IPlayGamesClient client;

    private static IPlayGamesClient Client
    {
        get { return client ?? (client = PlayGamesClientFactory.GetPlatformPlayGamesClient()); }
    }

    public static bool HasFacebook()
    {
        return facebookInstalled;
    }

    public static bool HasTwitter()
    {
        return twitterInstalled;
    }

    public static void Share(string title, string message)
    {
        Console.WriteLine("Share sheet \"" + title + "\": " + message);
    }

    public static void PostOnFacebook(string link)
    {
        Console.WriteLine("Facebook post: " + link);
    }

    public static void PostOnTwitter(string message)
    {
        Console.WriteLine("Twitter post: " + message);
    }

    public static void Rate(string appId)
    {
        Console.WriteLine("Store rating page: " + appId);
    }

    public static void OpenURL(string url)
    {
        Console.WriteLine("Open URL: " + url);
    }

    public static bool IsAuthenticated()
    {
        return Client.IsAuthenticated();
    }

    public static void Authenticate(Action<bool> callback)
    {
        Client.Authenticate(callback);
    }

    public static void Score(string leaderboardId, int value, Action<bool> callback)
    {
        Client.SubmitScore(leaderboardId, value, callback);
    }

    /// <summary>
    /// The flag, false in the game's only call, isn't used here.
    /// </summary>
    public static void SetDefaultLeaderboard(string leaderboardId, bool flag)
    {
        Client.SetDefaultLeaderboardForUI(leaderboardId);
    }

    public static void ShowLeaderboard()
    {
        Client.ShowLeaderboardUI();
    }
}
