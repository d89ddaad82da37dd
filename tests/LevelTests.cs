/*
 * Plays the example level through taps, arrow clicks, swipes and raw touches. It checks cube
 * positions, eye colours, the arrow controller, the step and life labels, saved prefs and scene
 * loads. Coordinates given to Host.Tap and Host.Swipe are the x and z of cells on the board, and a
 * cube resting on the field is asserted at y 0.5. Tests that use the tap-and-arrow controller
 * start with Play(1); the swipe tests start with Play(0).
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The example's level: the normal cube at (2, 2), the metal cube at
/// (6, 5), their goals at (6, 2) and (6, 0), a coin at (4, 2), the axe at (2, 5).
/// </summary>
public class LevelTests : GameTest
{
    private static ActionCube Cube(string name)
    {
        return Find<ActionCube>(name);
    }

    /// <summary>
    /// Reads the colour of the cube's eye material, which tests compare with ActionCube's colour
    /// constants to tell normal, selected, goal and killed states apart.
    /// </summary>
    private static Color Eyes(string name)
    {
        return Cube(name).cubeEyes.renderer.material.color;
    }

    /// <summary>
    /// Reports which arrow objects exist in the fixed order backward, forward, left, right, so a
    /// blocked side shows as false at that index.
    /// </summary>
    private static bool[] Arrows()
    {
        return new[] { "backward", "forward", "left", "right" }.Select(arrow => GameObject.Find(arrow) != null).ToArray();
    }

    [Fact]
    public void ATapSelectsACubeAndShowsItsArrowsAnArrowSlidesItAndASecondTapLetsGo()
    {
        Play(1);
        Host.Tap(2f, 2f);
        Assert.Equal((Color)ActionCube.colorHighlight, Eyes("ActionCube"));
        Assert.Equal(new[] { true, true, true, true }, Arrows());
        // A second tap on the selected cube removes the controller and returns the eyes to the
        // normal colour.
        Host.Tap(2f, 2f);
        Assert.Null(GameObject.Find("Controller"));
        Assert.Equal((Color)ActionCube.colorNormal, Eyes("ActionCube"));

        Host.Tap(6f, 5f);
        // Backward slides the metal cube from (6, 5) along its column to its goal at z 0, and that
        // one move sets the steps label to 1.
        Host.Click("backward");
        Engine.Run(1.5f);
        Assert.Equal(new Vector3(6f, 0.5f, 0f), Cube("ActionCube_Metal").transform.position);
        Assert.Equal("1", Text("Steps"));
    }

    [Fact]
    public void ASlideStopsOnTheCellBeforeABlockerWhoseSideThenHasNoArrow()
    {
        Play(1);
        Host.Tap(2f, 2f);
        // The normal cube slides right from (2, 2) onto its goal at (6, 2). The metal cube sliding
        // back from (6, 5) then stops at z 3, the cell before it. Tapping it there shows every
        // arrow but backward.
        Host.Click("right");
        Engine.Run(1.5f);
        Host.Tap(6f, 5f);
        Host.Click("backward");
        Engine.Run(1.5f);
        Assert.Equal(new Vector3(6f, 0.5f, 3f), Cube("ActionCube_Metal").transform.position);
        Host.Tap(6f, 3f);
        Assert.Equal(new[] { false, true, true, true }, Arrows());
    }

    [Fact]
    public void ASwipeFromACubeSlidesItThatWay()
    {
        Play(0);
        Host.Swipe(6f, 5f, "left");
        Engine.Run(0.1f);
        Vector3 position = Cube("ActionCube_Metal").transform.position;
        // Only checks that the cube has started moving left along its row after a tenth of a
        // second, not where it ends.
        Assert.True(position.x < 6f && position.z == 5f);
    }

    [Fact]
    public void ADragShorterThanSixTenthsCancelsTheSwipe()
    {
        Play(0);
        // The touch moves only 30 pixels along x before it ends, too short for a swipe, so the
        // cube keeps normal eyes, stays at (6, 5) and no step is counted.
        Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(600f, 500f) });
        Engine.Frame();
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(630f, 500f) });
        Engine.Frame();
        Assert.Equal((Color)ActionCube.colorNormal, Eyes("ActionCube_Metal"));
        Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = new Vector2(630f, 500f) });
        Engine.Frame();
        // With no arguments no touch remains active for the frames run afterwards.
        Input.SetTouches();
        Engine.Run(1f);
        Assert.Equal(new Vector3(6f, 0.5f, 5f), Cube("ActionCube_Metal").transform.position);
        Assert.Equal("0", Text("Steps"));
    }

    [Fact]
    public void AMetalCubePassesANormalGoalAndStopsOnItsOwn()
    {
        Play(0);
        // The metal cube slides from (6, 5) back past the normal cube's goal at (6, 2) and stops
        // on its own goal at (6, 0). That marks it finished, gives it goal-coloured eyes and shows
        // the stars.
        Host.Swipe(6f, 5f, "backward");
        Engine.Run(1.5f);
        Assert.Equal(new Vector3(6f, 0.5f, 0f), Cube("ActionCube_Metal").transform.position);
        Assert.True(Cube("ActionCube_Metal").getFinished());
        Assert.Equal((Color)ActionCube.colorGoal, Eyes("ActionCube_Metal"));
        Assert.NotNull(GameObject.Find("Stars"));
    }

    [Fact]
    public void WhenEveryGoalIsTakenCompleteShowsProgressIsSavedAndResultLoads()
    {
        Play(0);
        Host.Swipe(6f, 5f, "backward");
        Engine.Run(1.5f);
        // With only the metal cube home, completion is not shown yet; the next swipe puts the
        // normal cube on (6, 2) and completes the level.
        Assert.Null(GameObject.Find("InfoComplete"));
        Host.Swipe(2f, 2f, "right");
        Engine.Run(1.5f);
        Assert.Equal("complete", Text("InfoComplete"));
        // Two moves were made, so steps is saved as 2, with ten lives and level 1.
        Assert.Equal(2, PlayerPrefs.GetInt("steps"));
        Assert.Equal(10, PlayerPrefs.GetInt("lifes"));
        Assert.Equal(1, PlayerPrefs.GetInt("level"));
        // A further 2.5 seconds after completion is enough for the result scene to load.
        Engine.Run(2.5f);
        Assert.Equal("Result", Application.loadedLevelName);
    }

    [Fact]
    public void ACubeSlidingIntoTheAxeIsKilledBesideItAndTheAxeStopsAfterItsKillDelay()
    {
        Play(0);
        Animation axe = Find<Animation>("Mesh");
        Assert.False(axe.isPlaying);
        // The axe animation starts only after half a second of play.
        Engine.Run(0.5f);
        Assert.True(axe.isPlaying);
        // Sliding forward from (2, 2), the cube is killed at (2, 4), the cell before the axe at
        // (2, 5). It gets weapon-coloured eyes, the splitter particles play, the axe sound is
        // logged and the axe animation stops.
        Host.Swipe(2f, 2f, "forward");
        Engine.Run(1.5f);
        Assert.Equal(new Vector3(2f, 0.5f, 4f), Cube("ActionCube").transform.position);
        Assert.True(Cube("ActionCube").getKilled());
        Assert.Equal((Color)ActionCube.colorWeapon, Eyes("ActionCube"));
        Assert.True(Find<ParticleSystem>("Splitter").isPlaying);
        Assert.False(axe.isPlaying);
        Assert.Contains("sound axe", output);
    }

    [Fact]
    public void AKilledCubeCannotBeSelectedAndTheSecondKillCostsALife()
    {
        // A third cube, still alive, stands after the two that are killed.
        Play(1, name =>
        {
            // Only scene names starting with Level get the extra cube, so the menu scene is built
            // unchanged.
            Scenes.Build(name);
            if (name.StartsWith("Level"))
                Scenes.Cube("ActionCube_Spare", ActionCube.CubeType.normal, GameObject.Find("ActionCubes"), 10f, 0f, Color.white);
        });
        Host.Tap(2f, 2f);
        Host.Click("forward");
        Engine.Run(1.5f);
        // Tapping the killed cube at (2, 4) opens no controller and leaves its weapon eye colour
        // in place.
        Host.Tap(2f, 4f);
        Assert.Null(GameObject.Find("Controller"));
        Assert.Equal((Color)ActionCube.colorWeapon, Eyes("ActionCube"));
        Host.Tap(6f, 5f);
        // Sliding the metal cube left along row 5 takes it into the axe at (2, 5). This second
        // kill reloads the level and costs one life.
        Host.Click("left");
        Engine.Run(2f);
        Assert.Equal(2, output.Count(line => line == "scene Level1_1"));
        Assert.Equal("9", Text("Lifes"));
    }

    [Fact]
    public void ACubePassingACoinCollectsIt()
    {
        Play(0);
        // Sliding right from (2, 2), the cube passes the coin at (4, 2), which raises the coins
        // pref to 1, removes the coin and logs its sound.
        Host.Swipe(2f, 2f, "right");
        Engine.Run(1f);
        Assert.Equal(1, PlayerPrefs.GetInt("coins"));
        Assert.Null(GameObject.Find("Coin"));
        Assert.Contains("sound coin", output);
    }

    [Fact]
    public void ACubeSlidingOffTheFieldShrinksIntoTheWormholeAndTheLevelReloadsForALife()
    {
        Play(0);
        Host.Swipe(2f, 2f, "right");
        Engine.Run(1f);
        // After the normal cube has gone right to its goal, the metal cube goes right off the
        // field. The wormhole appears at x 12 on its row and the cube shrinks below full scale.
        Host.Swipe(6f, 5f, "right");
        Engine.Run(1f);
        Transform metal = Cube("ActionCube_Metal").transform;
        Assert.Equal(new Vector3(12f, 0.5f, 5f), GameObject.Find("Wurmloch").transform.position);
        Assert.True(metal.localScale.x < 1f);
        Engine.Run(1.2f);
        // After the reload, the coin collected on the failed try is gone from the pref, lives read
        // nine, and the try-again info shows in place of the chapter info.
        Assert.Equal(2, output.Count(line => line == "scene Level1_1"));
        Assert.Equal(0, PlayerPrefs.GetInt("coins"));
        Assert.Equal("9", Text("Lifes"));
        Assert.Equal("Try again", Text("InfoTry"));
        Assert.True(Find<TweenColor>("Lifes").enabled);
        Assert.Null(GameObject.Find("InfoChapter"));
    }

    [Fact]
    public void TheLastLifeLostLoadsResultWithDeadSet()
    {
        Launch();
        // Launch is called first, so the prefs set afterwards are what Continue reads: one life in
        // chapter 1, level 1. The swipe left then costs that last life, so Result loads with dead
        // set to 1.
        PlayerPrefs.SetInt("lifes", 1);
        PlayerPrefs.SetInt("chapter", 1);
        PlayerPrefs.SetInt("level", 1);
        Host.Click("3Continue");
        Engine.Run(0.2f);
        Host.Swipe(2f, 2f, "left");
        Engine.Run(2.5f);
        Assert.Equal("Result", Application.loadedLevelName);
        Assert.Equal(1, PlayerPrefs.GetInt("dead"));
    }

    [Fact]
    public void DecorationsAnimateAfterTheirDelayAndTheEyesAreColouredAtLoad()
    {
        Play(0);
        // Eyes are coloured as soon as Play returns, while the decoration animation starts only
        // within the next second.
        Assert.Equal((Color)ActionCube.colorNormal, Eyes("ActionCube"));
        Animation decoration = Find<Animation>("Decoration");
        Assert.False(decoration.isPlaying);
        Engine.Run(1f);
        Assert.True(decoration.isPlaying);
    }
}
