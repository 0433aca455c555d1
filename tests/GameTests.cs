/*
 * Drives the example scene from start to finish. Each test resets it with Scene.Begin, plays
 * through Example commands, PlayerLoop frames or direct KlockiLogic2 calls, and then checks the
 * rendered rows, the shown texts, the sounds reported and the counters kept on Logic. Rows are
 * counted from the top of the rendered screen, and row 7 holds the player's block. Board and Value
 * reach into the logic's private matrix, so that merges, chops and side moves can be set up
 * exactly. The last two tests go below the scene, to ProgressLogic's private timer and to how
 * Collector reuses released blocks.
 */
using UnityEngine;
using Xunit;
using static Scene;

public class GameTests
{
    [Fact]
    public void StartSetsUpTheBoardWithHelpShownAndMusicPlaying()
    {
        // Begin leaves the board after 1 s of frames: the player's 2 is in the left cell of row 7
        // and the right cell is empty.
        string screen = Begin();

        Assert.Equal("     2     .", Row(screen, 7));
        Assert.Contains("[LeftTap] Tap left", screen);
        Assert.Contains("[RightTap] Tap right", screen);
        Assert.DoesNotContain("[PlayAgain]", screen);
        Assert.Contains("Playing music: 1.00", screen);
    }

    [Fact]
    public void ATurnByKeyOrTapMovesTheBlockDropsTheColumnsAndPlaysThatSide()
    {
        string before = Begin();

        string screen = Example.Command("right");

        Assert.Equal("     .     2", Row(screen, 7));
        // Each cell is six characters wide. The left cell of the old top row must now be one row
        // lower, which shows that the columns dropped by one on the turn.
        Assert.Equal(Row(before, 0).Substring(0, 6), Row(screen, 1).Substring(0, 6));
        // The top row is refilled, so it can't stay empty.
        Assert.NotEqual("     .     .", Row(screen, 0));
        Assert.Equal(1, Logic.moves);
        Assert.DoesNotContain("[LeftTap]", screen);
        Assert.Contains("Playing right: 1.00", screen);

        screen = Example.Command("Left");

        Assert.Equal("     2     .", Row(screen, 7));
        Assert.Equal(2, Logic.moves);
        Assert.Contains("Playing left: 1.00", screen);
        // Two seconds after these turns, the music is reported at 0.08 instead of the full 1.00 it
        // started at.
        Assert.Contains("Playing music: 0.08", Example.Command("wait 2"));
    }

    [Fact]
    public void ALevelUpShowsTheNoticeAndHidesIt()
    {
        // With levelChops set to 2 in the load settings, a single turn is already enough to raise
        // the notice for level 1.
        Begin("Klocki.levelChops=2");

        string screen = Example.Command("right");

        Assert.Contains("[LevelText] Level 1", screen);
        Assert.Contains("[SubLevelText] 1 chops in 0.", screen);
        Assert.DoesNotContain("[LevelText]", Example.Command("wait 2.5"));
    }

    [Fact]
    public void TheTimeBarDrainsATurnAddsToItAndWhenEmptyTheGameIsLost()
    {
        Begin();
        Example.Command("right");
        Example.Command("wait 1");
        // The bar after one turn and 1 s of draining, kept as the reference for the second game.
        float oneTurn = Example.TimeBar();
        Begin();
        Example.Command("right");
        Example.Command("left");
        Example.Command("wait 0.75");

        Assert.InRange(oneTurn, 0.3f, 0.48f);
        // The second game has one more turn and 0.25 s less draining, so its bar must be fuller.
        Assert.True(Example.TimeBar() > oneTurn);
        Assert.Equal(0, Logic.lostGames);
        // Eight seconds with no turns empty the bar, and that loses the game.
        Assert.Contains("[MainText] Game Over!", Example.Command("wait 8"));
        Assert.Equal(1, Logic.lostGames);
    }

    [Fact]
    public void AGameEndShowsTheMenuKeepsTheRecordsAndPlaysTheEndSound()
    {
        Begin();
        Example.Command("right");
        while (Logic.lostGames == 0) PlayerLoop.Frame();

        // wait 0 captures the screen at the moment of the loss, with no time added.
        string screen = Example.Command("wait 0");

        Assert.Contains("[MainText] Game Over!", screen);
        Assert.Contains("[ResultText] Congratulations! / You set a new record!", screen);
        Assert.Contains("[ResultDetText] You made 1 chop", screen);
        Assert.Contains("Playing end: 1.00", screen);
        Assert.Contains("Playing music: 1.00", Example.Command("wait 2"));
        Assert.Equal(1, PlayerPrefs.GetInt("mostChops", 0));
        // Loading again without PlayerPrefs.DeleteAll, so the records must come back from what was
        // saved.
        Example.Load();
        Assert.Equal(1, Logic.mostChops);
        Assert.Equal(1, Logic.playedGames);
    }

    [Theory]
    [InlineData("PlayAgain")]
    [InlineData("Menu")]
    [InlineData("jump")]
    public void ANewGameStartsFromTheEndMenu(string command)
    {
        Begin();
        Example.Command("right");
        // Lose ends the game at once, without waiting for the bar.
        Logic.Lose();

        string screen = Example.Command(command);

        Assert.DoesNotContain("[MainText]", screen);
        Assert.Contains("[LeftTap] Tap left", screen);
        Assert.Equal("     2     .", Row(screen, 7));
        Assert.Equal(0, Logic.moves);
        Example.Command("right");
        Assert.Equal(1, Logic.moves);
    }

    [Theory]
    [InlineData("false")]
    [InlineData("true")]
    public void TheComputerPlaysByItself(string infinityMode)
    {
        Begin("Klocki.computerPlay=0.3", "Klocki.infinityMode=" + infinityMode);

        PlayerLoop.Run(3);

        // A turn each 0.3 s from the first frames of the 4 s since the load.
        Assert.InRange(Logic.moves, 11, 13);
        Assert.Equal(0, Logic.lostGames);
    }

    [Theory]
    [InlineData(1, 1, 2, 0)] // an equal block merges with the player's
    [InlineData(2, 1, 2, 0)] // a smaller one is chopped away
    [InlineData(1, 3, 3, 1)] // a bigger one takes its place and the game is lost
    public void AFallingBlockMergesIsChoppedOrEndsTheGame(int player, int falling, int bottom, int lost)
    {
        Begin();
        // The player's block sits at the bottom of column 0, with the falling block just above it
        // in row 1.
        Board((0, 0, player), (0, 1, falling));

        Logic.MoveDown(false);

        Assert.Equal(bottom, Value(0, 0));
        Assert.Null(Value(0, 1));
        Assert.Equal(lost, Logic.lostGames);
    }

    [Theory]
    [InlineData(1, 1, 2, 0)] // into an equal block: they merge
    [InlineData(2, 1, 2, 0)] // into a smaller one: it is taken
    [InlineData(1, 3, 3, 1)] // into a bigger one: the player's block dies
    public void ASideMoveMergesTakesOrDies(int player, int other, int after, int lost)
    {
        Begin();
        Board((0, 0, player), (1, 0, other));

        Logic.MoveRight();

        Assert.Equal(after, Value(1, 0));
        // In every case column 0 ends empty, because the player's block has moved, merged or died.
        Assert.Null(Value(0, 0));
        Assert.Equal(lost, Logic.lostGames);
    }

    [Fact]
    public void TheResultsKeepTheRecordsOfChopsAndWinningTime()
    {
        Begin();
        KlockiLogic2 logic = Logic;

        logic.moves = 20;
        logic.Lose();
        Assert.Equal("Congratulations!\nYou set a new record!", logic.resultText.text);
        Assert.Equal("You made 20 chops", logic.resultDetText.text);

        // Three chops is below the record of 20 just kept, so the texts now show the record
        // instead.
        logic.moves = 3;
        logic.Lose();
        Assert.Equal("Game Over!\nYou made 3 chops", logic.resultText.text);
        Assert.Equal("The record is 20", logic.resultDetText.text);

        // Reaching 2048 in no more than levelChops moves is no win.
        logic.moves = 12;
        Board((0, 0, 9), (0, 1, 9));
        logic.MoveDown(false);
        Assert.Equal(0, logic.winningGames);

        // With 20 moves, more than the threshold, the same merge now counts as a win. Begin's 1 s
        // of play gives a time of 1 sec, which is saved under fastestTime.
        logic.moves = 20;
        Board((0, 0, 9), (0, 1, 9));
        logic.MoveDown(false);
        Assert.Equal("Congratulations!", logic.mainText.text);
        Assert.Equal("You win and\nset a new record!", logic.resultText.text);
        Assert.Equal("Your time is 1 sec", logic.resultDetText.text);
        Assert.Equal(1f, PlayerPrefs.GetFloat("fastestTime", 0));

        // One more second makes the direct Won call a 2 sec win. That is slower than the kept 1
        // sec, so the record stays, and winningGames counts both wins.
        PlayerLoop.Run(1);
        logic.Won();
        Assert.Equal("You win!", logic.mainText.text);
        Assert.Equal("Your time is 2 sec\nThe record is 1 sec", logic.resultText.text);
        Assert.Equal(1f, logic.fastestTime);
        Assert.Equal(2, logic.winningGames);
    }

    [Fact]
    public void TheTimeBarRefillsUntilFull()
    {
        Begin();
        ProgressLogic bar = GameObject.Find("Progress").GetComponent<ProgressLogic>();
        // progressAsTime is private, so it is read by reflection and compared below with
        // realtimeSinceStartup.
        System.Reflection.FieldInfo secondsLeft = typeof(ProgressLogic).GetField("progressAsTime", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        bar.ResetProgress(50);
        bar.Increase();
        bar.LevelUp(0.1f);
        // From half, a turn and a level-up leave 5.325 s, checked to three decimal places.
        Assert.Equal(Time.realtimeSinceStartup + 5.325f, (float)secondsLeft.GetValue(bar), 3);

        bar.ResetProgress(100);
        bar.Increase();
        bar.LevelUp(0.1f);
        // From full, the same steps still give 10 s, so the bar doesn't grow past full.
        Assert.Equal(Time.realtimeSinceStartup + 10f, (float)secondsLeft.GetValue(bar), 3);
    }

    [Fact]
    public void TheCollectorReusesAReleasedBlockOfTheSameValue()
    {
        int created = 0, reused = 0;
        // Counters stand in for the create and reuse callbacks, and the release callback does
        // nothing.
        Collector collector = new Collector(3, 4, -1, value => { created++; return new KlocekLogic { value = value }; }, block => { }, (block, value) => reused++);

        KlocekLogic two = collector.allocate(0);
        collector.release(0, two);

        // A released block only serves a request for its own value, here 0.
        Assert.NotSame(two, collector.allocate(1));
        Assert.Same(two, collector.allocate(0));
        // The pool for 0 is empty again, so a third block is created: three creations and one
        // reuse in all.
        Assert.NotSame(two, collector.allocate(0));
        Assert.Equal(3, created);
        Assert.Equal(1, reused);
    }
}
