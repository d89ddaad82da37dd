// The host's part of the scenes: engine scenes are not written, so each scene's objects are built
// here in code, with the names, tags and public fields that the game's scripts expect.
using System.Linq;
using UnityEngine;

/// <summary>
/// Scenes are built from scratch on each call and connected only through names, tags and the public
/// fields filled in here; Host finds objects by name among active ones only, so a button under an
/// inactive panel can't be clicked until the game shows that panel.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The scene names in build order; a level or puzzle is added when it first loads.
    /// </summary>
    public static readonly string[] NAMES = { "Redirect", "Menu", "_Intro", "Result" };

    /// <summary>
    /// Sounds turns each name into one AudioClip, in this order, for SoundManager.clips.
    /// </summary>
    private static readonly string[] CLIPS = { "game_start", "go_forward", "go_backward", "game_step", "game_goal", "game_win",
        "game_win_puzzle", "coin", "zing", "axe", "saw", "music1", "music2", "music3", "music4" };

    /// <summary>
    /// Program passes this overload to Engine.Start, so every scene the game loads by name gets its
    /// levels built in normal mode.
    /// </summary>
    public static void Build(string name)
    {
        Build(name, GameManager.GameMode.normal);
    }

    /// <summary>
    /// Builds the named scene; a level is played in the given mode. Result stays empty: that scene
    /// is not part of this code.
    /// </summary>
    public static void Build(string name, GameManager.GameMode levelMode)
    {
        // Names are matched in order and anything unmatched, such as Result, builds nothing. A
        // name starting with Puzzle_ always gets puzzle mode, whatever levelMode says.
        if (name == "Redirect")
            Make("Redirect").AddComponent<Redirect>();
        else if (name == "Menu")
            Menu();
        else if (name == "_Intro")
            Intro();
        else if (name.StartsWith("Level"))
            Level(levelMode);
        else if (name.StartsWith("Puzzle_"))
            Level(GameManager.GameMode.puzzle);
    }

    private static void Menu()
    {
        Sounds();
        // The banner starts inactive; AdManager only toggles its active flag.
        GameObject ads = Make("AdManager", null, "AdManager");
        ads.AddComponent<AdManager>().banner = Panel("Banner", ads, false);
        // MyHelper and MenuController share the object tagged _application, so either can be
        // reached through that tag.
        GameObject app = Make("MenuController", null, "_application");
        app.AddComponent<MyHelper>();
        MenuController m = app.AddComponent<MenuController>();
        m.myCamera = MainCamera();
        // Overlay, MainScreen, ShopCorner and SocialScreen start active; every other menu panel
        // starts hidden until MenuController shows it.
        m.overlay = Panel("Overlay", null, true);
        m.mainAd = Sprite("MenuAd", null, "ad").gameObject;

        m.mainScreen = Panel("MainScreen", null, true);
        m.mainScreenScrollable = Make("MainScroll", m.mainScreen);
        // The digit prefixes only keep the five main buttons' names distinct; Host clicks them by
        // these exact names, such as 2New.
        m.mainPuzzle = Button("1Puzzle", m.mainScreenScrollable);
        m.mainNew = Button("2New", m.mainScreenScrollable);
        m.mainContinue = Button("3Continue", m.mainScreenScrollable);
        m.mainCredits = Button("4Credits", m.mainScreenScrollable);
        m.mainQuit = Button("5Quit", m.mainScreenScrollable);
        m.mainWall = Button("Wall", m.mainScreen);
        m.mainHighscore = Button("Highscore", m.mainScreen);
        m.mainOptions = Button("Options", m.mainScreen);
        m.shopScreen = Panel("ShopCorner", null, true);
        m.mainShop = Button("Shop", m.shopScreen);
        m.mainCoins = Label("Coins", m.shopScreen, "0");

        m.puzzleDialog = Panel("PuzzleDialog", null, false);
        m.puzzleDialogPlay = Button("PPlay", m.puzzleDialog);
        m.puzzleDialogContinue = Button("PContinue", m.puzzleDialog);
        m.puzzleDialogImage = Sprite("PuzzleImage", m.puzzleDialog, "puzzle1");
        m.puzzleDialogLabel = Label("PuzzleText", m.puzzleDialog, string.Empty);

        m.chapterScreen = Panel("ChapterScreen", null, false);
        m.chapterScrollable = Make("ChapterScroll", m.chapterScreen);
        // Chapter buttons and their labels are numbered from 1, so chapters[i - 1] is the button
        // for chapter i, e.g. ChapterLabel3 goes under Chapter3.
        GameObject[] chapters = Enumerable.Range(1, 5).Select(i => Button("Chapter" + i, m.chapterScrollable)).ToArray();
        GameObject[] labels = Enumerable.Range(1, 5).Select(i => Label("ChapterLabel" + i, chapters[i - 1], string.Empty).gameObject).ToArray();
        // Range(1, 4) gives label backgrounds only to chapters 1 to 4, matching the four
        // chapterLabelNBG fields.
        GameObject[] labelBGs = Enumerable.Range(1, 4).Select(i => Sprite("ChapterLabel" + i + "BG", chapters[i - 1], "label_bg").gameObject).ToArray();
        m.chapter1 = chapters[0];
        m.chapter2 = chapters[1];
        m.chapter3 = chapters[2];
        m.chapter4 = chapters[3];
        m.chapter5 = chapters[4];
        m.chapterLabel1 = labels[0];
        m.chapterLabel2 = labels[1];
        m.chapterLabel3 = labels[2];
        m.chapterLabel4 = labels[3];
        m.chapterLabel5 = labels[4];
        m.chapterLabel1BG = labelBGs[0];
        m.chapterLabel2BG = labelBGs[1];
        m.chapterLabel3BG = labelBGs[2];
        m.chapterLabel4BG = labelBGs[3];
        // Shop badges sit on chapters 3 and 4, the entries at index 2 and 3.
        m.chapter3Shop = Sprite("Chapter3Shop", chapters[2], "shop").gameObject;
        m.chapter4Shop = Sprite("Chapter4Shop", chapters[3], "shop").gameObject;
        // Several screens have a child named Back; Host.Click reaches whichever one
        // GameObject.Find returns among active objects, so the intended screen must be the one
        // showing.
        m.chapterBack = Button("Back", m.chapterScreen);

        m.puzzleScreen = Panel("PuzzleScreen", null, false);
        m.puzzleScrollable = Make("PuzzleScroll", m.puzzleScreen);
        GameObject[] puzzles = Enumerable.Range(1, 8).Select(i => Button("Puzzle" + i, m.puzzleScrollable)).ToArray();
        m.puzzle1 = puzzles[0];
        m.puzzle2 = puzzles[1];
        m.puzzle3 = puzzles[2];
        m.puzzle4 = puzzles[3];
        m.puzzle5 = puzzles[4];
        m.puzzle6 = puzzles[5];
        m.puzzle7 = puzzles[6];
        m.puzzle8 = puzzles[7];
        m.puzzleShop = Button("PuzzleShop", m.puzzleScrollable);
        m.puzzleBack = Button("Back", m.puzzleScreen);

        m.optionsScreen = Panel("OptionsScreen", null, false);
        m.optionsBack = Button("Back", m.optionsScreen);
        m.optionsControls = Button("BtnControls", m.optionsScreen, out m.optionsControlsSprite);
        m.optionsGraphics = Button("BtnGraphics", m.optionsScreen, out m.optionsGraphicsSprite);
        // Button first sets each sprite name to the button's own name; this line then replaces it
        // for Graphics only, in the menu but not in Field's options screen.
        m.optionsGraphicsSprite.spriteName = "options_btn_middle";
        m.optionsEffects = Button("BtnEffects", m.optionsScreen, out m.optionsEffectsSprite);
        m.optionsMusic = Button("BtnMusic", m.optionsScreen, out m.optionsMusicSprite);

        m.highscoreScreen = Panel("HighscoreScreen", null, false);
        // The highscore list is a draggable panel, and the five labels below are its children, one
        // label per column rather than one per row.
        m.highscoreScrollable = Make("HighscoreScroll", m.highscoreScreen).AddComponent<UIDraggablePanel>();
        m.highscoreBack = Button("Back", m.highscoreScreen);
        m.highscoreNext = Button("NextHighscore", m.highscoreScreen);
        m.highscorePrevious = Button("PreviousHighscore", m.highscoreScreen);
        m.highscorePage = Label("HighscorePage", m.highscoreScreen, string.Empty);
        GameObject list = m.highscoreScrollable.gameObject;
        m.listPosition = Label("ListPosition", list, string.Empty);
        m.listName = Label("ListName", list, string.Empty);
        m.listChapter = Label("ListChapter", list, string.Empty);
        m.listLevel = Label("ListLevel", list, string.Empty);
        m.listSteps = Label("ListSteps", list, string.Empty);

        m.wallScreen = Panel("WallScreen", null, false);
        m.wallScrollable = Make("WallScroll", m.wallScreen).AddComponent<UIDraggablePanel>();
        m.wallBack = Button("Back", m.wallScreen);
        m.wallWrite = Button("Write", m.wallScreen);
        m.wallNext = Button("NextWall", m.wallScreen);
        m.wallPrevious = Button("PreviousWall", m.wallScreen);
        m.wallPageLabel = Label("WallPage", m.wallScreen, string.Empty);
        GameObject wall = m.wallScrollable.gameObject;
        m.wallLabel = Label("WallText", wall, string.Empty);
        // Wall posts use ten background sprites and ten avatars, named from 0 to 9, unlike the
        // chapter and puzzle buttons, which count from 1.
        m.bgLabels = Enumerable.Range(0, 10).Select(i => Sprite("PostBG" + i, wall, "post_bg").transform).ToArray();
        m.avatars = Enumerable.Range(0, 10).Select(i => Sprite("Avatar" + i, wall, "user_icon").transform).ToArray();

        m.postScreen = Panel("PostScreen", null, false);
        m.postBack = Button("Back", m.postScreen);
        m.postSubmit = Button("Post", m.postScreen);
        m.postName = Label("PostName", m.postScreen, "Name");
        m.postTitle = Label("PostTitle", m.postScreen, "title");
        m.postText = Label("PostText", m.postScreen, "Your text");

        m.creditsScreen = Panel("CreditsScreen", null, false);
        m.creditsReset = Button("ResetGame", m.creditsScreen);
        m.creditsChapters = Button("GetCoins", m.creditsScreen);
        m.creditsBack = Button("Back", m.creditsScreen);

        m.socialScreen = Panel("SocialScreen", null, true);
        m.socialObject = Make("Social", m.socialScreen);
        // The tween starts disabled from Tween and moves the Social object to x = -200 when the
        // game plays it.
        m.socialTween = Tween<TweenPosition>(m.socialObject);
        m.socialTween.to = new Vector3(-200f, 0f, 0f);
        m.socialButton = Button("SocialBG", m.socialObject);
        // Rotation and scale feedback are added only to the social toggle button, not to the other
        // buttons.
        m.socialButton.AddComponent<UIButtonRotation>();
        m.socialButton.AddComponent<UIButtonScale>();
        m.socialFacebook = Button("Facebook", m.socialObject);
        m.socialGoogle = Button("Google", m.socialObject);
        m.socialTwitter = Button("Twitter", m.socialObject);
    }

    /// <summary>
    /// The tutorial scene has no Controller and no GameManager; its cube, goal and arrows are plain
    /// objects driven by Tutorial.
    /// </summary>
    private static void Intro()
    {
        Sounds();
        Camera camera = MainCamera();
        // The wormhole here has only particles and no trigger collider, unlike Field's, so nothing
        // in the tutorial falls into it.
        Make("Wurmloch", null, "Wurmloch", -3f, 0f, -3f).AddComponent<ParticleSystem>();
        GameObject app = Make("Tutorial");
        app.AddComponent<MyHelper>();
        Tutorial t = app.AddComponent<Tutorial>();
        t.myCamera = camera.transform;
        // CamTarget at (3, 12, 1) sits above the tutorial cube at (3, 0.6, 3), while the main
        // camera starts at (5.5, 15, 3).
        t.camTarget = Make("CamTarget", null, null, 3f, 12f, 1f).transform;
        t.glove = Make("Glove");
        // The glove carries three animation clips by name and is hidden until Tutorial shows it.
        Animation glove = t.glove.AddComponent<Animation>();
        glove.AddClip("tutorial_tab");
        glove.AddClip("tutorial_slide");
        glove.AddClip("tutorial_fail");
        t.glove.SetActive(false);
        t.tutLabel = Panel("TutLabel", null, false);
        Label("ChooseText", t.tutLabel, "How do you want to move the cubes?");
        t.btnTouch = Button("Touch", t.tutLabel);
        t.btnSlide = Button("Slide", t.tutLabel);
        // Skip has no parent, so it stays clickable while the TutLabel panel with Touch and Slide
        // is hidden.
        t.btnSkip = Button("Skip", null);
        t.tutLabel2 = Label("TutLabel2", null, "Bring the cube onto its goal").gameObject;
        t.tutLabel2.SetActive(false);
        t.ctrLeft = Arrow("CtrLeft");
        t.ctrRight = Arrow("CtrRight");
        t.ctrTop = Arrow("CtrTop");
        t.ctrBottom = Arrow("CtrBottom");
        // In the tutorial the cube is only a renderer with eyes, not an ActionCube component; the
        // goal at x = 9 is six cells to its right, and Stars share the goal's x and z.
        t.actionCube = Make("ActionCube", null, null, 3f, 0.6f, 3f);
        t.actionCube.AddComponent<Renderer>();
        t.cubeEyes = Make("Eyes", t.actionCube);
        t.cubeEyes.AddComponent<Renderer>();
        Make("GoalCube", null, null, 9f, 0.1f, 3f).AddComponent<Renderer>();
        t.stars = Make("Stars", null, null, 9f, 0.6f, 3f);
        t.stars.SetActive(false);
        t.infoFail = Label("InfoFail", null, "But never slide off the field").gameObject;
        t.infoFail.SetActive(false);
        t.infoFailEnd = Label("InfoFailEnd", null, "The wormhole takes a life").gameObject;
        t.infoFailEnd.SetActive(false);
        // TutLabel is switched off again after its children are added, leaving the choice panel,
        // hints and arrows all hidden at the start.
        t.tutLabel.SetActive(false);
    }

    /// <summary>
    /// A chapter level on a 12 by 7 field, or in puzzle modes a small walled board.
    /// </summary>
    public static void Level(GameManager.GameMode mode)
    {
        // Every level gets its own sound manager and camera, since each scene is built from
        // nothing.
        Sounds();
        MainCamera();
        GameObject controller = Make("Controller", null, "Controller");
        // Names and offsets pair up by index: backward is (0, 0.5, -1), forward (0, 0.5, 1), left
        // (-1, 0.5, 0) and right (1, 0.5, 0), each relative to the Controller and at half scale.
        string[] names = { "backward", "forward", "left", "right" };
        Vector3[] offsets = { new Vector3(0f, 0.5f, -1f), new Vector3(0f, 0.5f, 1f), new Vector3(-1f, 0.5f, 0f), new Vector3(1f, 0.5f, 0f) };
        controller.AddComponent<Controller>().arrows = names.Select((name, i) =>
        {
            GameObject arrow = Make(name, controller, null, offsets[i].x, offsets[i].y, offsets[i].z);
            arrow.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            // Each arrow gets a collider so Host.Tap's raycast can hit it and send OnMouseDown.
            arrow.AddComponent<Collider>();
            arrow.AddComponent<Renderer>();
            arrow.AddComponent<ControllerButton>();
            return arrow;
        }).ToArray();
        // The _application object is created before Board, because Puzzle.Awake looks up
        // GameManager through that tag when its component is added.
        GameObject app = Make("GameManager", null, "_application");
        app.AddComponent<GameManager>().currentMode = mode;
        // Normal mode gets the chapter field with GameUIController; any other mode gets the small
        // puzzle board.
        if (mode == GameManager.GameMode.normal)
            Field(app);
        else
            Board(app, mode);
    }

    /// <summary>
    /// The normal cube at (2, 2) slides right over the coin onto its goal at (6, 2); the metal cube
    /// at (6, 5) slides back over that goal onto its own at (6, 0). The axe stands at (2, 5), in
    /// line with both cubes.
    /// </summary>
    private static void Field(GameObject app)
    {
        // Both cubes are children of ActionCubes, so their x and z are offsets from its origin at
        // (0, 0, 0) and equal world cells.
        GameObject cubes = Make("ActionCubes", null, "ActionCubes");
        Cube("ActionCube", ActionCube.CubeType.normal, cubes, 2f, 2f, new Color(0.8f, 0.7f, 0.5f));
        Cube("ActionCube_Metal", ActionCube.CubeType.metal, cubes, 6f, 5f, new Color(0.6f, 0.6f, 0.65f));
        Goal("GoalCube", 6f, 2f);
        Goal("GoalCube_Metal", 6f, 0f);
        // The coin at x = 4 lies between the normal cube at x = 2 and its goal at x = 6 on row z =
        // 2, so the right slide passes through its trigger.
        GameObject coin = Make("Coin", null, "coin", 4f, 0.5f, 2f);
        coin.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        coin.AddComponent<Collider>().isTrigger = true;
        coin.AddComponent<Renderer>();

        // The Weapon sits four levels above its WeaponCollider, as ActionCube looks it up.
        GameObject axe = Make("DoubleAxe", null, null, 2f, 0f, 5f);
        // The animation delay is half a second, and the swing clip lives on Mesh, not on the axe
        // root.
        Weapon weapon = axe.AddComponent<Weapon>();
        weapon.animationDelay = 0.5f;
        GameObject mesh = Make("Mesh", axe);
        mesh.AddComponent<Animation>().AddClip("swing");
        weapon.mesh = mesh.transform;
        weapon.splitter = Make("Splitter", axe).AddComponent<ParticleSystem>();
        GameObject blade = Make("Blade", mesh);
        blade.AddComponent<Renderer>();
        // The chain is DoubleAxe, Mesh, Blade, Edge, WeaponCollider. Only the collider is offset,
        // by local y = 0.5, which puts it at world (2, 0.5, 5), level with the cube centres.
        // Adding or removing a level in this chain moves the Weapon out of reach.
        Make("WeaponCollider", Make("Edge", blade), "axe", 0f, 0.5f, 0f).AddComponent<Collider>();

        // The wormhole at (-3, 0, -3) is a trigger outside the floor, which spans x from -1.5 to
        // 12.5 and z from -1.5 to 7.5.
        GameObject wurmloch = Make("Wurmloch", null, "Wurmloch", -3f, 0f, -3f);
        wurmloch.AddComponent<Collider>().isTrigger = true;
        wurmloch.AddComponent<ParticleSystem>();
        // The floor is centred at (5.5, 3) with its top at y = 0, so cubes centred at y = 0.5 rest
        // on it; MainCamera looks down from above the same x and z.
        Floor(5.5f, 3f, 14f, 9f);
        GameObject decoration = Make("Decoration", null, null, 13f, 0f, 3f);
        decoration.AddComponent<Animation>().AddClip("idle");
        decoration.AddComponent<AnimationDelay>().delay = 1f;

        GameUIController ui = app.AddComponent<GameUIController>();
        ui.InGameScreen = Panel("InGameScreen", null, true);
        ui.gameOptions = Button("Options", ui.InGameScreen);
        ui.gameRestart = Button("Restart", ui.InGameScreen);
        ui.inGameTopLeft = Make("TopLeft", ui.InGameScreen);
        ui.inGameTopRight = Make("TopRight", ui.InGameScreen);
        // LifesBG gets two scale tweens on one object: refreshAnimation, then tweenLifeBG, which
        // fetches the same object through refreshAnimation.
        ui.refreshAnimation = Tween<TweenScale>(Sprite("LifesBG", ui.inGameTopLeft, "lifes_bg").gameObject);
        ui.tweenLifeBG = Tween<TweenScale>(ui.refreshAnimation.gameObject);
        ui.textLifes = Label("Lifes", ui.inGameTopLeft, string.Empty);
        ui.tweenSLifeText = Tween<TweenScale>(ui.textLifes.gameObject);
        ui.tweenCLifeText = Tween<TweenColor>(ui.textLifes.gameObject);
        // Only the colour tween's start is set here: life text starts red and tweens towards the
        // component's default end colour.
        ui.tweenCLifeText.from = new Color(1f, 0.3f, 0.2f);
        ui.tweenStepsBG = Tween<TweenScale>(Sprite("StepsBG", ui.inGameTopRight, "steps_bg").gameObject);
        ui.textSteps = Label("Steps", ui.inGameTopRight, string.Empty);
        ui.tweenSStepsText = Tween<TweenScale>(ui.textSteps.gameObject);

        ui.RestartScreen = Panel("RestartScreen", null, false);
        ui.gameRestartAgree = Button("Agree", ui.RestartScreen);
        ui.gameRestartDisagree = Button("Back", ui.RestartScreen);
        ui.optionsScreen = Panel("OptionsScreen", null, false);
        ui.optionsBack = Button("Back", ui.optionsScreen);
        ui.optionsMenuBack = Button("MenuBack", ui.optionsScreen);
        ui.optionsControls = Button("BtnControls", ui.optionsScreen, out ui.optionsControlsSprite);
        ui.optionsGraphics = Button("BtnGraphics", ui.optionsScreen, out ui.optionsGraphicsSprite);
        ui.optionsEffects = Button("BtnEffects", ui.optionsScreen, out ui.optionsEffectsSprite);
        ui.optionsMusic = Button("BtnMusic", ui.optionsScreen, out ui.optionsMusicSprite);
        ui.menuBackScreen = Panel("MenuBackScreen", null, false);
        ui.menuBackAgree = Button("Agree", ui.menuBackScreen);
        ui.menuBackDisagree = Button("Back", ui.menuBackScreen);

        // The chapter and level intros are bare objects with a label child, created active; the
        // try-again and complete notices start hidden.
        ui.infoChapter = Make("InfoChapter");
        ui.startChapter = Label("StartChapter", ui.infoChapter, string.Empty);
        ui.infoLevel = Make("InfoLevel");
        ui.startLevel = Label("StartLevel", ui.infoLevel, string.Empty);
        ui.infoTry = Label("InfoTry", null, "Try again").gameObject;
        ui.infoTry.SetActive(false);
        ui.infoComplete = Label("InfoComplete", null, "complete").gameObject;
        ui.infoComplete.SetActive(false);
    }

    /// <summary>
    /// A walled board of 3 by 2 cells: the piece at (0, 1) is one swipe back from its target at
    /// (0, 0), the piece at (1, 1) a swipe right and one back from (2, 0).
    /// </summary>
    private static void Board(GameObject app, GameManager.GameMode mode)
    {
        // Walls at x = -1 and x = 3 and at z = -1 and z = 2 enclose cells x from 0 to 2 and z from
        // 0 to 1, the 3 by 2 board. The floor beneath runs from -1.5 to 3.5 in x and from -1.5 to
        // 2.5 in z.
        Wall(-1f, 0.5f, 1f, 4f);
        Wall(3f, 0.5f, 1f, 4f);
        Wall(1f, -1f, 5f, 1f);
        Wall(1f, 2f, 5f, 1f);
        Floor(1f, 0.5f, 5f, 4f);
        GameObject pieces = Make("Pieces");
        // pieces[i] belongs to targets[i]. CheckWin compares exact positions, so pieces and
        // targets both use y = 0.5; the first piece at (0, 0.5, 1) matches its target only once it
        // reaches (0, 0.5, 0).
        Puzzle puzzle = Make("Puzzle", null, "Puzzle").AddComponent<Puzzle>();
        puzzle.pieces = new[]
        {
            Cube("ActionCube", ActionCube.CubeType.normal, pieces, 0f, 1f, new Color(0.9f, 0.4f, 0.3f)),
            Cube("ActionCube", ActionCube.CubeType.normal, pieces, 1f, 1f, new Color(0.3f, 0.5f, 0.9f))
        };
        puzzle.targets = new[] { Make("Target", null, null, 0f, 0.5f, 0f).transform, Make("Target", null, null, 2f, 0.5f, 0f).transform };
        puzzle.winScreen = Panel("WinScreen", null, false);
        puzzle.winCoins = Label("WinCoins", puzzle.winScreen, string.Empty);
        // Only normalPuzzle mode gets a PuzzleUIController with life and step labels; plain puzzle
        // mode has no in-game counters.
        if (mode != GameManager.GameMode.normalPuzzle)
            return;
        PuzzleUIController ui = app.AddComponent<PuzzleUIController>();
        ui.textLifes = Label("Lifes", null, string.Empty);
        ui.textSteps = Label("Steps", null, string.Empty);
        ui.tweenStepsBG = Tween<TweenScale>(Sprite("StepsBG", null, "steps_bg").gameObject);
        ui.tweenSStepsText = Tween<TweenScale>(ui.textSteps.gameObject);
    }

    /// <summary>
    /// The cube root sits at y = 0.5, carries the Rigidbody and ActionCube, and holds Collider and
    /// Model children, with Eyes under Model.
    /// </summary>
    public static ActionCube Cube(string name, ActionCube.CubeType type, GameObject parent, float x, float z, Color color)
    {
        GameObject go = Make(name, parent, null, x, 0.5f, z);
        go.AddComponent<Rigidbody>();
        ActionCube cube = go.AddComponent<ActionCube>();
        cube.currentType = type;
        cube.myCollider = Make("Collider", go).AddComponent<Collider>().transform;
        cube.myModel = Make("Model", go);
        // The passed colour goes only on the model's material, while ColorizeCube below gets
        // ActionCube.colorNormal.
        cube.myModel.AddComponent<Renderer>().material.color = color;
        cube.cubeEyes = Make("Eyes", cube.myModel);
        cube.cubeEyes.AddComponent<Renderer>();
        ColorizeCube colorize = go.AddComponent<ColorizeCube>();
        colorize.cubeEyes = cube.cubeEyes;
        colorize.color = ActionCube.colorNormal;
        return cube;
    }

    private static void Goal(string name, float x, float z)
    {
        // Goals are triggers tagged GoalCube, and their Stars child is handed to GoalCube.
        GameObject go = Make(name, null, "GoalCube", x, 0.5f, z);
        go.AddComponent<Collider>().isTrigger = true;
        go.AddComponent<Renderer>();
        go.AddComponent<GoalCube>().stars = Make("Stars", go);
    }

    /// <summary>
    /// Walls are one unit high, centred at y = 0.5, and scaled in x and z only, so width and depth
    /// are cell counts.
    /// </summary>
    private static void Wall(float x, float z, float width, float depth)
    {
        GameObject wall = Make("Wall", null, null, x, 0.5f, z);
        wall.transform.localScale = new Vector3(width, 1f, depth);
        wall.AddComponent<Collider>();
    }

    /// <summary>
    /// Floors are centred at y = -0.5 with height 1, so their top face is at y = 0.
    /// </summary>
    private static void Floor(float x, float z, float width, float depth)
    {
        GameObject floor = Make("Floor", null, null, x, -0.5f, z);
        floor.transform.localScale = new Vector3(width, 1f, depth);
        floor.AddComponent<Collider>();
    }

    private static void Sounds()
    {
        // Effects play on this object's AudioSource and music on a separate child source.
        GameObject go = Make("SoundManager", null, "SoundManager");
        go.AddComponent<AudioSource>();
        SoundManager sounds = go.AddComponent<SoundManager>();
        sounds.clips = CLIPS.Select(clip => new AudioClip(clip)).ToArray();
        sounds.musicSource = Make("Music", go).AddComponent<AudioSource>();
    }

    private static Camera MainCamera()
    {
        // The camera is tagged MainCamera because Host's Tap, Swipe and Point reach it through
        // Camera.main. It stands at (5.5, 15, 3) in every scene that creates one.
        return Make("Camera", null, "MainCamera", 5.5f, 15f, 3f).AddComponent<Camera>();
    }

    private static GameObject Make(string name, GameObject parent = null, string tag = null, float x = 0f, float y = 0f, float z = 0f)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.parent = parent.transform;
        // A null tag leaves the object's default tag in place.
        if (tag != null)
            go.tag = tag;
        // Position is set after parenting, so x, y and z are offsets from the parent, or world
        // coordinates when there is none.
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    private static GameObject Panel(string name, GameObject parent, bool active)
    {
        GameObject go = Make(name, parent);
        // A panel created inactive also hides every child added later, so those children are out
        // of Host.Find's reach.
        go.SetActive(active);
        return go;
    }

    private static GameObject Button(string name, GameObject parent)
    {
        GameObject go = Make(name, parent);
        // The button's sprite name copies the object name; callers that need another image change
        // it afterwards.
        go.AddComponent<UISprite>().spriteName = name;
        go.AddComponent<UIButton>();
        return go;
    }

    /// <summary>
    /// The out sprite is the UISprite that Button added, handed back so option toggles can change
    /// its image.
    /// </summary>
    private static GameObject Button(string name, GameObject parent, out UISprite sprite)
    {
        GameObject go = Button(name, parent);
        sprite = go.GetComponent<UISprite>();
        return go;
    }

    private static GameObject Arrow(string name)
    {
        // Tutorial arrows are top-level sprites that start hidden.
        GameObject go = Sprite(name, null, "arrow").gameObject;
        go.SetActive(false);
        return go;
    }

    private static UILabel Label(string name, GameObject parent, string text)
    {
        UILabel label = Make(name, parent).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    private static UISprite Sprite(string name, GameObject parent, string sprite)
    {
        UISprite widget = Make(name, parent).AddComponent<UISprite>();
        widget.spriteName = sprite;
        return widget;
    }

    /// <summary>
    /// A tween waits, disabled, until the game plays it.
    /// </summary>
    private static T Tween<T>(GameObject go) where T : UITweener, new()
    {
        T tween = go.AddComponent<T>();
        // Every tween is given one second and left disabled; enabling it is up to the game.
        tween.duration = 1f;
        tween.enabled = false;
        return tween;
    }
}
