// The host's part of the game: it starts the online server stand-in, starts the engine at Redirect
// and turns its arguments into the player's input, one word after another.
using System;
using System.Globalization;
using System.Linq;
using com.soomla.unity;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        GameServer server = StartServer();
        server.highscores.Add(new[] { "[fbc654]Anna[-]", "4", "10", "812" });
        server.highscores.Add(new[] { "Unknown", "3", "7", "640" });
        server.highscores.Add(new[] { "Milan", "2", "10", "455" });
        server.highscores.Add(new[] { "Zoe", "1", "4", "97" });
        server.posts.Add(new[] { "1", "team_admin", "Welcome", "Post your ideas here.", "2026-03-01 10:00:00" });
        server.posts.Add(new[] { "2", "Anna", "Chapter 4", "Level 10 took me 812 steps.", "2026-03-02 18:30:00" });
        server.posts.Add(new[] { "3", "Unknown", "Hello", "Nice game.", "2026-03-03 08:15:00" });
        Engine.Start(Scenes.NAMES, Scenes.Build, Console.WriteLine);
        Host.Play(args);
        server.Stop();
    }

    /// <summary>
    /// The server stand-in on a loopback port, with the http_proxy setting pointed at it: the
    /// network is reachable.
    /// </summary>
    public static GameServer StartServer()
    {
        GameServer server = new GameServer(MyHelper.APP_KEY);
        Environment.SetEnvironmentVariable("http_proxy", server.Start());
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        return server;
    }
}

/// <summary>
/// The player's input and the screen, as the host gives them to the game.
/// </summary>
public static class Host
{
    /// <summary>
    /// Input words: wait S, click NAME, tap X Z, swipe X Z DIR, type NAME TEXT, send NAME MESSAGE,
    /// closestore, show. It ends after its input, or when the game quits.
    /// </summary>
    public static void Play(string[] words)
    {
        for (int i = 0; i < words.Length && !Engine.quit; i++)
        {
            switch (words[i])
            {
                case "wait":
                    Engine.Run(Number(words[++i]));
                    break;
                case "click":
                    Click(words[++i]);
                    break;
                case "tap":
                    Tap(Number(words[++i]), Number(words[++i]));
                    break;
                case "swipe":
                    Swipe(Number(words[++i]), Number(words[++i]), words[++i]);
                    break;
                case "type":
                    Type(words[++i], words[++i]);
                    break;
                case "send":
                    Send(words[++i], words[++i]);
                    break;
                case "closestore":
                    CloseStore();
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.Error.WriteLine("unknown input word " + words[i]);
                    break;
            }
        }
    }

    /// <summary>
    /// The active object of that name: OnClick for a button that takes clicks, OnMouseDown for
    /// anything else, such as an arrow. Then one frame runs.
    /// </summary>
    public static void Click(string name)
    {
        GameObject target = Find(name);
        if (target != null && target.GetComponent<UIEventListener>() != null)
        {
            UIButton button = target.GetComponent<UIButton>();
            if (button == null || button.isEnabled)
                target.SendMessage("OnClick");
        }
        else if (target != null)
            target.SendMessage("OnMouseDown");
        Engine.Frame();
    }

    /// <summary>
    /// A touch at that cell's screen point: the object under it gets OnMouseDown, as Unity sends it.
    /// </summary>
    public static void Tap(float x, float z)
    {
        Vector2 point = Point(x, z);
        Input.SetTouches(new Touch { phase = TouchPhase.Began, position = point });
        if (Physics.Raycast(Camera.main.ScreenPointToRay(point), out RaycastHit hit, 100f))
            hit.transform.gameObject.SendMessage("OnMouseDown");
        Engine.Frame();
        Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = point });
        Engine.Frame();
        Input.SetTouches();
        Engine.Frame();
    }

    /// <summary>
    /// A finger put down on that cell and dragged one cell left, right, forward or backward.
    /// </summary>
    public static void Swipe(float x, float z, string direction)
    {
        Vector3 step = direction == "left" ? new Vector3(-1f, 0f, 0f) : direction == "right" ? new Vector3(1f, 0f, 0f)
            : direction == "forward" ? new Vector3(0f, 0f, 1f) : new Vector3(0f, 0f, -1f);
        Vector2 from = Point(x, z), to = Point(x + step.x, z + step.z);
        Vector2 delta = new Vector2(to.x - from.x, to.y - from.y);
        Input.SetTouches(new Touch { phase = TouchPhase.Began, position = from });
        Engine.Frame();
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = to, deltaPosition = delta });
        Engine.Frame();
        Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = to });
        Engine.Frame();
        Input.SetTouches();
        Engine.Frame();
    }

    /// <summary>
    /// A label's text, as an input field sets it.
    /// </summary>
    public static void Type(string name, string text)
    {
        GameObject target = Find(name);
        if (target != null)
            target.GetComponent<UILabel>().text = text;
    }

    /// <summary>
    /// A message to that object, as a scene's button would send it.
    /// </summary>
    public static void Send(string name, string message)
    {
        GameObject target = Find(name);
        if (target != null)
            target.SendMessage(message);
        Engine.Frame();
    }

    /// <summary>
    /// The player closes the store's window.
    /// </summary>
    public static void CloseStore()
    {
        StoreController.StoreClosing();
        Engine.Frame();
    }

    public static void Show()
    {
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
            Console.WriteLine("label " + label.name + ": " + label.text.Replace("\n", "\\n"));
        foreach (UISprite sprite in UnityEngine.Object.FindObjectsOfType<UISprite>())
            Console.WriteLine("sprite " + sprite.name + ": " + sprite.spriteName);
        foreach (Renderer renderer in UnityEngine.Object.FindObjectsOfType<Renderer>())
            Console.WriteLine("renderer " + renderer.name + " at " + renderer.transform.position + " colour " + renderer.material.color);
    }

    private static GameObject Find(string name)
    {
        GameObject found = GameObject.Find(name);
        if (found == null)
            Console.Error.WriteLine("no active " + name);
        return found;
    }

    private static Vector2 Point(float x, float z)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(x, 0f, z));
        return new Vector2(screen.x, screen.y);
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }
}
