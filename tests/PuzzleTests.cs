/*
 * Opens puzzles from the menu, or builds a chapter puzzle scene, then solves them by swipes or by
 * sending SolvePuzzle. It checks the win sound, coin rewards, the win screen, and the step count
 * and move to Result in chapter mode.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The example's board: the piece at (0, 1) is one swipe back from its target,
/// the piece at (1, 1) a swipe right and one back.
/// </summary>
public class PuzzleTests : GameTest
{
    /// <summary>
    /// Button PuzzleN loads scene Puzzle_ with N minus one; the short run lets that load finish.
    /// </summary>
    private void OpenPuzzle(string button)
    {
        LaunchAgain();
        Host.Click("1Puzzle");
        Host.Click(button);
        Engine.Run(0.2f);
    }

    [Fact]
    public void SolvingThePictureBySwipesStopsInputAddsItsCoinsAndShowsThemOnTheWinScreen()
    {
        OpenPuzzle("Puzzle1");
        Assert.Equal("Puzzle_0", Application.loadedLevelName);
        // The first two swipes leave the second piece at (2, 1), still one back from its target,
        // so there is no win and no coins yet. The third swipe completes the picture and adds 5
        // coins.
        Host.Swipe(0f, 1f, "backward");
        Host.Swipe(1f, 1f, "right");
        Engine.Run(0.5f);
        Assert.DoesNotContain("sound game_win_puzzle", output);
        Assert.Equal(0, PlayerPrefs.GetInt("coins"));
        Host.Swipe(2f, 1f, "backward");
        Engine.Run(0.5f);
        Assert.Contains("sound game_win_puzzle", output);
        Assert.Equal(5, PlayerPrefs.GetInt("coins"));
        // A swipe after the win leaves the first piece at the origin. The win screen appears only
        // after more than two further seconds, showing 5 coins.
        Host.Swipe(0f, 0f, "forward");
        Engine.Run(0.5f);
        Assert.Equal(new Vector3(0f, 0.5f, 0f), Find<Puzzle>("Puzzle").pieces[0].transform.position);
        Assert.Null(GameObject.Find("WinScreen"));
        Engine.Run(2.2f);
        Assert.Equal("5", Text("WinCoins"));
    }

    [Fact]
    public void SolvePuzzleMovesThePiecesIntoPlaceIgnoringInputAndASecondOneStartsNothing()
    {
        OpenPuzzle("Puzzle2");
        // Two SolvePuzzle messages give one win and 10 coins, and a swipe during the solve plays
        // no step sound.
        Host.Send("GameManager", "SolvePuzzle");
        Host.Send("GameManager", "SolvePuzzle");
        Host.Swipe(1f, 1f, "right");
        Assert.DoesNotContain("sound game_step", output);
        Engine.Run(1f);
        Assert.Single(output, "sound game_win_puzzle");
        Assert.Equal(10, PlayerPrefs.GetInt("coins"));
        Engine.Run(2.6f);
        Assert.Equal("10", Text("WinCoins"));
    }

    [Fact]
    public void APuzzleInAChapterShowsStepsAndLivesGivesNoCoinsAndSavesOnItsWayToResult()
    {
        // Scenes are built in normalPuzzle mode, so Continue enters a puzzle with lives and steps
        // and no coin reward. Zeroing steps before ResultGamePuzzle shows the handler writes back
        // the one step taken before Result loads.
        Launch(name => Scenes.Build(name, GameManager.GameMode.normalPuzzle));
        Host.Click("3Continue");
        Engine.Run(0.2f);
        Assert.Equal("10", Text("Lifes"));
        Host.Swipe(0f, 1f, "backward");
        Assert.Equal("1", Text("Steps"));
        Host.Send("GameManager", "SolvePuzzle");
        Engine.Run(1.2f);
        Assert.Contains("sound game_win_puzzle", output);
        Assert.Equal(0, PlayerPrefs.GetInt("coins"));
        PlayerPrefs.SetInt("steps", 0);
        Host.Send("GameManager", "ResultGamePuzzle");
        Assert.Equal(1, PlayerPrefs.GetInt("steps"));
        Engine.Run(0.3f);
        Assert.Equal("Result", Application.loadedLevelName);
    }
}
