/*
 * Drives the in-level interface through the Host and Engine helpers of GameTest. Each test starts
 * level play with Play(0), clicks named buttons and runs simulated time. It then checks the pause
 * state, which screen objects exist, the saved prefs and the logged output lines. The options,
 * restart and menu-return flows are each exercised through both their Back and their Agree paths.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// GameUIController's screens in the example's level.
/// </summary>
public class GameUITests : GameTest
{
    /// <summary>
    /// Looked up on every call rather than cached, so each assertion reads the manager present at
    /// that moment.
    /// </summary>
    private static GameManager Game()
    {
        return Find<GameManager>("GameManager");
    }

    [Fact]
    public void OptionsPauseTheLevelAndTheirButtonsTakeEffectAtOnceAndAreSaved()
    {
        Play(0);
        Host.Click("Options");
        Assert.True(Game().IsPaused());
        Assert.Null(GameObject.Find("InGameScreen"));
        Host.Click("BtnControls");
        Assert.Equal(GameManager.Controls.tab, Game().currentControls);
        Assert.Equal(1, PlayerPrefs.GetInt("controls"));
        Assert.Equal("options_btn_touch", Find<UISprite>("BtnControls").spriteName);
        // One click from the default moves graphics to 2, shown as the low sprite with quality
        // level 0; MenuTests shows a second click gives 3 and level 1.
        Host.Click("BtnGraphics");
        Assert.Equal(2, PlayerPrefs.GetInt("graphics"));
        Assert.Equal("options_btn_low", Find<UISprite>("BtnGraphics").spriteName);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Host.Click("BtnEffects");
        // Effects were just switched off (the pref reads 1), so counting output here lets the next
        // assertion prove the music click logged no sound.
        int sounds = output.Count;
        Host.Click("BtnMusic");
        Assert.Equal(sounds, output.Count);
        Assert.Equal(1, PlayerPrefs.GetInt("effects"));
        Assert.Equal(1, PlayerPrefs.GetInt("music"));
        Host.Click("Back");
        Assert.False(Game().IsPaused());
        Assert.NotNull(GameObject.Find("InGameScreen"));
    }

    [Fact]
    public void RestartAsksBackGoesOnAndAgreeReloadsForALife()
    {
        Play(0);
        Host.Click("Restart");
        Assert.True(Game().IsPaused());
        Host.Click("Back");
        Assert.False(Game().IsPaused());
        Assert.Null(GameObject.Find("RestartScreen"));
        Host.Click("Restart");
        Host.Click("Agree");
        Engine.Run(0.5f);
        // Two scene lines for the level: one from Play's own load and one from the reload after
        // Agree, which also drops the lives label from ten to nine.
        Assert.Equal(2, output.Count(line => line == "scene Level1_1"));
        Assert.Equal("9", Text("Lifes"));
    }

    [Fact]
    public void MenuBackAsksBackGoesOnAndAgreeSavesAndReturnsToTheMenuWithMusicKeptOff()
    {
        Play(0);
        Host.Click("Options");
        Host.Click("MenuBack");
        Host.Click("Back");
        Assert.False(Game().IsPaused());
        Assert.NotNull(GameObject.Find("InGameScreen"));
        Host.Click("Options");
        Host.Click("BtnMusic");
        Host.Click("MenuBack");
        Host.Click("Agree");
        Engine.Run(0.1f);
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Equal(10, PlayerPrefs.GetInt("lifes"));
        Assert.Equal(1, PlayerPrefs.GetInt("level"));
        Assert.Null(GameObject.Find("PuzzleDialog"));
        // Skips past the first "scene Menu" line to the second one, the menu reached after Agree,
        // and requires that no music sound is logged after it because music was switched off in
        // options.
        Assert.DoesNotContain(output.SkipWhile(line => line != "scene Menu").Skip(1).SkipWhile(line => line != "scene Menu"),
            line => line.StartsWith("sound music"));
    }

    [Fact]
    public void EveryFourthStartSetsThePuzzleOfferOnTheWayBackToTheMenu()
    {
        Play(0);
        // The start counter is set to 3 after the level is already running, so the return to the
        // menu is the start that sets the puzzle offer the menu then shows.
        PlayerPrefs.SetInt("startups", 3);
        Host.Click("Options");
        Host.Click("MenuBack");
        Host.Click("Agree");
        Engine.Run(0.1f);
        Assert.NotNull(GameObject.Find("PuzzleDialog"));
    }

    [Fact]
    public void TheIntroShowsChapterAndLevelAndANarrowScreenGetsTheFourToThreeLayout()
    {
        // The resolution is set before Play so the level reads a 1024 by 768 screen at load, the
        // four-to-three case whose camera position and corner scale are asserted.
        Screen.SetResolution(1024, 768, true);
        Play(0);
        Assert.Equal("Chapter 1", Text("StartChapter"));
        Assert.Equal("Level 1", Text("StartLevel"));
        Assert.Equal(new Vector3(5.5f, 16.89f, -0.2f), GameObject.Find("Camera").transform.localPosition);
        Assert.Equal(new Vector3(0.85f, 0.85f, 1f), GameObject.Find("TopLeft").transform.localScale);
    }
}
