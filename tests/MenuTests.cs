/*
 * Launches the menu scene and checks its screens: navigation, options, and chapter and puzzle
 * selection with their purchase locks. It also covers continuing a saved game, credits, the social
 * panel, coins and ads. The last group is the one-shot prefs that levels, the result scene or a
 * purchase leave for the menu to act on at start. Launch behaves as a first start: it wipes older
 * prefs and holds the ad back. Tests that set prefs beforehand therefore use LaunchAgain.
 */
using System.Linq;
using com.soomla.unity;
using com.soomla.unity.example;
using UnityEngine;
using Xunit;

/// <summary>
/// MenuController's screens. Prefs that a level, the result
/// scene or a purchase would write are set as they would be.
/// </summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Each row pairs a main-screen button with the screen it opens. After Back, the main screen,
    /// overlay, shop corner and ad banner must all be active again.
    /// </summary>
    [Theory]
    [InlineData("1Puzzle", "PuzzleScreen")]
    [InlineData("2New", "ChapterScreen")]
    [InlineData("4Credits", "CreditsScreen")]
    [InlineData("Options", "OptionsScreen")]
    [InlineData("Highscore", "HighscoreScreen")]
    [InlineData("Wall", "WallScreen")]
    public void EachScreenOpensAndItsBackReturnsToTheMainScreen(string button, string screen)
    {
        LaunchAgain();
        Host.Click(button);
        Assert.True(Active(screen));
        Assert.False(Active("MainScreen"));
        Host.Click("Back");
        Assert.False(Active(screen));
        Assert.True(Active("MainScreen") && Active("Overlay") && Active("ShopCorner") && Active("MenuAd"));
    }

    [Fact]
    public void OptionsCycleShowAndSaveTheirStatesMuteSoundsAndSetTheQuality()
    {
        LaunchAgain();
        // Kept before the clicks so musicSource can be checked directly after each music toggle.
        SoundManager sounds = Find<SoundManager>("SoundManager");
        Host.Click("Options");
        Host.Click("BtnControls");
        Assert.Equal(1, PlayerPrefs.GetInt("controls"));
        Assert.Equal("options_btn_touch", Find<UISprite>("BtnControls").spriteName);
        // Two clicks take graphics to 3, shown as the middle sprite with quality level 1.
        Host.Click("BtnGraphics");
        Host.Click("BtnGraphics");
        Assert.Equal(3, PlayerPrefs.GetInt("graphics"));
        Assert.Equal("options_btn_middle", Find<UISprite>("BtnGraphics").spriteName);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        // Each music click stops or restarts the music source, and the off state shows the off
        // sprite.
        Host.Click("BtnMusic");
        Assert.False(sounds.musicSource.isPlaying);
        Assert.Equal("options_btn_off", Find<UISprite>("BtnMusic").spriteName);
        Host.Click("BtnMusic");
        Assert.True(sounds.musicSource.isPlaying);
        Host.Click("BtnEffects");
        Assert.Equal(1, PlayerPrefs.GetInt("effects"));
        // With effects now off, the controls click must add no output line; it also cycles
        // controls back to 0.
        int lines = output.Count;
        Host.Click("BtnControls");
        Assert.Equal(lines, output.Count);
        Assert.Equal(0, PlayerPrefs.GetInt("controls"));
    }

    [Fact]
    public void AnOpenChapterShowsItsProgressAndStartsAtItsFirstLevelWithTenLives()
    {
        // Chapter 1 is saved as ten of ten levels in 57 moves with one chapter active, which makes
        // chapter 2 playable. The label joins the level and move counts on two lines.
        PlayerPrefs.SetInt("level_chapter1", 10);
        PlayerPrefs.SetInt("steps_chapter1", 57);
        PlayerPrefs.SetInt("activeChapters", 1);
        LaunchAgain();
        Host.Click("2New");
        Assert.Equal("level 10/10\nmoves 57", Text("ChapterLabel1"));
        Host.Click("Chapter2");
        Engine.Run(0.2f);
        Assert.Equal("Level2_1", Application.loadedLevelName);
        // Starting a chapter sets steps 0, lives 10, level 1 and chapter 2, matched here in the
        // order of the names array.
        Assert.Equal(new[] { 0, 10, 1, 2 }, new[] { "steps", "lifes", "level", "chapter" }.Select(PlayerPrefs.GetInt));
    }

    [Fact]
    public void AChapterNotReachedIsGreyAndTakesNoClick()
    {
        LaunchAgain();
        Host.Click("2New");
        // With no prefs set, chapter 2 is grey, and clicking it leaves the menu scene loaded.
        Assert.Equal(Color.grey, Find<UISprite>("Chapter2").color);
        Host.Click("Chapter2");
        Engine.Run(0.2f);
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Theory]
    [InlineData("Chapter3", "buyCh3", "Level3_1")]
    [InlineData("Chapter4", "buyCh3Ch4", "Level4_1")]
    public void ChaptersThreeAndFourOpenTheStoreUntilBoughtThenStartTheirFirstLevel(string chapter, string flag, string level)
    {
        // The first click on an unbought chapter hides the chapter screen and overlay for the
        // store. Once the store closes and the purchase flag is set, the same click loads the
        // chapter's first level.
        LaunchAgain();
        Host.Click("2New");
        Host.Click(chapter);
        Assert.False(Active("ChapterScreen") || Active("Overlay"));
        Host.CloseStore();
        PlayerPrefs.SetInt(flag, 1);
        Host.Click("2New");
        Host.Click(chapter);
        Engine.Run(0.2f);
        Assert.Equal(level, Application.loadedLevelName);
    }

    [Theory]
    [InlineData("", "10110", "11")]
    [InlineData("level_chapter1 activeChapters=1 buyCh3", "11010", "01")]
    [InlineData("level_chapter1 level_chapter2 activeChapters=2 buyCh3Ch4", "11100", "00")]
    [InlineData("level_chapter1 level_chapter2 level_chapter3 level_chapter4 activeChapters=4 buyAll", "11110", "00")]
    [InlineData("level_chapter1 level_chapter2 activeChapters=2 buyCh4", "11100", "10")]
    public void TheChapterLockTableFollowsProgressAndPurchases(string prefs, string enabled, string shopBadges)
    {
        // Each space-separated entry is a pref name with an optional =value. Without a value,
        // level_ prefs get 10 (a finished chapter) and the rest get 1; for example
        // activeChapters=2 sets 2, level_chapter1 sets 10 and buyCh3 sets 1.
        foreach (string pref in prefs.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
        {
            string[] pair = pref.Split('=');
            PlayerPrefs.SetInt(pair[0], pair.Length > 1 ? int.Parse(pair[1]) : pair[0].StartsWith("level") ? 10 : 1);
        }
        LaunchAgain();
        MenuController menu = Menu();
        GameObject[] chapters = { menu.chapter1, menu.chapter2, menu.chapter3, menu.chapter4, menu.chapter5 };
        // One digit per chapter 1 to 5, then one per shop badge of chapters 3 and 4. With nothing
        // set, chapters 3 and 4 are enabled and badged because a click opens the store. With
        // chapters 1 and 2 done and only chapter 4 bought, the result is 11100 and 10.
        Assert.Equal(enabled, string.Concat(chapters.Select(c => c.GetComponent<UIButton>().isEnabled ? "1" : "0")));
        Assert.Equal(shopBadges, (menu.chapter3Shop.activeSelf ? "1" : "0") + (menu.chapter4Shop.activeSelf ? "1" : "0"));
    }

    [Theory]
    [InlineData(2, 5, 3, "Level2_5", 3)]
    [InlineData(3, 5, 0, "Level3_1", 10)]
    [InlineData(0, 0, 0, "Level1_1", 10)]
    public void ContinueLoadsTheSavedLevelOrWithNoLivesLeftStartsTheChapterAgain(int chapter, int level, int lifes, string scene, int lifesAfter)
    {
        // Rows: a saved chapter 2 level 5 with 3 lives continues there with 3 lives; zero lives
        // restarts chapter 3 at level 1 with 10; all zeros starts Level1_1 with 10.
        PlayerPrefs.SetInt("chapter", chapter);
        PlayerPrefs.SetInt("level", level);
        PlayerPrefs.SetInt("lifes", lifes);
        LaunchAgain();
        Host.Click("3Continue");
        Engine.Run(0.2f);
        Assert.Equal(scene, Application.loadedLevelName);
        Assert.Equal(lifesAfter.ToString(), Text("Lifes"));
    }

    [Fact]
    public void WithoutThePuzzlePackFiveIsHiddenAndSixToEightAreGreyWhileOneToFourPlay()
    {
        LaunchAgain();
        Host.Click("1Puzzle");
        // Without buyPuzzles, puzzle 5 is hidden, 6 is grey and 8 disabled. Scene names count from
        // zero, so button Puzzle4 loads Puzzle_3.
        Assert.False(Active("Puzzle5"));
        Assert.False(Find<UIButton>("Puzzle8").isEnabled);
        Assert.Equal(Color.grey, Find<UISprite>("Puzzle6").color);
        Host.Click("Puzzle4");
        Engine.Run(0.2f);
        Assert.Equal("Puzzle_3", Application.loadedLevelName);
    }

    [Fact]
    public void ThePuzzlePackOpensPuzzlesFiveToEight()
    {
        // With the pack bought the shop tile is hidden, and button Puzzle5 loads Puzzle_4.
        PlayerPrefs.SetInt("buyPuzzles", 1);
        LaunchAgain();
        Host.Click("1Puzzle");
        Assert.False(Active("PuzzleShop"));
        Host.Click("Puzzle5");
        Engine.Run(0.2f);
        Assert.Equal("Puzzle_4", Application.loadedLevelName);
    }

    [Fact]
    public void ThePuzzleShopTileOpensTheStore()
    {
        LaunchAgain();
        Host.Click("1Puzzle");
        Host.Click("PuzzleShop");
        Assert.False(Active("PuzzleScreen") || Active("Overlay"));
    }

    [Fact]
    public void QuitEndsTheGameAfterATenthOfASecond()
    {
        LaunchAgain();
        // The quit flag is still false right after the click and set within 0.2 seconds, with quit
        // as the last output line.
        Host.Click("5Quit");
        Assert.False(Engine.quit);
        Engine.Run(0.2f);
        Assert.True(Engine.quit);
        Assert.Equal("quit", output.Last());
    }

    [Fact]
    public void CreditsGiveCoinsAndResetWipesProgressGoodsAndCoins()
    {
        PlayerPrefs.SetInt("level_chapter1", 10);
        // The all-in-one good is given so that the reset can be seen removing it, together with
        // the chapter progress and the 100 coins from GetCoins.
        StoreInventory.GiveItem(BoxedStore.ALL_IN_ONE_GOOD_ITEM_ID, 1);
        LaunchAgain();
        Host.Click("4Credits");
        Host.Click("GetCoins");
        Assert.Equal("100", Menu().mainCoins.text);
        Host.Click("ResetGame");
        Assert.Equal("0", Menu().mainCoins.text);
        Assert.Equal(0, PlayerPrefs.GetInt("level_chapter1"));
        Assert.Equal(0, StoreInventory.GetItemBalance(BoxedStore.ALL_IN_ONE_GOOD_ITEM_ID));
        Assert.Equal(0, StoreInventory.GetItemBalance(BoxedStore.COINS_CURRENCY_ITEM_ID));
    }

    [Fact]
    public void TheSocialPanelSlidesOutAndBackAndItsButtonsOpenTheirAddresses()
    {
        LaunchAgain();
        // The first click slides the social panel to x -200 and disables the button's scale and
        // rotation effects. The second click brings the panel back to zero and enables both
        // effects again.
        Host.Click("SocialBG");
        Engine.Run(1f);
        Assert.Equal(new Vector3(-200f, 0f, 0f), GameObject.Find("Social").transform.localPosition);
        Assert.False(Find<UIButtonScale>("SocialBG").enabled || Find<UIButtonRotation>("SocialBG").enabled);
        Host.Click("SocialBG");
        Engine.Run(1f);
        Assert.Equal(Vector3.zero, GameObject.Find("Social").transform.localPosition);
        Assert.True(Find<UIButtonScale>("SocialBG").enabled && Find<UIButtonRotation>("SocialBG").enabled);
        Host.Click("Twitter");
        Host.Click("Google");
        Host.Click("Facebook");
        // Each of the three social buttons logs one url line.
        Assert.Equal(3, output.Count(line => line.StartsWith("url http")));
    }

    [Fact]
    public void TheCoinLabelShowsTheSavedBalanceWithTheCoinsEarnedSinceMovedOnce()
    {
        // The store holds 40 coins, the label last showed 40, and 5 more were earned in play. The
        // label shows 45, and the store balance is still 45 after the store closes, so the 5 are
        // moved in once and not added twice.
        StoreInventory.GiveItem(BoxedStore.COINS_CURRENCY_ITEM_ID, 40);
        PlayerPrefs.SetInt("coins_displayed", 40);
        PlayerPrefs.SetInt("coins", 5);
        LaunchAgain();
        Assert.Equal("45", Text("Coins"));
        Host.CloseStore();
        Assert.Equal("45", Text("Coins"));
        Assert.Equal(45, StoreInventory.GetItemBalance(BoxedStore.COINS_CURRENCY_ITEM_ID));
    }

    [Fact]
    public void WithNoAdTheBannerIsGone()
    {
        // With no_ad set, the banner stays hidden after returning from options, and mainAd is left
        // null.
        PlayerPrefs.SetInt("no_ad", 1);
        LaunchAgain();
        Host.Click("Options");
        Host.Click("Back");
        Assert.False(Active("MenuAd"));
        Assert.True(Menu().mainAd == null);
    }

    [Fact]
    public void TheFirstStartHoldsTheAdBackForTwelveSeconds()
    {
        // On a first start the banner is still hidden at 11.5 seconds and shown after another 0.5.
        Launch();
        Assert.False(Active("MenuAd"));
        Engine.Run(11.5f);
        Assert.False(Active("MenuAd"));
        Engine.Run(0.5f);
        Assert.True(Active("MenuAd"));
    }

    [Fact]
    public void TheUpdateMarkerWipesOldPrefsOnce()
    {
        // The first Launch zeros a level pref set before it; a second Launch leaves the same value
        // alone, so the wipe happens once.
        PlayerPrefs.SetInt("level_chapter1", 7);
        Launch();
        Assert.Equal(0, PlayerPrefs.GetInt("level_chapter1"));
        PlayerPrefs.SetInt("level_chapter1", 7);
        Launch();
        Assert.Equal(7, PlayerPrefs.GetInt("level_chapter1"));
    }

    [Fact]
    public void ThePuzzleOfferShowsARandomPuzzleWithTheBannerAndPlayLoadsIt()
    {
        // showPDialog opens the puzzle offer with its banner in place of the main screen and is
        // cleared to 0 at once.
        PlayerPrefs.SetInt("showPDialog", 1);
        LaunchAgain();
        Assert.False(Active("MainScreen"));
        Assert.True(Active("Banner"));
        Assert.Equal(0, PlayerPrefs.GetInt("showPDialog"));
        string sprite = Find<UISprite>("PuzzleImage").spriteName;
        Assert.Contains(sprite, new[] { "puzzle1", "puzzle6", "puzzle3", "puzzle4" });
        Host.Click("PPlay");
        Assert.False(Active("Banner"));
        Engine.Run(0.2f);
        // puzzle6 maps to Puzzle_1, and the other sprites take their digit minus one: puzzle4 has
        // '4' at index 6, and '4' - '1' = 3 gives Puzzle_3.
        Assert.Equal("Puzzle_" + (sprite == "puzzle6" ? 1 : sprite[6] - '1'), Application.loadedLevelName);
    }

    [Fact]
    public void ContinueOnThePuzzleOfferReturnsToTheMenu()
    {
        PlayerPrefs.SetInt("showPDialog", 1);
        LaunchAgain();
        // Continue closes both the offer and the banner and shows the main screen.
        Host.Click("PContinue");
        Assert.False(Active("PuzzleDialog") || Active("Banner"));
        Assert.True(Active("MainScreen"));
    }

    [Fact]
    public void AResultsHighscoreOpensTheListAtThePlayersPageWithTheirRowHighlightedOnce()
    {
        // The saved handoff leads the menu to open the list at page 2 with rows numbered 21 and
        // 22. The colour-tagged name is drawn in the highlight colour, and the pref is cleared so
        // this happens only once.
        PlayerPrefs.SetString("showHighscore", "2##inner##2##outer##1##inner##Ann##inner##2##inner##7##inner##300"
            + "##outer##2##inner##[ff0000]Me[-]##inner##1##inner##9##inner##310");
        LaunchAgain();
        Assert.True(Active("HighscoreScreen"));
        Assert.Equal("2", Text("HighscorePage"));
        Assert.Equal("21.\n22.", Text("ListPosition"));
        Assert.Equal("Ann\n[fbc654]Me[-]", Text("ListName"));
        Assert.Equal(string.Empty, PlayerPrefs.GetString("showHighscore"));
    }

    [Fact]
    public void APresentChapterOpensTheChapterScreenScrolledToIt()
    {
        // presentChapter opens the chapter screen. After two seconds of scrolling the scroll
        // stands at the asserted x, and the pref is cleared.
        PlayerPrefs.SetInt("presentChapter", 3);
        LaunchAgain();
        Assert.True(Active("ChapterScreen"));
        Engine.Run(2f);
        Assert.Equal(-1120f, GameObject.Find("ChapterScroll").transform.localPosition.x);
        Assert.Equal(0, PlayerPrefs.GetInt("presentChapter"));
    }

    [Theory]
    [InlineData(NetworkReachability.ReachableViaLocalAreaNetwork, 1)]
    [InlineData(NetworkReachability.NotReachable, 0)]
    public void TheMenusStartIsLoggedOnlyWhenTheNetworkIsReachable(NetworkReachability reachability, int events)
    {
        // The start event is logged once when reachable and not at all when the network is not
        // reachable.
        Application.internetReachability = reachability;
        LaunchAgain();
        Engine.Run(0.1f);
        Assert.Equal(events, output.Count(e => e == "analytics GameStudio Boxed game start 1"));
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(1, false)]
    public void TheMenuLoopsOneOfFourTunesAndPlaysEffectsUnlessTheyAreOff(int off, bool heard)
    {
        // One value sets both effects and music, with 0 meaning on and 1 off. Tune and button
        // sounds are expected only for 0, and the music source loops either way.
        PlayerPrefs.SetInt("effects", off);
        PlayerPrefs.SetInt("music", off);
        LaunchAgain();
        Host.Click("2New");
        Assert.Equal(heard, output.Any(line => new[] { "sound music1", "sound music2", "sound music3", "sound music4" }.Contains(line)));
        Assert.Equal(heard, output.Contains("sound go_forward"));
        Assert.True(Find<SoundManager>("SoundManager").musicSource.loop);
    }
}
