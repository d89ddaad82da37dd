using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    private readonly List<string> output = new List<string>();

    private void Launch(int cores)
    {
        SystemInfo.processorCount = cores;
        Engine.Start(new[] { "Redirect", "Menu" }, name =>
        {
            if (name == "Redirect")
                new GameObject("Redirect").AddComponent<Redirect>();
        }, output.Add);
        Engine.Run(0.1f);
    }

    [Theory]
    [InlineData(1, 2, 0)]
    [InlineData(2, 3, 1)]
    [InlineData(8, 1, 2)]
    public void WithNoChoiceSavedTheCoreCountPicksGraphicsThenMenuLoads(int cores, int graphics, int quality)
    {
        PlayerPrefs.DeleteAll();
        QualitySettings.SetQualityLevel(5);
        Launch(cores);
        Assert.Equal(graphics, PlayerPrefs.GetInt("graphics"));
        Assert.Equal(quality, QualitySettings.GetQualityLevel());
        Assert.Equal(new[] { "scene Redirect", "scene Menu" }, output);
    }

    [Fact]
    public void ASavedChoiceIsKept()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("graphics", 3);
        QualitySettings.SetQualityLevel(5);
        Launch(1);
        Assert.Equal(3, PlayerPrefs.GetInt("graphics"));
        Assert.Equal(5, QualitySettings.GetQualityLevel());
        Assert.Equal("Menu", Application.loadedLevelName);
    }
}
