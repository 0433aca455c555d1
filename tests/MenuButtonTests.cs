using UnityEngine;
using Xunit;
using static Scene;

public class MenuButtonTests
{
    /// <summary>
    /// The object names match the command words the tests send, such as Music or Rate.
    /// </summary>
    static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<GUIText>().text;
    }

    [Fact]
    public void MusicSwitchMutesAndIsKeptForTheNextLoad()
    {
        Begin();

        // The switch saves 0 under OnMusic, which the next load reads back.
        Assert.Contains("Playing music: muted", Example.Command("Music"));
        Assert.Equal("Music: off", Text("Music"));
        Assert.Equal(0, PlayerPrefs.GetInt("OnMusic", 1));

        Example.Load();
        Assert.Equal("Music: off", Text("Music"));
        Assert.Contains("Playing music: muted", Example.Command("wait 0"));
        Assert.Contains("Playing music: 1.00", Example.Command("Music"));
        Assert.Equal("Music: on", Text("Music"));
    }

    [Fact]
    public void SoundSwitchSilencesTurnsAndTheGameEnd()
    {
        Begin();

        Example.Command("SoundFX");
        string screen = Example.Command("right");
        Logic.Lose();

        Assert.Equal("Sounds: off", Text("SoundFX"));
        Assert.Equal(0, PlayerPrefs.GetInt("OnSoundFX", 1));
        Assert.DoesNotContain("Playing right", screen);
        Assert.DoesNotContain("Playing end", Example.Command("wait 0"));
    }

    [Fact]
    public void StatsSignsInSendsTheBestResultAndShowsTheLeaderboard()
    {
        // Starts signed out, whatever an earlier test left in the static client.
        AdMobPlugin.client = null;
        Begin();
        Logic.moves = 5;
        Assert.Equal("Ads: a game ended with 5\n", Printed(Logic.Lose));
        Assert.Equal(1, PlayerPrefs.GetInt("savedMostChops4", 1));

        // Stats signs in, sends the unsent best of 5 to the secondary board and opens the primary
        // one.
        string printed = Printed(() => Example.Command("Stats"));
        Assert.Contains("Play Games: signed in", printed);
        Assert.Contains("Play Games: score 5 sent to YOUR_SECONDARY_ANDROID_LEADERBOARD_ID", printed);
        Assert.Contains("Play Games: leaderboard YOUR_ANDROID_LEADERBOARD_ID", printed);
        Assert.Equal(5, PlayerPrefs.GetInt("savedMostChops4", 1));

        Example.Command("wait 6");
        printed = Printed(() => Example.Command("Stats"));
        // The best is already saved as 5, so a second press sends nothing but still opens the
        // leaderboard.
        Assert.DoesNotContain("sent", printed);
        Assert.Contains("Play Games: leaderboard", printed);

        Logic.moves = 7;
        // Once signed in, a better loss is sent at once and saved.
        Assert.Contains("score 7 sent", Printed(Logic.Lose));
        Assert.Equal(7, PlayerPrefs.GetInt("savedMostChops4", 1));
    }

    [Fact]
    public void TheLeaderboardGetsAnImprovedWinningTimeFirstAndOnlyWhileSignedIn()
    {
        AdMobPlugin.client = null;
        Begin();
        OnStats stats = GameObject.Find("Stats").GetComponent<OnStats>();
        Logic.mostChops = 1;
        Logic.moves = 20;
        Board((0, 0, 9), (0, 1, 9));
        Logic.MoveDown(false);
        // A win while signed out leaves savedFastest4 unset.
        Assert.Equal(int.MaxValue, PlayerPrefs.GetInt("savedFastest4", int.MaxValue));

        AdMobPlugin.Authenticate(success => { });
        Logic.mostChops = 1;
        string printed = Printed(stats.SendScoreToLeaderboard);
        // Once signed in, the improved winning time goes first, and to the primary board.
        Assert.Equal("Play Games: score 1000 sent to YOUR_ANDROID_LEADERBOARD_ID\n", printed);
        Assert.Equal(1000, PlayerPrefs.GetInt("savedFastest4", 0));

        // With no better time, the chops go; a count of 1 is never sent.
        Assert.Equal("", Printed(stats.SendScoreToLeaderboard));
        Logic.mostChops = 20;
        Assert.Contains("score 20 sent to YOUR_SECONDARY_ANDROID_LEADERBOARD_ID", Printed(stats.SendScoreToLeaderboard));
    }

    [Fact]
    public void ShareSendsTheBestChopCountWithTheGamesLink()
    {
        Begin();
        Logic.mostChops = 9;

        string printed = Printed(() => Example.Command("Share"));

        Assert.Contains("I've scored 9 points in", printed);
        // The post ends with the store link taken from the Share object.
        Assert.EndsWith(GameObject.Find("Share").GetComponent<OnShare>().androidLink + "\n", printed);
    }

    [Theory]
    [InlineData("Facebook", "Facebook post: http://")]
    [InlineData("Twitter", "Twitter post: I've scored 4 points")]
    [InlineData("ShareHub", "Share sheet \"Share your score using\": I've scored 4 points")]
    public void EachSocialButtonPostsThroughItsNetwork(string button, string post)
    {
        Begin();
        Logic.mostChops = 4;

        Assert.StartsWith(post, Printed(() => Example.Command(button)));
    }

    [Fact]
    public void AMissingNetworkEmptiesItsButton()
    {
        // Changed only around Begin, and restored in finally so that later tests see Facebook
        // installed.
        AdMobPlugin.facebookInstalled = false;
        try
        {
            Begin();
        }
        finally
        {
            AdMobPlugin.facebookInstalled = true;
        }

        Assert.Equal("", Text("Facebook"));
        Assert.Equal("Twitter", Text("Twitter"));
    }

    [Theory]
    [InlineData("Rate", "Store rating page: YOUR_ANDROID_PACKAGE_ID\n")]
    [InlineData("Other", "Open URL: market://search?q=pub:Example+Games\n")]
    public void RateAndOtherOpenTheStore(string button, string opened)
    {
        Begin();

        Assert.Equal(opened, Printed(() => Example.Command(button)));
    }

    [Fact]
    public void AButtonIgnoresTapsWhilePulsingOrTransparent()
    {
        Begin();
        GUIText rate = GameObject.Find("Rate").GetComponent<GUIText>();

        Assert.NotEqual("", Printed(() => PlayerLoop.Tap("Rate")));
        // Within a second of the first tap the button is pulsing. It is fully opaque, yet a tap
        // there is consumed and does nothing.
        PlayerLoop.Run(1);
        OnTap.consumed = false;
        Assert.Equal(1, rate.material.color.a);
        Assert.Equal("", Printed(() => PlayerLoop.Tap("Rate")));
        Assert.True(OnTap.consumed);
        // About 6 s after the first tap, a tap acts again.
        PlayerLoop.Run(5.2f);
        Assert.NotEqual("", Printed(() => PlayerLoop.Tap("Rate")));

        OnTap.consumed = false;
        // When the button is fully transparent, a tap neither acts nor is consumed.
        rate.material.color = new Color(1, 1, 1, 0);
        Assert.Equal("", Printed(() => PlayerLoop.Tap("Rate")));
        Assert.False(OnTap.consumed);
    }
}
