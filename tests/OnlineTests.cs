/*
 * Runs the menu's highscore list and wall against the server field's in-memory lists, which each
 * test fills before launching. Previous moves one page further and Next one page back. A request
 * that returns nothing leaves the page number where it was and lets the next request through.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// MenuController's highscore list and wall against the server stand-in.
/// </summary>
public class OnlineTests : GameTest
{
    /// <summary>
    /// Tops the list up to count rows, starting at its current size so a second call only adds
    /// rows. Each row is name, chapter, level and steps; the first name carries a colour tag and
    /// the second is "Unknown".
    /// </summary>
    private void AddHighscores(int count)
    {
        for (int i = server.highscores.Count; i < count; i++)
            server.highscores.Add(new[] { i == 0 ? "[ff0000]Ann[-]" : i == 1 ? "Unknown" : "P" + i, "2", "7", (100 + i).ToString() });
    }

    [Fact]
    public void TheHighscoreListShowsTwentyRowsAPageAndPagesOnUntilAShortPage()
    {
        AddHighscores(25);
        LaunchAgain();
        Host.Click("Highscore");
        string[] places = Text("ListPosition").Split('\n');
        Assert.Equal(20, places.Length);
        // The first three places are drawn as #n# markers and later ones as "n.". The tagged name
        // is shown without its tag, and "Unknown" shows as a blank placeholder.
        Assert.Equal(new[] { "#1#", "#2#", "#3#", "4." }, places.Take(4));
        Assert.Equal(new[] { "Ann", "-   -", "P2" }, Text("ListName").Split('\n').Take(3));
        Assert.Equal("C2", Text("ListChapter").Split('\n')[0]);
        Assert.Equal("7/10", Text("ListLevel").Split('\n')[0]);
        Assert.Equal("100", Text("ListSteps").Split('\n')[0]);
        // Page 2 holds rows 21 to 25; a further Previous finds nothing and the page stays at 2.
        Host.Click("PreviousHighscore");
        Assert.Equal("2", Text("HighscorePage"));
        Assert.Equal("21.\n22.\n23.\n24.\n25.", Text("ListPosition"));
        Host.Click("PreviousHighscore");
        Assert.Equal("2", Text("HighscorePage"));
        Host.Click("NextHighscore");
        Assert.Equal("1", Text("HighscorePage"));
        Assert.Equal(20, Text("ListPosition").Split('\n').Length);
    }

    [Fact]
    public void AnEmptyReplyPutsThePageBackAndFreesTheScreenForTheNextRequest()
    {
        // With exactly 20 rows, Previous finds nothing and the page falls back to 1. After two
        // more rows are added the same button works, so the first request no longer blocks new
        // ones.
        AddHighscores(20);
        LaunchAgain();
        Host.Click("Highscore");
        Host.Click("PreviousHighscore");
        Assert.Equal("1", Text("HighscorePage"));
        Assert.Equal(20, Text("ListPosition").Split('\n').Length);
        AddHighscores(22);
        Host.Click("PreviousHighscore");
        Assert.Equal("21.\n22.", Text("ListPosition"));
    }

    [Fact]
    public void ASecondRequestWhileOneRunsIsIgnored()
    {
        AddHighscores(45);
        LaunchAgain();
        Host.Click("Highscore");
        GameObject previous = GameObject.Find("PreviousHighscore");
        // Both clicks arrive before any reply; only the first is sent, so the page is 2 rather
        // than 3 even though 45 rows would fill a third.
        previous.SendMessage("OnClick");
        previous.SendMessage("OnClick");
        Engine.Frame();
        Assert.Equal("2", Text("HighscorePage"));
        Assert.StartsWith("21.", Text("ListPosition"));
    }

    [Fact]
    public void TheWallShowsTenPostsAPageNewestFirstWithTheAdminsOwnNameAndIcon()
    {
        // Twelve posts, the twelfth by team_admin. Page one shows ten, newest first: posts 12 down
        // to 3. The admin post gets the team display name and the admin icon.
        for (int i = 1; i <= 12; i++)
            server.posts.Add(new[] { i.ToString(), i == 12 ? "team_admin" : "[00ff00]User" + i + "[-]", "Title" + i, "Text" + i, "2026-03-0" + (i % 9 + 1) + " 09:15:00" });
        LaunchAgain();
        Host.Click("Wall");
        string wall = Text("WallText");
        Assert.StartsWith("         [b1ee2f]Team Boxed[-]\n         [d8be9d]posted on [-][f8b27a]04.03.2026[-] [d8be9d]09:15:00[-]\n\n[bfbfbf]Title12[-]\n\nText12\n\n", wall);
        Assert.Contains("User11\n", wall);
        Assert.DoesNotContain("User2\n", wall);
        Assert.Equal("admin_icon", Find<UISprite>("Avatar0").spriteName);
        Assert.Equal("user_icon", Find<UISprite>("Avatar1").spriteName);
        // Page two holds posts 2 and 1, so only Avatar0 and Avatar1 exist. A further Previous
        // keeps page 2, and Next returns to the admin post.
        Host.Click("PreviousWall");
        Assert.Equal("2", Text("WallPage"));
        Assert.Contains("User2\n", Text("WallText"));
        Assert.Null(GameObject.Find("Avatar2"));
        Host.Click("PreviousWall");
        Assert.Equal("2", Text("WallPage"));
        Host.Click("NextWall");
        Assert.Contains("Team Boxed", Text("WallText"));
    }

    [Fact]
    public void APostNeedsATitleAndATextGoesOutUnderUnknownWithoutANameAndShowsOnTheWall()
    {
        LaunchAgain();
        Host.Click("Wall");
        // Each empty field receives its prompt text when Post is clicked. A third Post still sends
        // nothing, so a field holding its prompt does not count as filled.
        Host.Click("Write");
        Host.Type("PostName", string.Empty);
        Host.Click("Post");
        Assert.Equal("Insert a title", Text("PostTitle"));
        Host.Type("PostTitle", "Hi");
        Host.Click("Post");
        Assert.Equal("Insert a text", Text("PostText"));
        Host.Click("Post");
        Assert.Empty(server.posts);
        // With the name left empty, the post goes out as "Unknown". It shows on the wall after one
        // frame, is saved as user_name and is restored into postName on the next launch.
        Host.Type("PostText", "Nice & easy");
        Host.Click("Post");
        Assert.Equal(new[] { "Unknown", "Hi", "Nice & easy" }, server.posts.Single().Skip(1).Take(3));
        Engine.Frame();
        Assert.Contains("Unknown\n", Text("WallText"));
        Assert.Equal("Unknown", PlayerPrefs.GetString("user_name"));
        Launch();
        Assert.Equal("Unknown", Menu().postName.text);
    }
}
