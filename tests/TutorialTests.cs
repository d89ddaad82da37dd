/*
 * Plays chapter 1's intro scene on a stepped clock. Choosing Touch or Slide saves a controls value
 * of 1 or 0. The scene then either runs its demo to the wormhole or is skipped, and both paths end
 * in Level1_1.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The _Intro scene that chapter 1 opens with.
/// </summary>
public class TutorialTests : GameTest
{
    private void OpenIntro()
    {
        Launch();
        Host.Click("2New");
        Host.Click("Chapter1");
        Engine.Run(0.2f);
    }

    [Fact]
    public void TouchSavesTapControlsThenTheDemoWalksToTheGoalAndIntoTheWormholeAndLevelOneLoads()
    {
        OpenIntro();
        Assert.Equal("_Intro", Application.loadedLevelName);
        // Touch is still absent 2.2 s after opening and clickable at 2.4 s, so it appears between
        // those points.
        Engine.Run(2f);
        Assert.Null(GameObject.Find("Touch"));
        Engine.Run(0.2f);
        Host.Click("Touch");
        Assert.Equal(1, PlayerPrefs.GetInt("controls"));
        Engine.Run(7.5f);
        Assert.True(Find<Animation>("Glove").IsPlaying("tutorial_tab"));
        Assert.Equal(new Vector3(9f, 0.6f, 3f), GameObject.Find("ActionCube").transform.position);
        Assert.NotNull(GameObject.Find("Stars"));
        // The wormhole is checked 14.4 s after the Touch click, and the cube's removal 0.7 s after
        // that.
        Engine.Run(6.9f);
        Assert.True(Find<ParticleSystem>("Wurmloch").isPlaying);
        Engine.Run(0.7f);
        Assert.Null(GameObject.Find("ActionCube"));
        Assert.NotNull(GameObject.Find("InfoFailEnd"));
        Engine.Run(5f);
        Assert.Equal("Level1_1", Application.loadedLevelName);
    }

    [Fact]
    public void SlideSavesSwipeControlsAndSkipLoadsTheChaptersFirstLevel()
    {
        OpenIntro();
        Engine.Run(2.5f);
        Host.Click("Slide");
        Assert.Equal(0, PlayerPrefs.GetInt("controls"));
        Engine.Run(1f);
        Assert.True(Find<Animation>("Glove").IsPlaying("tutorial_slide"));
        Host.Click("Skip");
        Engine.Run(0.2f);
        Assert.Equal("Level1_1", Application.loadedLevelName);
    }
}
