/*
 * Checks Redirect at start-up. With nothing saved, the processor count sets both the saved
 * graphics choice and the quality level. A saved choice leaves both as they were, and Menu loads
 * either way.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Start-up through Redirect. The menu's own defaults are left out here: only Redirect's scene is
/// built.
/// </summary>
public class StartTests : GameTest
{
    private void LaunchRedirect(int cores)
    {
        SystemInfo.processorCount = cores;
        // Quality starts at 5 so a test can tell whether Redirect kept or replaced it.
        QualitySettings.SetQualityLevel(5);
        Launch(name => { if (name == "Redirect") Scenes.Build(name); });
    }

    /// <summary>
    /// Rows are cores, expected graphics value, expected quality level.
    /// </summary>
    [Theory]
    [InlineData(1, 2, 0)]
    [InlineData(2, 3, 1)]
    [InlineData(8, 1, 2)]
    public void WithNoChoiceSavedTheCoreCountPicksGraphicsThenMenuLoads(int cores, int graphics, int quality)
    {
        LaunchRedirect(cores);
        Assert.Equal(graphics, PlayerPrefs.GetInt("graphics"));
        Assert.Equal(quality, QualitySettings.GetQualityLevel());
        Assert.Equal(new[] { "scene Redirect", "scene Menu" }, output);
    }

    [Fact]
    public void ASavedChoiceIsKept()
    {
        PlayerPrefs.SetInt("graphics", 3);
        LaunchRedirect(1);
        Assert.Equal(3, PlayerPrefs.GetInt("graphics"));
        Assert.Equal(5, QualitySettings.GetQualityLevel());
        Assert.Equal("Menu", Application.loadedLevelName);
    }
}
