/*
 * Runs one game scene. Awake reads sound and control settings from PlayerPrefs and, depending on
 * currentMode, finds the sound manager, controller, UI component, puzzle and action cubes by tag.
 * Start loads the saved steps and lives and shows them. Update turns the first touch into cube
 * moves: a quick swipe in the puzzle modes, or a drag away from the picked cube and a release in
 * normal mode. Callers report progress through countStep, CheckKilled, ResultGame and the puzzle
 * result methods, which save steps, lives and level to PlayerPrefs and load another scene after a
 * delay; touch state between frames is kept in isTouching, cube and slideDirection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    private SoundManager soundManager;

    private GameUIController gameUI;
    private PuzzleUIController puzzleUI;

    /// <summary>
    /// Filled only in normal mode, in the child order of the object tagged ActionCubes; CheckKilled
    /// and ResultGame walk it.
    /// </summary>
    private ActionCube[] cubes;
    private int level;
    /// <summary>
    /// steps starts from the saved value in loadData and is what the UI shows, while curr_steps
    /// starts at zero on each scene load; countStep raises both together and saveData writes both.
    /// </summary>
    private int steps;
    private int curr_steps;

    /// <summary>
    /// The initializer only holds until Start, where loadData replaces it with the saved value,
    /// which is 0 if the key was never written.
    /// </summary>
    private int lifes = 10;
    /// <summary>
    /// Set on the component rather than in code; Awake, Update and most result and save methods
    /// branch on it.
    /// </summary>
    public GameMode currentMode;

    private Puzzle puzzle;
    private Controller controller;

    private bool isPaused;

    public Controls currentControls;

    public enum GameMode
    {
        normal,
        puzzle,
        normalPuzzle = 3
    }

    public enum Controls
    {
        slide,
        tab
    }

    private int countGoals;

    private void Awake()
    {
        // A stored value of 1 selects tap controls; any other value, including a missing key,
        // selects sliding.
        currentControls = PlayerPrefs.GetInt("controls") == 1 ? Controls.tab : Controls.slide;
        soundManager = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManager>();
        // A stored 1 turns sound off; the music setting on the next line follows the same rule.
        soundManager.SetNoSound(PlayerPrefs.GetInt("effects") == 1 ? true : false);
        soundManager.SetNoMusic(PlayerPrefs.GetInt("music") == 1 ? true : false);
        if (currentMode == GameMode.normal)
        {
            //Get cubes
            Transform theCubes = GameObject.FindGameObjectWithTag("ActionCubes").transform;
            // Cubes are gathered from the direct children of the ActionCubes object, so a cube
            // nested deeper is not picked up.
            ArrayList tempCubes = new ArrayList();

            foreach (Transform cube in theCubes)
            {
                tempCubes.Add(cube.GetComponent<ActionCube>());
            }

            cubes = new ActionCube[tempCubes.Count];
            tempCubes.CopyTo(cubes);
        }

        if (currentMode == GameMode.normal || currentMode == GameMode.normalPuzzle)
        {
            //Get level
            level = PlayerPrefs.GetInt("level");
        }

        if (currentMode == GameMode.puzzle || currentMode == GameMode.normalPuzzle)
        {
            //Get puzzle
            puzzle = GameObject.FindGameObjectWithTag("Puzzle").GetComponent<Puzzle>();
        }

        //Get Controller
        controller = GameObject.FindGameObjectWithTag("Controller").GetComponent<Controller>();

        //Get GameUIController
        if (currentMode == GameMode.normalPuzzle)
        {
            // Only one of puzzleUI and gameUI is assigned, so methods that use gameUI rely on the
            // mode not being normalPuzzle.
            puzzleUI = this.gameObject.GetComponent<PuzzleUIController>(); 
        }
        else
        {
            gameUI = this.gameObject.GetComponent<GameUIController>();
        }

        // FindGameObjectsWithTag returns an empty array when nothing matches, so countGoals
        // becomes 0 and ResultGame then needs no finished cubes.
        GameObject[] g = GameObject.FindGameObjectsWithTag("GoalCube");
        if (g != null)
        {
            countGoals = g.Length;
        }
    }

    private void Start()
    {
        // loadData pushes lives and steps to the UI component, so it must run after Awake has
        // fetched that component.
        loadData();

        // Touch raycasts use a Camera on this object if there is one, otherwise the scene's main
        // camera.
        if (GetComponent<Camera>())
        {
            mainCamera = GetComponent<Camera>();
        }
        else
        {
            mainCamera = Camera.main;
        }

        soundManager.Play("game_start", 0.5f);
    }

    private bool isTouching;
    private Camera mainCamera;

    private ActionCube cube;

    private float tempAngle;
    private float tempDistance;

    /// <summary>
    /// Started on the first frame of a touch, it raycasts up to 100 units from the touch point and
    /// runs to completion before its first yield. So when the hit object is named ActionCube or
    /// ActionCube_Metal and is not finished, cube is already set, highlighted and voiced by the
    /// next Update. A finished cube leaves cube null, and later frames of that touch then do
    /// nothing.
    /// </summary>
    private IEnumerator Checken(Vector2 position)
    {
        RaycastHit hit;

        if (Physics.Raycast(mainCamera.ScreenPointToRay(position), out hit, 100.0f))
        {
            if (hit.transform.name.Equals("ActionCube") || hit.transform.name.Equals("ActionCube_Metal"))
            {
                cube = hit.transform.GetComponent<ActionCube>();
                if (cube.IsFinished())
                {
                    cube = null;
                    yield break;
                }
                cube.ColorizeEyes(ActionCube.colorHighlight);
                soundManager.Play("go_forward", 1f);
            }
        }
        else
        {
            yield return null;
        }
    }

    /// <summary>
    /// Unit axis vector picked while dragging in normal mode; zero means no move has been chosen
    /// yet.
    /// </summary>
    private Vector3 slideDirection = Vector3.zero;
    /// <summary>
    /// Normal-mode touches are handled only while this is true; when it turns false during a drag,
    /// the reset branch in Update ends the drag.
    /// </summary>
    private bool touchReady = true;

    public void SetTouchReady(bool touchReady)
    {
        this.touchReady = touchReady;
    }

    private Vector3 touchCubeDiff = Vector3.zero;

    /// <summary>
    /// Threshold for CheckKilled: this many dead cubes starts the UI warning, and one more reloads
    /// the level.
    /// </summary>
    public int numberOfKilled = 1;

    //Input control
    private void Update()
    {
        // Tap controls skip all touch handling here, as does pause.
        if (isPaused || currentControls == Controls.tab)
        {
            return;
        }

        if (currentMode == GameMode.puzzle || currentMode == GameMode.normalPuzzle)
        {
            // isSolving is set by SolvePuzzle and is not cleared anywhere in this class, so input
            // stays blocked after an automatic solve.
            if (isSolving)
            {
                return;
            }

            if (Input.touchCount > 0)
            {
                //Get touch
                if (Input.GetTouch(0).phase != TouchPhase.Ended)
                {
                    // The first frame of a touch only picks the cube; later frames read the swipe.
                    if (!isTouching)
                    {
                        isTouching = true;
                        StartCoroutine(Checken(Input.GetTouch(0).position));
                    }
                    else
                    {
                        if (cube != null)
                        {
                            // The per-frame finger movement must exceed 4 pixels, and x is checked
                            // first. For example, a delta of (6, 10) moves the cube along +x even
                            // though y is larger; screen x maps to world x and screen y to world
                            // z.
                            if (Mathf.Abs(Input.GetTouch(0).deltaPosition.x) > 4)
                            {
                                //horisontal slide
                                if (Input.GetTouch(0).deltaPosition.x > 0)
                                {
                                    cube.Perform(new Vector3(1, 0, 0));
                                }
                                else
                                {
                                    cube.Perform(new Vector3(-1, 0, 0));
                                }

                                // Clearing cube limits each touch to one move; lifting the finger
                                // and touching again picks a cube anew.
                                cube = null;
                            }
                            else if (Mathf.Abs(Input.GetTouch(0).deltaPosition.y) > 4)
                            {
                                //vertical slide
                                if (Input.GetTouch(0).deltaPosition.y > 0)
                                {
                                    cube.Perform(new Vector3(0, 0, 1));
                                }
                                else
                                {
                                    cube.Perform(new Vector3(0, 0, -1));
                                }

                                cube = null;
                            }
                        }
                    }
                }
                else
                {
                    // When the touch ends, or when there is no touch, both fields reset so the
                    // next touch starts with a new raycast.
                    isTouching = false;
                    cube = null;
                }
            }
            else
            {
                isTouching = false;
                cube = null;
            }
        }
        else
        {
            if (currentMode == GameMode.normal) //robit hrac
            {
                if (Input.touchCount > 0 && touchReady)
                {
                    //Get touch
                    if (Input.GetTouch(0).phase != TouchPhase.Ended)
                    {
                        if (!isTouching)
                        {
                            isTouching = true;
                            StartCoroutine(Checken(Input.GetTouch(0).position));
                        }
                        else
                        {
                            if (cube != null)
                            {
                                RaycastHit hit;

                                // While the finger is down, each frame raycasts again and measures
                                // the hit point against the picked cube's position.
                                if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.GetTouch(0).position), out hit, 100.0f))
                                {
                                    touchCubeDiff = hit.point - cube.transform.position;

                                    // tempDistance is the larger of |dx| and |dz|; below 0.6 the
                                    // drag counts as cancelled. Example: a difference of (0.3, 0,
                                    // 0.7) gives 0.7, which passes.
                                    tempDistance = Mathf.Abs(touchCubeDiff.x) > Mathf.Abs(touchCubeDiff.z) ? Mathf.Abs(touchCubeDiff.x) : Mathf.Abs(touchCubeDiff.z);
                                    if (tempDistance >= 0.6)
                                    {
                                        //shows in possible slides direction

                                        tempAngle = Vector3.Angle(Vector3.forward, touchCubeDiff);

                                        // The angle is measured from world +z and is unsigned,
                                        // from 0 to 180. Above 45 and up to 130 it counts as
                                        // horizontal, and the sign of x picks right or left;
                                        // otherwise the sign of z picks forward or backward.
                                        // Example: (0.3, 0, 0.7) gives about 23 degrees, so it
                                        // moves forward.
                                        if (tempAngle <= 130 && tempAngle > 45)
                                        {
                                            //touched in horizontal axis
                                            if (touchCubeDiff.x > 0)
                                            {
                                                slideDirection = new Vector3(1, 0, 0);

                                                // The controller is told the chosen direction by
                                                // name; every call to it is skipped when no
                                                // controller is set.
                                                if (controller != null)
                                                {
                                                    controller.AssignSlide(cube.gameObject, "right");
                                                }

                                                cube.ColorizeEyes(ActionCube.colorHighlight);
                                            }
                                            else
                                            {
                                                slideDirection = new Vector3(-1, 0, 0);

                                                if (controller != null)
                                                {
                                                    controller.AssignSlide(cube.gameObject, "left");
                                                }

                                                cube.ColorizeEyes(ActionCube.colorHighlight);
                                            }
                                        }
                                        else
                                        {
                                            //touched in vertical axis
                                            if (touchCubeDiff.z > 0)
                                            {
                                                slideDirection = new Vector3(0, 0, 1);

                                                if (controller != null)
                                                {
                                                    controller.AssignSlide(cube.gameObject, "forward");
                                                }

                                                cube.ColorizeEyes(ActionCube.colorHighlight);
                                            }
                                            else
                                            {
                                                slideDirection = new Vector3(0, 0, -1);

                                                if (controller != null)
                                                {
                                                    controller.AssignSlide(cube.gameObject, "backward");
                                                }

                                                cube.ColorizeEyes(ActionCube.colorHighlight);
                                            }
                                        }
                                    }
                                    //cancel highlight
                                    else
                                    {
                                        // Pulling the finger back within 0.6 clears the chosen
                                        // direction and the highlight, so releasing there moves
                                        // nothing.
                                        if (controller != null)
                                        {
                                            controller.Unassign();
                                        }

                                        slideDirection = Vector3.zero;
                                        cube.ColorizeEyes(ActionCube.colorNormal);
                                    }
                                }
                            }
                        }
                    }
                    //touch is up
                    else
                    {
                        if (isTouching)
                        {
                            if (controller != null)
                            {
                                controller.Unassign();
                            }

                            // On release, the cube moves only if a direction was chosen; the
                            // fields then reset for the next touch.
                            if (cube != null && slideDirection != Vector3.zero)
                            {

                                cube.Perform(slideDirection);
                                cube.ColorizeEyes(ActionCube.colorNormal);
                            }

                            isTouching = false;
                            cube = null;
                            slideDirection = Vector3.zero;
                        }
                    }

                }
                //some unexpected reset
                else
                {
                    // Reached when the touch disappears without an Ended phase or when touchReady
                    // turns false mid-drag. Unlike the release branch, Perform is called here even
                    // when slideDirection is still zero.
                    if (isTouching)
                    {
                        if (controller != null)
                        {
                            controller.Unassign();
                        }

                        if (cube != null)
                        {
                            cube.Perform(slideDirection);
                            cube.ColorizeEyes(ActionCube.colorNormal);
                        }


                        isTouching = false;
                        cube = null;
                        slideDirection = Vector3.zero;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each call raises both step counters and shows the total in whichever UI component the mode
    /// uses.
    /// </summary>
    public void countStep()
    {
        this.steps++;
        curr_steps++;
        if (currentMode == GameMode.normalPuzzle)
        {
            puzzleUI.RefreshSteps(this.steps + string.Empty, true);
        }
        else if (currentMode == GameMode.normal)
        {
            gameUI.RefreshSteps(this.steps + string.Empty, true);
        }

    }

    /// <summary>
    /// A scene whose name contains Level always counts as a game reload, whatever is passed in.
    /// </summary>
    public void ReloadLevel(bool game)
    {
        if (Application.loadedLevelName.Contains("Level"))
        {
            game = true;
        }

        if (game)
        {
            // A game reload costs one life and resets the coins setting to 0. Example: with 1 life
            // left, lifes becomes 0, dead is set to 1 and the Result scene loads after 0.8
            // seconds; with 3 lives it drops to 2 and the current scene reloads after 0.35
            // seconds.
            lifes--;

            PlayerPrefs.SetInt("coins", 0);

            if (lifes <= 0)
            {
                PlayerPrefs.SetInt("dead", 1);
                StartCoroutine(LoadLevel(0.8f, "Result"));
            }
            else
            {
                StartCoroutine(LoadLevel(0.35f, Application.loadedLevel));
                // The LoadLevel coroutine saves at once but loads only after its delay, so this
                // flag is written before the scene changes.
                PlayerPrefs.SetInt("LifesTween", 1);
            }
        }
        else
        {
            StartCoroutine(LoadLevel(0.1f, Application.loadedLevel));
        }
    }

    /// <summary>
    /// Reaching numberOfKilled dead cubes only starts the UI warning; one more triggers a reload.
    /// The checks run inside the loop on a running count, so a reload can start at any cube in the
    /// order; the loop ends there, so one event starts one reload.
    /// </summary>
    public void CheckKilled()
    {
        // The equality check runs on every pass, so once killed reaches numberOfKilled, each
        // following live cube calls StartRefreshAnimation again. Example with numberOfKilled 1 and
        // cubes dead, alive, alive: the warning starts three times and no reload happens.
        int killed = 0;

        foreach (ActionCube cube in cubes)
        {
            if (cube.getKilled())
            {
                killed++;
            }

            if (killed == numberOfKilled)
            {
                gameUI.StartRefreshAnimation();
            }
            else if (killed == numberOfKilled + 1)
            {
                StartCoroutine(KillLoad());
                break;
            }
        }
    }

    /// <summary>
    /// Waits half a second before the reload, which always counts as a game reload and so costs a
    /// life.
    /// </summary>
    private IEnumerator KillLoad()
    {
        yield return new WaitForSeconds(0.5f);

        ReloadLevel(true);
    }

    /// <summary>
    /// Called each time a goal is reached, it returns until the number of finished cubes reaches
    /// countGoals. Example: with 2 goals and 1 finished cube it does nothing; on the second it
    /// shows the completion info, saves and loads Result after 3 seconds.
    /// </summary>
    public void ResultGame()
    {
        int finished = 0;

        foreach (ActionCube cube in cubes)
        {
            if (cube.getFinished())
            {
                finished++;
            }
        }

        if (countGoals > finished)
        {
            return;
        }

        gameUI.infoComplete.SetActive(true);
        saveData();//save data to PlayerPrefs
        soundManager.Play("game_win", 1.0f);

        StartCoroutine(LoadLevel(3f, "Result"));
    }

    /// <summary>
    /// Unlike ResultGame, this checks no goal count and loads Result after 0.2 seconds.
    /// </summary>
    public void ResultGamePuzzle()
    {
        saveData();//save data to PlayerPrefs
        soundManager.Play("game_win", 1.0f);
        StartCoroutine(LoadLevel(0.2f, "Result"));
    }

    /// <summary>
    /// A win pauses input through isPaused, adds the coin reward at once and shows the win screen
    /// 2.6 seconds later.
    /// </summary>
    public void ResultPuzzle()
    {
        if (puzzle != null)
        {
            if (puzzle.CheckWin())
            {
                soundManager.Play("game_win_puzzle", 1.0f);
                isPaused = true;

                int coins = 0;
                // The reward depends on the scene name; for example, Puzzle_5 gives 10 coins, and
                // any name not listed gives 0.
                if (Application.loadedLevelName.Equals("Puzzle_0"))
                {
                    coins = 5;
                }
                else if (Application.loadedLevelName.Equals("Puzzle_1"))
                {
                    coins = 10;
                }
                else if (Application.loadedLevelName.Equals("Puzzle_2"))
                {
                    coins = 15;
                }
                else if (Application.loadedLevelName.Equals("Puzzle_3"))
                {
                    coins = 20;
                }
                else if (Application.loadedLevelName.Equals("Puzzle_4"))
                {
                    coins = 5;
                }
                else if (Application.loadedLevelName.Equals("Puzzle_5"))
                {
                    coins = 10;
                }
                else if (Application.loadedLevelName.Equals("Puzzle_6"))
                {
                    coins = 15;
                }
                else if (Application.loadedLevelName.Equals("Puzzle_7"))
                {
                    coins = 20;
                }

                StartCoroutine(AddCoins(coins));

                StartCoroutine(ShowPuzzleEnd(coins));
            }
        }
    }

    private IEnumerator ShowPuzzleEnd(int coins)
    {
        yield return new WaitForSeconds(2.6f);

        puzzle.ShowWinGUI(coins);
    }

    [HideInInspector]
    public bool isSolving;

    /// <summary>
    /// The isSolving guard makes repeated calls start the puzzle's solve only once, and the same
    /// flag blocks touch input in Update.
    /// </summary>
    public void SolvePuzzle()
    {
        if (!isSolving)
        {
            isSolving = true;
            puzzle.SolvePuzzle();
        }
    }

    public void ReturnToMenu()
    {
        if (currentMode == GameMode.normal || currentMode == GameMode.normalPuzzle)
        {
            PlayerPrefs.SetInt("coins", 0);
            saveData();

            // Example: a startups value of 7 gives 7 % 4 = 3, so showPDialog is set to 1; the menu
            // then loads without any delay.
            if (PlayerPrefs.GetInt("startups") % 4 == 3)
                PlayerPrefs.SetInt("showPDialog", 1);
        }

        Application.LoadLevel("Menu");
    }

    #region Load Level
    /// <summary>
    /// saveData runs before the first yield, so progress is stored as soon as the coroutine starts,
    /// even if the scene changes before the delay ends.
    /// </summary>
    private IEnumerator LoadLevel(float delay, int level)
    {
        if (currentMode == GameMode.normal || currentMode == GameMode.normalPuzzle)
        {
            saveData();
        }

        yield return new WaitForSeconds(delay);
        Application.LoadLevel(level);
    }

    /// <summary>
    /// Same as the overload above, but loads the scene by name instead of by build index.
    /// </summary>
    private IEnumerator LoadLevel(float delay, string level)
    {
        if (currentMode == GameMode.normal || currentMode == GameMode.normalPuzzle)
        {
            saveData();
        }

        yield return new WaitForSeconds(delay);
        Application.LoadLevel(level);
    }
    #endregion

    #region Getters
    public int getLevel()
    {
        return level;
    }

    public int getSteps()
    {
        return steps;
    }

    public int getLifes()
    {
        return lifes;
    }
    #endregion

    #region Save
    /// <summary>
    /// Writes the four progress keys only in the normal modes; in puzzle mode nothing is stored.
    /// </summary>
    public void saveData()
    {
        if (currentMode == GameMode.normal || currentMode == GameMode.normalPuzzle)
        {
            PlayerPrefs.SetInt("steps", steps);
            PlayerPrefs.SetInt("curr_steps", curr_steps);
            PlayerPrefs.SetInt("lifes", lifes);
            PlayerPrefs.SetInt("level", level);
        }
    }

    /// <summary>
    /// Clears the dead flag on every scene start and reads back steps and lives only; curr_steps is
    /// not read here, so it stays 0.
    /// </summary>
    private void loadData()
    {
        PlayerPrefs.SetInt("dead", 0);

        steps = PlayerPrefs.GetInt("steps");
        lifes = PlayerPrefs.GetInt("lifes");

        if (currentMode == GameMode.normalPuzzle)
        {
            // The false flag here differs from countStep, which passes true when showing a new
            // step total.
            puzzleUI.RefreshLifes(lifes + string.Empty);
            puzzleUI.RefreshSteps(steps + string.Empty, false);
        }
        else if (currentMode == GameMode.normal)
        {
            gameUI.RefreshLifes(lifes + string.Empty);
            gameUI.RefreshSteps(steps + string.Empty, false);
        }
    }
    #endregion

    #region Pause
    public bool IsPaused()
    {
        return isPaused;
    }

    /// <summary>
    /// While paused, Update ignores all touches; ResultPuzzle also sets this.
    /// </summary>
    public void SetPaused(bool isPaused)
    {
        this.isPaused = isPaused;
    }
    #endregion

    public void ChangeControls(Controls controls)
    {
        currentControls = controls;
    }

    public void CollectCoin()
    {
        StartCoroutine(AddCoins(1));
    }

    /// <summary>
    /// The coins key is updated before the first yield, so the total is stored as soon as
    /// StartCoroutine returns.
    /// </summary>
    private IEnumerator AddCoins(int coins)
    {
        PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") + coins);
        yield return null;
    }
}
