using System;
using System.Collections.Generic;
using com.soomla.unity;
using com.soomla.unity.example;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the example does, on a new device with no coins; no script may
/// fail on the way.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// The online server stand-in, started once, with http_proxy pointed at it.
    /// </summary>
    protected static readonly GameServer server = Program.StartServer();

    protected readonly List<string> output = new List<string>();

    protected GameTest()
    {
        server.highscores.Clear();
        server.posts.Clear();
        PlayerPrefs.DeleteAll();
        QualitySettings.SetQualityLevel(0);
        SystemInfo.processorCount = 4;
        Screen.SetResolution(1280, 720, true);
        Application.internetReachability = NetworkReachability.NotReachable;
        StoreInventory.TakeItem(BoxedStore.COINS_CURRENCY_ITEM_ID, StoreInventory.GetItemBalance(BoxedStore.COINS_CURRENCY_ITEM_ID));
    }

    /// <summary>
    /// Starts at Redirect and runs until the menu is up.
    /// </summary>
    protected void Launch(Action<string> build = null)
    {
        Engine.Start(Scenes.NAMES, build ?? Scenes.Build, output.Add);
        Engine.Run(0.1f);
    }

    /// <summary>
    /// A returning player: past the update marker and the first start.
    /// </summary>
    protected void LaunchAgain()
    {
        PlayerPrefs.SetInt("boxed_update3", 1);
        PlayerPrefs.SetInt("startups", 1);
        Launch();
    }

    protected static MenuController Menu()
    {
        return Find<MenuController>("MenuController");
    }

    /// <summary>
    /// Continues from the menu into Level1_1 with controls saved as 1 (tap) or 0 (swipe).
    /// </summary>
    protected void Play(int controls, Action<string> build = null)
    {
        Launch(build);
        PlayerPrefs.SetInt("controls", controls);
        Host.Click("3Continue");
        Engine.Run(0.2f);
    }

    protected static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static bool Active(string name)
    {
        return GameObject.Find(name) != null;
    }

    protected static string Text(string name)
    {
        return Find<UILabel>(name).text;
    }

    public void Dispose()
    {
        Assert.Empty(Engine.errors);
    }
}
