/*
 * Runs the main menu scene: it wires each menu button to a per-screen click handler that tells
 * buttons apart by GameObject name and switches screens by toggling GameObjects on and off.
 * Progress, purchases, options and hand-off flags between scenes are read from and written to
 * PlayerPrefs, so the menu state is rebuilt from those keys on every load. Awake runs first and
 * resets or bumps the stored keys and the graphics choice. Start then registers the listeners,
 * restores options, applies chapter and puzzle locks, and may jump straight to a highscore or
 * chapter view. The highscore list, the wall and posting use coroutines that share one request
 * lock.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using com.soomla.unity;
using com.soomla.unity.example;

public class MenuController : MonoBehaviour
{
	// NGUI GameObjects
	public GameObject overlay;
	
	// Main Screen
	public GameObject mainScreen;
	public GameObject mainScreenScrollable;
	public GameObject mainPuzzle;
	public GameObject mainNew;
	public GameObject mainContinue;
	public GameObject mainCredits;
	public GameObject mainQuit;
	public GameObject mainWall;
	public GameObject mainHighscore;
	public GameObject mainOptions;
	public GameObject mainShop;
	public UILabel mainCoins;
	public GameObject mainAd;
	
	// Puzzle Dialog
	public GameObject puzzleDialog;
	public GameObject puzzleDialogPlay;
	public GameObject puzzleDialogContinue;
	public UISprite puzzleDialogImage;
	public UILabel puzzleDialogLabel;
	/// <summary>
	/// Puzzle picked by ShowPuzzleDialog, 1 to 4; "PPlay" loads scene "Puzzle_" plus this value
	/// minus one.
	/// </summary>
	private int dialogPuzzle = 1;
	private bool dialogPuzzleBool = true;
	
	// Chapter Screen
	public GameObject chapterScreen;
	public GameObject chapterScrollable;
	public GameObject chapter1;
	public GameObject chapter2;
	public GameObject chapter3;
	public GameObject chapter4;
	public GameObject chapter5;
	public GameObject chapterLabel1;
	public GameObject chapterLabel2;
	public GameObject chapterLabel3;
	public GameObject chapterLabel4;
	public GameObject chapterLabel5;
	public GameObject chapterLabel1BG;
	public GameObject chapterLabel2BG;
	public GameObject chapterLabel3BG;
	public GameObject chapterLabel4BG;
	public GameObject chapterBack;
	
	// Puzzle Screen
	public GameObject puzzleScreen;
	public GameObject puzzleScrollable;
	public GameObject puzzle1;
	public GameObject puzzle2;
	public GameObject puzzle3;
	public GameObject puzzle4;
	public GameObject puzzle5;
	public GameObject puzzle6;
	public GameObject puzzle7;
	public GameObject puzzle8;
	public GameObject puzzleShop;
	public GameObject puzzleBack;
	
	// Options Screen
	public GameObject optionsScreen;
	public GameObject optionsBack;
	
	public GameObject optionsControls;
	public UISprite optionsControlsSprite;
	/// <summary>
	/// 0 or 1, stored as-is under "controls"; 1 shows the touch sprite, 0 the slide sprite.
	/// </summary>
	private int optionsControlsState;
	
	public GameObject optionsGraphics;
	public UISprite optionsGraphicsSprite;
	/// <summary>
	/// 0 high, 1 low, 2 middle; the "graphics" key holds this value plus one, so a stored 0 means
	/// no choice has been made yet.
	/// </summary>
	private int optionsGraphicsState;
	
	public GameObject optionsEffects;
	public UISprite optionsEffectsSprite;
	/// <summary>
	/// 0 means effects on, 1 means off; stored under "effects".
	/// </summary>
	private int optionsEffectsState;
	
	public GameObject optionsMusic;
	public UISprite optionsMusicSprite;
	/// <summary>
	/// 0 means music on, 1 means off; stored under "music".
	/// </summary>
	private int optionsMusicState;

	// Highscore Screen
	public GameObject highscoreScreen;
	public UIDraggablePanel highscoreScrollable;
	public GameObject highscoreBack;
	public GameObject highscoreNext;
	public GameObject highscorePrevious;
	public UILabel listPosition;
	public UILabel listName;
	public UILabel listChapter;
	public UILabel listLevel;
	public UILabel listSteps;
	/// <summary>
	/// Current highscore page, 1-based, with 20 entries per page; ShowHighscore can also set it
	/// from a stored header.
	/// </summary>
	private int listPage = 1;
	/// <summary>
	/// Page shown before the last page change, restored when the server returns an empty response.
	/// </summary>
	private int listPageTemp = 1;
	/// <summary>
	/// Set once a page arrives with fewer than 20 segments, which stops further paging forward.
	/// </summary>
	private bool isListEnd = false;
	public UILabel highscorePage;
	/// <summary>
	/// One lock shared by the highscore read, the wall read and the wall post, so only one of these
	/// requests runs at a time; each coroutine must clear it on every exit path or all three stay
	/// blocked.
	/// </summary>
	private bool blockRequest = false;
	
	// Wall Screen
	public GameObject wallScreen;
	public UIDraggablePanel wallScrollable;
	public GameObject wallBack;
	public GameObject wallWrite;
	public GameObject wallNext;
	public GameObject wallPrevious;
	public UILabel wallPageLabel;
	public UILabel wallLabel;
	/// <summary>
	/// Current wall page, 1-based, 10 posts per page; wallPageTemp holds the previous page for
	/// rollback on an empty response.
	/// </summary>
	private int wallPage = 1;
	private int wallPageTemp = 1;
	/// <summary>
	/// Set when a wall page holds fewer than 10 segments, which stops paging forward.
	/// </summary>
	private bool isWallEnd = false;
	/// <summary>
	/// Backgrounds and avatars are used as parallel arrays indexed by post position, and only the
	/// first 10 posts of a page get one.
	/// </summary>
	public Transform[] bgLabels;
	public Transform[] avatars;
	
	// Post Screen
	public GameObject postScreen;
	public GameObject postBack;
	public GameObject postSubmit;
	public UILabel postName;
	public UILabel postTitle;
	public UILabel postText;

	// Credits Screen
	public GameObject creditsScreen;
	public GameObject creditsReset;
	public GameObject creditsChapters;
	public GameObject creditsBack;
	
	// Social screen
	public GameObject socialScreen;
	public TweenPosition socialTween;
	/// <summary>
	/// Tracks whether the social tween has been played forward, so the next press on the background
	/// plays it back.
	/// </summary>
	private bool socialIsOpen;
	public GameObject socialButton;
	public GameObject socialFacebook;
	public GameObject socialGoogle;
	public GameObject socialTwitter;
	
	// Shop screen
	public GameObject shopScreen;
	
	// Sound manager script
	private SoundManager soundManager;
	
	// My helper script
	private MyHelper myHelper;
	
	/// <summary>
	/// Copy of the "no_ad" key read in Start; when it is 0 the Back handlers show the banner again.
	/// </summary>
	public int noAd = 0;
	/// <summary>
	/// Launch count before this launch, read in Awake; 0 on the first launch and after the keys are
	/// wiped.
	/// </summary>
	private int startups;
	
	public GameObject chapter3Shop;
	public GameObject chapter4Shop;
	
	// Camera
	public Camera myCamera;
	
    public GameObject socialObject;
    
    #region MainScreen
	/**
	 * Callback for pressing items in main menu.
	 */
	void onMainScreen(GameObject target)
	{	
		// Dispatch is by GameObject name, so a renamed button silently falls through to the
		// default case.
		switch(target.name)
		{
			case "1Puzzle":
				soundManager.Play("go_forward", 1f);
			
				mainScreen.SetActive(false);
				puzzleScreen.SetActive(true);
				break;
					
			case "2New":
				soundManager.Play("go_forward", 1f);
			
				mainScreen.SetActive(false);
				chapterScreen.SetActive(true);
				break;
			
			case "3Continue":
				soundManager.Play("go_forward", 1f);
		
				// An unset "lifes" key reads as 0, so a first Continue also resets steps, lifes to
				// 10 and level to 1, and sets chapter 1 when no chapter is stored.
				if(PlayerPrefs.GetInt("lifes") <= 0)
				{
					PlayerPrefs.SetInt("steps", 0);
					PlayerPrefs.SetInt("lifes", 10);
					PlayerPrefs.SetInt("level", 1);
				
					if(PlayerPrefs.GetInt("chapter") <= 0)
						PlayerPrefs.SetInt("chapter", 1);
				}
				
				myHelper.LoadContinue(0.1f);	
				break;			
			
			case "4Credits":
				soundManager.Play("go_forward", 1f);
			
				mainScreen.SetActive(false);
				overlay.SetActive(false);
				shopScreen.SetActive(false);
				if(mainAd != null) mainAd.SetActive(false);
			
				creditsScreen.SetActive(true);
				break;
			
			case "5Quit":
				myHelper.QuitApplication(0.1f);
				break;	
				
				// The highscore, options, wall and credits cases all hide the main screen,
				// overlay, shop and banner first; the banner may already be destroyed when ads are
				// removed, hence the null check.
				case "Highscore":
				soundManager.Play("go_forward", 1f);
			
				mainScreen.SetActive(false);
				overlay.SetActive(false);
				shopScreen.SetActive(false);
				if(mainAd != null) mainAd.SetActive(false);
			
				highscoreScreen.SetActive(true);
				// Loads whatever page listPage already holds, so coming back to this screen shows
				// the last viewed page.
				RefreshHighscore();
				break;	
				
			case "Options":
				soundManager.Play("go_forward", 1f);
			
				mainScreen.SetActive(false);
				overlay.SetActive(false);
				shopScreen.SetActive(false);
				if(mainAd != null) mainAd.SetActive(false);
			
				optionsScreen.SetActive(true);
				break;
				
			case "Wall":
				soundManager.Play("go_forward", 1f);
			
				mainScreen.SetActive(false);
				overlay.SetActive(false);
				shopScreen.SetActive(false);
				if(mainAd != null) mainAd.SetActive(false);
			
				wallScreen.SetActive(true);
				RefreshWall();
				break;	
				
			case "Shop":
				soundManager.Play("go_forward", 1f);
				 
				// Records which screen was open before the store so SetMenuVisibility can bring it
				// back; if none of the three is active, the previous stored value is kept.
				if(mainScreen.activeSelf)
					PlayerPrefs.SetInt("AfterShop", 0);
				else if(puzzleScreen.activeSelf)
					PlayerPrefs.SetInt("AfterShop", 1);
				else if(chapterScreen.activeSelf)
					PlayerPrefs.SetInt("AfterShop", 2);
				
				ShopController.OpenStore();
				break;
			
			case "PPlay":

				// The dialog showed the banner in ShowPuzzleDialog, so both dialog buttons hide it
				// again.
				GameObject.FindGameObjectWithTag("AdManager").GetComponent<AdManager>().HideBanner();
			
				// Dialog puzzles are numbered from 1 but scenes from 0; dialogPuzzle 3 loads
				// "Puzzle_2", the same scene as the third puzzle button.
				myHelper.LoadScene("Puzzle_" + (dialogPuzzle - 1), 0.1f);
			break;
			
			case "PContinue":

				GameObject.FindGameObjectWithTag("AdManager").GetComponent<AdManager>().HideBanner();
			
				// Returns to the main menu without re-showing the main banner object.
				puzzleDialog.SetActive(false);
				mainScreen.SetActive(true);
				overlay.SetActive(true);
				shopScreen.SetActive(true);
			break;
			
			default:
				break;
		}
	}
	
	void ShowPuzzleDialog(bool menu)
	{	
		// Clears the flag that made Start open this dialog, so it appears once per request.
		PlayerPrefs.SetInt("showPDialog", 0);
		dialogPuzzleBool = menu;
		
		mainScreen.SetActive(false);
		overlay.SetActive(false);
		shopScreen.SetActive(false);
		
		GameObject.FindGameObjectWithTag("AdManager").GetComponent<AdManager>().ShowBanner();
		
		// The integer overload excludes the upper bound, so the value lies in 1 to 4.
		dialogPuzzle = Random.Range(1, 5);
		if(dialogPuzzle > 4) dialogPuzzle = 4; 
		
		print(dialogPuzzle);
		// Picks the preview sprite; puzzle 2 shows the "puzzle6" sprite, the others their own
		// number, e.g. 3 gives "puzzle3".
		puzzleDialogImage.spriteName = "puzzle" + (dialogPuzzle == 2 ? 6 : dialogPuzzle);
		
		// When menu is false the label keeps the text set in the scene.
		if(menu)
			puzzleDialogLabel.text = "[fee76a]+ Get extra coins ![-]\n[b8f953]play the puzzle [-] [ffffff]- or continue menu[-]"; 
		
		puzzleDialog.SetActive(true);
	}
	
	public void updateCoins(string coins)
	{
		mainCoins.text = coins;
	}
	
	#endregion MainScreen
	
	#region ChapterScreen
	/**
	 * Callback for pressing items in chapter screen.
	 */
	void onChapterScreen(GameObject target)
	{	
		switch(target.name)
		{
			case "Chapter1":
				soundManager.Play("go_forward", 1f);
				beginNewChapter(1);
				break;
			
			case "Chapter2":
				soundManager.Play("go_forward", 1f);
				beginNewChapter(2);
				break;
			
			case "Chapter3":
				soundManager.Play("go_forward", 1f);
				// Chapter 3 counts as bought through the bundle, the all-in-one or the single
				// purchase; otherwise the press opens the store and records the chapter screen as
				// the one to return to.
				if(PlayerPrefs.GetInt("buyCh3Ch4")==0 && PlayerPrefs.GetInt("buyAll")==0 && PlayerPrefs.GetInt("buyCh3")==0){
				PlayerPrefs.SetInt("AfterShop", 2);
				chapterScreen.SetActive(false);
				ShopController.OpenStore();
				} else {
				beginNewChapter(3);
				}
			break;	
			
			case "Chapter4":
				soundManager.Play("go_forward", 1f);
				// Chapter 4 is only checked against the bundle and all-in-one flags here.
				if(PlayerPrefs.GetInt("buyCh3Ch4")==0 && PlayerPrefs.GetInt("buyAll")==0){
				PlayerPrefs.SetInt("AfterShop", 2);
				chapterScreen.SetActive(false);
				ShopController.OpenStore();
				} else {
				beginNewChapter(4);
				}
			break;		
			
			// Chapter 5 only plays the sound; DeActiveChaptersPuzzles keeps its button disabled.
			case "Chapter5":
				soundManager.Play("go_forward", 1f);
				break;
			
			case "Back":
				soundManager.Play("go_backward", 1f);
				
				chapterScreen.SetActive(false);
				mainScreen.SetActive(true);
				break;
			
			default:
				break;
		}
	}
	#endregion ChapterScreen
	
	#region PuzzleScreen
	/**
	 * Callback for pressing items in puzzle screen.
	 */
	void onPuzzleScreen(GameObject target)
	{	
		switch(target.name)
		{
			case "Puzzle1":
				soundManager.Play("go_forward", 1f);
				// Button PuzzleN loads scene Puzzle_(N-1).
				myHelper.LoadScene("Puzzle_0", 0.1f);
				break;
			
			case "Puzzle2":
				soundManager.Play("go_forward", 1f);
				myHelper.LoadScene("Puzzle_1", 0.1f);
				break;
		
			case "Puzzle3":
				soundManager.Play("go_forward", 1f);
				myHelper.LoadScene("Puzzle_2", 0.1f);
				break;
			
			case "Puzzle4":
				soundManager.Play("go_forward", 1f);
				myHelper.LoadScene("Puzzle_3", 0.1f);
				break;
				
			case "Puzzle5":
				soundManager.Play("go_forward", 1f);
				myHelper.LoadScene("Puzzle_4", 0.1f);
				break;
				
			case "Puzzle6":
				soundManager.Play("go_forward", 1f);
				myHelper.LoadScene("Puzzle_5", 0.1f);
				break;
				
			case "Puzzle7":
				soundManager.Play("go_forward", 1f);
				myHelper.LoadScene("Puzzle_6", 0.1f);
				break;
				
			case "Puzzle8":
				soundManager.Play("go_forward", 1f);
				myHelper.LoadScene("Puzzle_7", 0.1f);
				break;
			
			case "PuzzleShop":
				soundManager.Play("go_forward", 1f);
				// Value 1 makes SetMenuVisibility reopen the puzzle screen after the store.
				PlayerPrefs.SetInt("AfterShop", 1);
				puzzleScreen.SetActive(false);
				ShopController.OpenStore();
				break;	
					
			case "Back":
				soundManager.Play("go_backward", 1f);
				
				puzzleScreen.SetActive(false);
				mainScreen.SetActive(true);
				break;
				
			default:
				break;
		}
	}
	
	#endregion PuzzleScreen
	
	#region OptionScreen
	/**
	 * Callback for pressing items in options screen.
	 */
	void onOptionsScreen(GameObject target)
	{	
		switch(target.name)
		{
			case "BtnControls":
				soundManager.Play("go_forward", 1f);
				// Flips between 0 and 1; the new state is saved right away and read back in Start.
				optionsControlsState = optionsControlsState < 1 ? optionsControlsState + 1 : 0;
				SetControlsBtnState(optionsControlsState);
				PlayerPrefs.SetInt("controls", optionsControlsState);
				break;	
				
			case "BtnGraphics":
				soundManager.Play("go_forward", 1f);
				// Cycles 0, 1, 2, 0; SetGraphicsBtnState also changes the quality level.
				optionsGraphicsState = optionsGraphicsState < 2 ? optionsGraphicsState + 1 : 0;
				SetGraphicsBtnState(optionsGraphicsState);
				// Stored plus one so that 0 stays free to mean unset for Awake; state 2 is stored
				// as 3.
				PlayerPrefs.SetInt("graphics", optionsGraphicsState + 1);
				break;	
		
			case "BtnEffects":
				// No click is played before toggling; a click is played after unmuting, so it is
				// only heard when effects are switched on.
				optionsEffectsState = optionsEffectsState < 1 ? optionsEffectsState + 1 : 0;
				SetBtnOnOffState(optionsEffectsSprite, optionsEffectsState);
			
				switch(optionsEffectsState)
				{
					case 0:
						soundManager.SetNoSound(false);
						soundManager.Play("go_forward", 1f);
						break;
						
					case 1:
						soundManager.SetNoSound(true);
						break;
						
					default:
						break;
				}
				
				PlayerPrefs.SetInt("effects", optionsEffectsState);
				break;	
			
			case "BtnMusic":
				soundManager.Play("go_forward", 1f);
				// Flips between 0 (music on) and 1 (music off) and passes the choice to the sound
				// manager.
				optionsMusicState = optionsMusicState < 1 ? optionsMusicState + 1 : 0;
				SetBtnOnOffState(optionsMusicSprite, optionsMusicState);
			
				switch(optionsMusicState)
				{
					case 0:
						soundManager.SetNoMusic(false);
						break;
						
					case 1:
						soundManager.SetNoMusic(true);
						break;
						
					default:
						break;
				}

				PlayerPrefs.SetInt("music", optionsMusicState);
				break;	
			
			case "Back":
				soundManager.Play("go_backward", 1f);
				
				optionsScreen.SetActive(false);
				mainScreen.SetActive(true);
				overlay.SetActive(true);
				shopScreen.SetActive(true);
				// Back from options restores the main menu and shows the banner unless ads were
				// removed at start.
				if(noAd == 0) mainAd.SetActive(true);
				break;
			
			default:
				break;
		}
	}
	
	#endregion OptionScreen
	
	#region HighscoreScreen
	
	void RefreshHighscore()
	{
		// Ignores the press while any request holds the lock; the coroutine releases it when done.
		if(blockRequest) return;
		blockRequest = true;
		StartCoroutine(ReadHighscore());
	}
	
	IEnumerator ReadHighscore()
	{
		// The random value is sent as the nocache parameter and mixed into the hash, so each
		// request carries a different key.
		int random = Random.Range(1024, 8192);
		// The hashed string is the page number, then the app key, then the random value, joined as
		// text; the server side must join them in the same order.
		string appKey = MyHelper.Md5Sum(listPage + MyHelper.APP_KEY + random);
		string query =	  "?action=read" 
						+ "&ak=" + appKey
						+ "&page=" + listPage 
						+ "&nocache=" + random;
		
		// The request is awaited by yielding the WWW object, which resumes this coroutine once the
		// download finishes.
		WWW httpClient = new WWW("http://boxed.example/highscore_v3/" + query);
		yield return httpClient;
		string response = httpClient.text;
			
		// Process response
		if(response.Equals(string.Empty))
		{
			// An empty body is treated as no page: the previous page is restored, e.g. going from
			// page 2 to 3 with no data shows page 2 again.
			listPage = listPageTemp;
			highscorePage.text = listPage + string.Empty;
			blockRequest = false;
			yield break;
		}
		
		// Entries are separated by "##outer##" and fields inside an entry by "##inner##"; fields
		// are rank on page, name, chapter, level and steps.
		string[] data = Regex.Split(response, "##outer##");
		
		listPosition.text = string.Empty;
		listName.text = string.Empty;
		listChapter.text = string.Empty;
		listLevel.text = string.Empty;
		listSteps.text = string.Empty;
		
		int counter = 0;
		string strPosition = string.Empty;
		int place = 0;
		
		foreach(string line in data)
		{	
			string[] fields = Regex.Split(line, "##inner##");
			
			if(fields.Length >= 4)
			{
				// Turns the rank on the page into an overall place, e.g. rank 5 on page 3 gives 5
				// + 20 * 2 = 45.
				place = int.Parse(fields[0]) + 20 * (listPage - 1);
				
				// Places 1 to 3 get a marker text instead of a number; every other place is
				// written as the number and a dot.
				switch(place)
				{
					case 1:
						strPosition = (counter == 0 ? string.Empty : "\n") + "#1#";
						break;
						
					case 2:
						strPosition = (counter == 0 ? string.Empty : "\n") + "#2#";
						break;
						
					case 3:
						strPosition = (counter == 0 ? string.Empty : "\n") + "#3#";
						break;
						
					default:
						strPosition = (counter == 0 ? string.Empty : "\n") + place + ".";
						break;
				}
				
				listPosition.text += strPosition;
				
				// Unknown or empty names are shown as a dash pair; "Unknown" is also what
				// InsertPost stores when no name is entered.
				if(fields[1].Equals("Unknown") || fields[1].Equals(string.Empty))
					fields[1] = "-   -";
				
				listName.text 		+= (counter == 0 ? string.Empty : "\n") + NGUITools.StripSymbols(fields[1]);
				listChapter.text 	+= (counter == 0 ? string.Empty : "\n") + "C" + fields[2];
				listLevel.text 		+= (counter == 0 ? string.Empty : "\n") + fields[3] + "/10";
				listSteps.text 		+= (counter == 0 ? string.Empty : "\n") + fields[4];
			}
			
			// Counts every split segment, including ones with too few fields, and the first
			// appended row gets no leading newline.
			counter ++;
		}
		
		// Scrolls the list back to its top after the labels were rebuilt.
		highscoreScrollable.ResetPosition();
		
		// A page of 20 segments allows paging on; fewer, e.g. 7, marks the end of the list.
		if(counter < 20) isListEnd = true;
		blockRequest = false;
	}
	
	/**
	 * Callback for pressing items in highscore screen.
	 */
	void onHighscoreScreen(GameObject target)
	{	
		switch(target.name)
		{				
			case "Back":
				soundManager.Play("go_backward", 1f);
				
				highscoreScreen.SetActive(false);
				
				listPosition.text = string.Empty;		
				listName.text = string.Empty;
				listSteps.text = string.Empty;
				listChapter.text = string.Empty;
				listLevel.text = string.Empty;	
				
				// A chapter set by the level scenes sends Back to that chapter on the chapter
				// screen, and the key is cleared so this happens only once.
				if(PlayerPrefs.GetInt("presentChapter") > 0)
				{
					overlay.SetActive(true);
					shopScreen.SetActive(true);
					if(noAd == 0) mainAd.SetActive(true);
				
					ShowAndScrollToChapter(PlayerPrefs.GetInt("presentChapter"));
					PlayerPrefs.SetInt("presentChapter", 0);
				}
				else
				{
					mainScreen.SetActive(true);
					overlay.SetActive(true);
					shopScreen.SetActive(true);
					if(noAd == 0) mainAd.SetActive(true);
				}
				break;
				
			case "NextHighscore":
				soundManager.Play("go_forward", 1f);
				
				// This button moves toward page 1 and does nothing on page 1 or while a request
				// runs; the sound is still played before the check.
				if(listPage == 1 || blockRequest) return;
				
				listPageTemp = listPage;
				listPage -= 1;
				highscorePage.text = listPage + string.Empty;
				isListEnd = false;
				
				RefreshHighscore();
				break;
				
			case "PreviousHighscore":
				soundManager.Play("go_backward", 1f);
				
				// This button moves to the next higher page unless the last page read was short.
				if(isListEnd || blockRequest) return;
				
				listPageTemp = listPage;
				listPage += 1;
				highscorePage.text = listPage + string.Empty;
				
				RefreshHighscore();
				break;
			
			default:
				break;
		}
	}

	#endregion HighscoreScreen

	#region WallScreen
	
	void onWallScreen(GameObject target)
	{	
		switch(target.name)
		{				
			case "Back":
				soundManager.Play("go_backward", 1f);
				wallScreen.SetActive(false);
				mainScreen.SetActive(true);
				overlay.SetActive(true);
				shopScreen.SetActive(true);
				if(noAd == 0) mainAd.SetActive(true);
				break;
			
			case "Write":
				soundManager.Play("go_backward", 1f);
				wallScreen.SetActive(false);
				postScreen.SetActive(true);
				break;
			
			case "NextWall":
				soundManager.Play("go_backward", 1f);
				
				// Same paging rules as the highscore list, with this button moving toward page 1.
				if(wallPage == 1 || blockRequest) return;
				
				wallPageTemp = wallPage;
				wallPage -= 1;
				wallPageLabel.text = wallPage + string.Empty;
				isWallEnd = false;
				
				RefreshWall();
				break;
				
			case "PreviousWall":
				soundManager.Play("go_forward", 1f);
				
				if(isWallEnd || blockRequest) return;
				
				wallPageTemp = wallPage;
				wallPage += 1;
				wallPageLabel.text = wallPage + string.Empty;
				
				RefreshWall();
				break;
				
			default:
				break;
		}
	}
	
	void RefreshWall()
	{
		// Shares the highscore lock, so a wall read cannot start while a highscore read or post is
		// running.
		if(blockRequest) return;
		blockRequest = true;
		StartCoroutine(ReadWall());
	}
	
	IEnumerator ReadWall()
	{
		int random = Random.Range(1024, 8192);
		// Hashes the wall page, app key and random value in that order, like the highscore read.
		string appKey = MyHelper.Md5Sum(wallPage + MyHelper.APP_KEY + random);
		string query =	  "?action=read" 
						+ "&ak=" + appKey
						+ "&page=" + wallPage 
						+ "&nocache=" + random;
		
		WWW httpClient = new WWW("http://boxed.example/wall/" + query);
		yield return httpClient;
		string response = httpClient.text;
		
		// Process response
		if(response.Equals(string.Empty))
		{
			wallPage = wallPageTemp;
			wallPageLabel.text = wallPage + string.Empty;
			blockRequest = false;
			yield break;
		}
		
		string[] data = Regex.Split(response, "##outer##");
		
		// All posts of a page are written into this one label; the backgrounds and avatars are
		// placed next to it.
		wallLabel.text = string.Empty;
		
		int counter = 0;
		
		string postedOn = string.Empty;
		
		// Hides every background and avatar first so slots left over from a longer previous page
		// do not stay visible.
		foreach(Transform bgLabel in bgLabels)
			bgLabel.gameObject.SetActive(false);
		
		foreach(Transform avatar in avatars)
			avatar.gameObject.SetActive(false);
		
		foreach(string line in data)
		{	
			string[] fields = Regex.Split(line, "##inner##");
			
			if(fields.Length >= 4)
			{
				// Only the first 10 posts get a background and avatar slot.
				if(counter < 10)
				{
					// Position is taken from the label bounds before this post is appended, so
					// each background sits at the current bottom of the text; a half-height of 3
					// gives y = 3 * -40 - 4.5 = -124.5.
					bgLabels[counter].localPosition = new Vector3(175, NGUIMath.CalculateRelativeWidgetBounds(wallLabel.transform).extents.y * -40 - 4.5f, 1f);
					bgLabels[counter].gameObject.SetActive(true);
					
					avatars[counter].localPosition = new Vector3(25, NGUIMath.CalculateRelativeWidgetBounds(wallLabel.transform).extents.y * -40 - 5f, 1f);
					avatars[counter].gameObject.SetActive(true);
				}
				
				// The posted value is split at the first space into date and time, then the date
				// at dashes; the date parts are written in reverse order with dots, and the time
				// follows in another colour.
				string[] parts = fields[4].Split(new char[]{' '});
				postedOn = parts[1];
				parts = parts[0].Split(new char[]{'-'});
				postedOn = "[-][f8b27a]" + parts[2] + "." + parts[1] + "." + parts[0] + "[-] [d8be9d]" + postedOn;
				
				string author = string.Empty;
				// The admin author name gets a fixed coloured team name and the admin icon; every
				// other name is stripped of NGUI colour codes and gets the user icon.
				if(fields[1].Equals("team_admin"))
				{
					author = "[b1ee2f]Team Boxed[-]";
					avatars[counter].GetComponent<UISprite>().spriteName = "admin_icon";
				}
				else
				{
					author = NGUITools.StripSymbols(fields[1]);
					avatars[counter].GetComponent<UISprite>().spriteName = "user_icon";
				}
					
				// Each post is indented author line, posted-on line, title in grey and body text,
				// with blank lines between; title and body are also stripped of NGUI colour codes.
				wallLabel.text += "         " + author 
								+ "\n         [d8be9d]posted on "+ postedOn + "[-]" 
								+ "\n\n[bfbfbf]" + NGUITools.StripSymbols(fields[2]) + "[-]"
								+ "\n\n" + NGUITools.StripSymbols(fields[3]) + "\n\n"; 
			}
			
			counter ++;
		}
		
		wallScrollable.ResetPosition();
		
		// Fewer than 10 segments marks the last wall page.
		if(counter < 10) isWallEnd = true;
		blockRequest = false;
	}
	
	void onPostScreen(GameObject target)
	{	
		switch(target.name)
		{
			case "Back":
				soundManager.Play("go_backward", 1f);
				
				postScreen.SetActive(false);
				wallScreen.SetActive(true);
				break;
		
			case "Post":
				soundManager.Play("go_backward", 1f);
				
				// Post shares the request lock, so repeated presses while a request runs are
				// ignored.
				if(blockRequest) return;
				blockRequest = true;
				StartCoroutine(InsertPost());
				break;
		
			default:
				break;
		}
	}
	
	IEnumerator InsertPost()
	{
		// Titles still holding the default text, empty or the prompt text stop the post and show a
		// prompt; the lock is released before leaving.
		if(postTitle.text.Equals("title") || postTitle.text.Equals(string.Empty) || postTitle.text.Equals("Insert a title"))
		{
			postTitle.text = "Insert a title";
			blockRequest = false;
			yield break;
		}
		else if(postText.text.Equals("Your text") || postText.text.Equals(string.Empty) || postText.text.Equals("Insert a text"))
		{
			postText.text = "Insert a text";
			blockRequest = false;
			yield break;
		}
		// A missing name is sent as "Unknown", which the highscore list also treats as no name.
		if(postName.text.Equals("Name") || postName.text.Equals(string.Empty))
			postName.text = "Unknown";
		
		int random = Random.Range(1024, 8192);
		// Here the order is random value, name, then app key, unlike the read requests.
		string appKey = MyHelper.Md5Sum(random + postName.text + MyHelper.APP_KEY);
		// Name, title and text are URL-escaped so spaces and symbols survive the query string.
		string query =	  "?action=write" 
						+ "&ak=" + appKey
						+ "&nocache=" + random
						+ "&name=" + WWW.EscapeURL(postName.text)
						+ "&title=" + WWW.EscapeURL(postTitle.text)
						+ "&text=" + WWW.EscapeURL(postText.text);
		
		WWW httpClient = new WWW("http://boxed.example/wall/" + query);
		yield return httpClient;
		
		// A failed request keeps the post screen and its text, so the post can be sent again.
		if(httpClient.error != null)
		{
			blockRequest = false;
			yield break;
		}
		
		// Starts the wall read directly rather than through RefreshWall, because the lock is still
		// held at this point; it is released only at the end of this coroutine.
		StartCoroutine(ReadWall());
		wallScreen.SetActive(true);
		postScreen.SetActive(false);
		// The name is saved so Start can prefill the name field on the next visit.
		PlayerPrefs.SetString("user_name", postName.text);
		
		// Restores the default texts, which the validation above treats as empty.
		postTitle.text = "title";
		postText.text = "Your text";
		
		blockRequest = false;
	}

	#endregion WallScreen
	
	#region CreditsScreen
	/**
	 * Callback for pressing items in credits screen.
	 */
	void onCreditsScreen(GameObject target)
	{	
		switch(target.name)
		{			
			case "Back":
				soundManager.Play("go_backward", 1f);
				
				creditsScreen.SetActive(false);
				mainScreen.SetActive(true);
				overlay.SetActive(true);
				shopScreen.SetActive(true);
			
				if(noAd == 0) mainAd.SetActive(true);
				break;
			
			case "GetCoins":
				soundManager.Play("go_backward", 1f);
				ShopController.GiveCoins();
				break;
				
			case "ResetGame":
				soundManager.Play("go_backward", 1f);
				
				// Deleting every key also clears the update flag and the launch count, so the next
				// Awake wipes once more and the next launch runs the first-start path.
				PlayerPrefs.DeleteAll();
				DeActiveChaptersPuzzles();
				// Takes one unit of each purchasable good back from the store inventory, so a
				// reset also removes bought chapters, the puzzle pack and ad removal.
				StoreInventory.TakeItem(BoxedStore.CHAPTER_3_AND_4_BUNDLE_GOOD_ITEM_ID, 1);
				StoreInventory.TakeItem(BoxedStore.CHAPTER_3_SINGLE_GOOD_ITEM_ID, 1);
				StoreInventory.TakeItem(BoxedStore.CHAPTER_4_SINGLE_GOOD_ITEM_ID, 1);
				StoreInventory.TakeItem(BoxedStore.NEW_PUZZLE_PACK_GOOD_ITEM_ID, 1);
				StoreInventory.TakeItem(BoxedStore.REMOVE_ADS_GOOD_ITEM_ID, 1);
				StoreInventory.TakeItem(BoxedStore.ALL_IN_ONE_GOOD_ITEM_ID, 1);
				// Coins are reset through the shop controller and the display is refreshed after
				// the wipe.
				ShopController.ResetCoins();
				ShopController.RefreshCoins();
				break;
			
			default:
				break;
		}
	}
	#endregion CreditsScreen
	
	#region SocialScreen
	void onSocialScreen(GameObject target)
	{
		switch(target.name)
		{
			case "SocialBG":
			
			soundManager.Play("go_backward", 1f);
			
			// Each press on the background plays the tween in the other direction; while the panel
			// is open the button's rotation and scale effects are disabled.
			if(!socialIsOpen)
			{
				socialIsOpen = true;
				socialTween.Play(true);
				socialButton.GetComponent<UIButtonRotation>().enabled = false;
				socialButton.GetComponent<UIButtonScale>().enabled = false;
			}
			else
			{
				socialIsOpen = false;
				socialTween.Play(false);
				socialButton.GetComponent<UIButtonRotation>().enabled = true;
				socialButton.GetComponent<UIButtonScale>().enabled = true;
			}
				break;
				
			case "Twitter":
			soundManager.Play("go_forward", 1f);
			// The other social buttons open external pages through Application.OpenURL.
			Application.OpenURL("https://twitter.com/example_game");
				break;
				
			case "Google":
			soundManager.Play("go_forward", 1f);
			Application.OpenURL("https://plus.google.com/000000000000000000000");
				break;
				
			case "Facebook":
			soundManager.Play("go_forward", 1f);
			Application.OpenURL("http://www.facebook.com/example.game");
				break;	
		
			default:
				break;
		}
	}
	
	#endregion SocialScreen
	
	void Start()
	{
		// Runs before anything else so button positions are fixed for narrow screens before
		// screens are shown.
		Setup4to3();
		
		// Read once here; later changes to the key are picked up by DeActiveChaptersPuzzles and
		// SetMenuVisibility, which read the key again.
		noAd = PlayerPrefs.GetInt("no_ad");
		// Sound & myHelper
		soundManager = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManager>();
		// MyHelper must sit on the same GameObject as this script.
		myHelper = gameObject.GetComponent<MyHelper>();
		
		#region initMainScreen
		// init menu asset
		UIEventListener.Get(mainPuzzle).onClick += onMainScreen;
		// All main-menu buttons, and the two dialog buttons below, share onMainScreen.
		UIEventListener.Get(mainNew).onClick += onMainScreen;
		UIEventListener.Get(mainContinue).onClick += onMainScreen;
		UIEventListener.Get(mainCredits).onClick += onMainScreen;
		UIEventListener.Get(mainQuit).onClick += onMainScreen;
		UIEventListener.Get(mainWall).onClick += onMainScreen;
		UIEventListener.Get(mainHighscore).onClick += onMainScreen;
		UIEventListener.Get(mainOptions).onClick += onMainScreen;
		UIEventListener.Get(mainShop).onClick += onMainScreen;
		
		// Puzzle Dialog
		UIEventListener.Get(puzzleDialogContinue).onClick += onMainScreen;
		UIEventListener.Get(puzzleDialogPlay).onClick += onMainScreen;
		#endregion initMainScreen
		
		#region initChapterScreen
		// init chapter select asset
		UIEventListener.Get(chapter1).onClick += onChapterScreen;
		UIEventListener.Get(chapter2).onClick += onChapterScreen;
		UIEventListener.Get(chapter3).onClick += onChapterScreen;
		UIEventListener.Get(chapter4).onClick += onChapterScreen;
		UIEventListener.Get(chapter5).onClick += onChapterScreen;
		UIEventListener.Get(chapterBack).onClick += onChapterScreen;
		#endregion initChapterScreen
		
		#region initPuzzleScreen
		// init puzzle select asset
		UIEventListener.Get(puzzle1).onClick += onPuzzleScreen;
		UIEventListener.Get(puzzle2).onClick += onPuzzleScreen;
		UIEventListener.Get(puzzle3).onClick += onPuzzleScreen;
		UIEventListener.Get(puzzle4).onClick += onPuzzleScreen;
		UIEventListener.Get(puzzle5).onClick += onPuzzleScreen;
		UIEventListener.Get(puzzle6).onClick += onPuzzleScreen;
		UIEventListener.Get(puzzle7).onClick += onPuzzleScreen;
		UIEventListener.Get(puzzle8).onClick += onPuzzleScreen;
		UIEventListener.Get(puzzleShop).onClick += onPuzzleScreen;
		UIEventListener.Get(puzzleBack).onClick += onPuzzleScreen;
		#endregion initPuzzleScreen
		
		#region initOptionsScreen
		// init options asset
		UIEventListener.Get(optionsBack).onClick += onOptionsScreen;
		UIEventListener.Get(optionsControls).onClick += onOptionsScreen;
		UIEventListener.Get(optionsGraphics).onClick += onOptionsScreen;
		UIEventListener.Get(optionsEffects).onClick += onOptionsScreen;
		UIEventListener.Get(optionsMusic).onClick += onOptionsScreen;
		
		// Controls, effects and music are restored here; the graphics state is already restored in
		// Awake.
		optionsControlsState = PlayerPrefs.GetInt("controls");
		SetControlsBtnState(optionsControlsState);
		optionsEffectsState = PlayerPrefs.GetInt("effects");
		SetBtnOnOffState(optionsEffectsSprite, optionsEffectsState);
		optionsMusicState = PlayerPrefs.GetInt("music");
		SetBtnOnOffState(optionsMusicSprite, optionsMusicState);
		#endregion initOptionsScreen

		#region initHighscoreScreen
		// init highscore asset
		UIEventListener.Get(highscoreBack).onClick += onHighscoreScreen;
		UIEventListener.Get(highscoreNext).onClick += onHighscoreScreen;
		UIEventListener.Get(highscorePrevious).onClick += onHighscoreScreen;
		
		// init List
		highscorePage.text = listPage + string.Empty;
		#endregion initHighscoreScreen
		
		#region initWallScreen
		// init wall asset
		UIEventListener.Get(wallBack).onClick += onWallScreen;
		UIEventListener.Get(wallWrite).onClick += onWallScreen;
		UIEventListener.Get(wallNext).onClick += onWallScreen;
		UIEventListener.Get(wallPrevious).onClick += onWallScreen;

		// init List
		wallPageLabel.text = wallPage + string.Empty;
		#endregion initWallScreen
		
		#region initPostScreen
		// init posts
		postName.text = PlayerPrefs.GetString("user_name").Equals(string.Empty) ? "Name" : PlayerPrefs.GetString("user_name");
		UIEventListener.Get(postBack).onClick += onPostScreen;
		UIEventListener.Get(postSubmit).onClick += onPostScreen;
		#endregion initPostScreen
		
		#region initCreditsScreen
		// init credits screen
		UIEventListener.Get(creditsBack).onClick += onCreditsScreen;
		UIEventListener.Get(creditsChapters).onClick += onCreditsScreen;
		UIEventListener.Get(creditsReset).onClick += onCreditsScreen;
		#endregion initCreditsScreen
		
		#region initSocialScreen
		UIEventListener.Get(socialButton).onClick += onSocialScreen;
		UIEventListener.Get(socialFacebook).onClick += onSocialScreen;
		UIEventListener.Get(socialGoogle).onClick += onSocialScreen;
		UIEventListener.Get(socialTwitter).onClick += onSocialScreen;
		#endregion initSocialScreen
		
		// Highscore-submit
		if(PlayerPrefs.GetInt("presentChapter") > 0)
		{
			// Coming back from a chapter result resets steps and lifes to 10 before the highscore
			// or chapter view is shown.
			PlayerPrefs.SetInt("steps", 0);
			PlayerPrefs.SetInt("lifes", 10);
		}
			
		// play main music
		string[] music = new string[] { "music1", "music2", "music3", "music4" };		
		// The sound manager receives all four track names.
		soundManager.PlayMusic(music);

		// check if something is still locked
		DeActiveChaptersPuzzles();
		
		// Must run after the locks are applied, since it may open the chapter screen directly.
		ShowHighscore();
		
		// The shown total adds the displayed and the stored coin keys.
		int coins = PlayerPrefs.GetInt("coins_displayed") + PlayerPrefs.GetInt("coins");
		updateCoins(coins + string.Empty);
		
		ShopController.RefreshCoins();
		
		// On the first launch the banner is hidden and only shown after DelayAd's wait, and the
		// main menu slides in with a spring.
		if(startups == 0)
		{
			mainAd.SetActive(false);
			StartCoroutine(DelayAd());
			SpringPanel springPanel = mainScreenScrollable.gameObject.AddComponent("SpringPanel") as SpringPanel;
			// The spring moves the main scroll panel to x = 300 and keeps its current y.
			springPanel.target = new Vector3(300, mainScreenScrollable.transform.localPosition.y, 0f);
		}
		
		// Set elsewhere to request the puzzle dialog on the next menu load; ShowPuzzleDialog
		// clears it.
		if(PlayerPrefs.GetInt("showPDialog") == 1)
			ShowPuzzleDialog(true);
		
		// Analytics setup is delayed to a coroutine so it does not run inside Start itself.
		StartCoroutine(LoadGoogleAnalytics());
	}
	
	IEnumerator LoadGoogleAnalytics()
	{
	    // Waits one frame before checking the network.
	    yield return null;
		if(
		Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
		Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			GoogleAnalyticsHelper.Settings("UA-XXXXXXXX-X", "http://www.game.example");
			logEvent("game", "start", 1);
		}
	}
	
	/// <summary>
	/// Sends an event only while the device reports LAN or carrier data reachability; otherwise it
	/// does nothing.
	/// </summary>
	void logEvent(string category, string action, int value)
	{
		if(
		Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
		Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			GoogleAnalyticsHelper.LogEvent("GameStudio", "Boxed", category, action, value);
		}
	}
	
	void Awake()
	{
		// A missing update flag reads 0, so all keys are wiped once and the flag is set so later
		// launches keep their data.
		if(PlayerPrefs.GetInt("boxed_update3") == 0)
		{
			PlayerPrefs.DeleteAll();
			PlayerPrefs.SetInt("boxed_update3", 1);
		}
		
		// Reads the count before bumping it, so this.startups is 0 on the first launch while the
		// stored value already reads 1.
		this.startups = PlayerPrefs.GetInt("startups");
		PlayerPrefs.SetInt("startups", this.startups + 1);
	
		// With no stored graphics choice, the default follows the core count. 1 core gives stored
		// 2 (low); 2 cores give stored 3 (middle); more gives stored 1 (high).
		if(PlayerPrefs.GetInt("graphics") == 0)
		{
			if(SystemInfo.processorCount == 1)
			{
				PlayerPrefs.SetInt("graphics", 2);
				optionsGraphicsState = 1;
				SetGraphicsBtnState(1);
			}
			else if (SystemInfo.processorCount == 2)
			{
				PlayerPrefs.SetInt("graphics", 3);
				optionsGraphicsState = 2;
				SetGraphicsBtnState(2);
			}
			else
			{
				PlayerPrefs.SetInt("graphics", 1);
				SetGraphicsBtnState(0);
			}
		}
		else
		{
			// A stored 2 gives state 1 (low), 3 gives state 2 (middle), 1 gives state 0 (high).
			optionsGraphicsState = PlayerPrefs.GetInt("graphics") - 1;
			SetGraphicsBtnState(optionsGraphicsState);
		}
		
		// Keeps the screen from dimming while the game runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	IEnumerator DelayAd()
	{
		// Waits 12 seconds on the first launch before allowing the banner.
		yield return new WaitForSeconds(12f);
		
		// Only shows the banner if the player is still on the main screen after the wait.
		if(mainScreen.activeSelf)
			mainAd.SetActive(true);
	}
	
	public void DeActiveChaptersPuzzles()
	{
		// Removing ads destroys the banner object, which is why other code checks mainAd for null.
		if(PlayerPrefs.GetInt("no_ad")==1 && mainAd != null)
		{
		Destroy(mainAd);
		}
		
		// Sets the starting enabled state and shop badges per unlock level; the blocks after this
		// switch override it, so their order matters. Values outside 0 to 4 skip this switch and
		// leave buttons as they are.
		switch(PlayerPrefs.GetInt("activeChapters"))
		{
			case 4:
				chapter1.GetComponent<UIButton>().isEnabled=true;
				chapter2.GetComponent<UIButton>().isEnabled=true;
				chapter5.GetComponent<UIButton>().isEnabled=false;
				chapter5.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
				
				if(PlayerPrefs.GetInt("buyCh3Ch4")==1 || PlayerPrefs.GetInt("buyAll")==1 || PlayerPrefs.GetInt("buyCh3")==1)
				{
				chapter3.GetComponent<UIButton>().isEnabled=true;
				chapter3Shop.SetActive(false);
				}
				else
				{
				chapter3.GetComponent<UIButton>().isEnabled=true;
				chapter3Shop.SetActive(true);
				}
				
				if(PlayerPrefs.GetInt("buyCh3Ch4")==1 || PlayerPrefs.GetInt("buyAll")==1)
				{
				chapter4.GetComponent<UIButton>().isEnabled=true;
				chapter4Shop.SetActive(false);
				}
				else
				{
				chapter4.GetComponent<UIButton>().isEnabled=true;
				chapter4Shop.SetActive(true);
				}
				break;
				
			case 3:
				chapter1.GetComponent<UIButton>().isEnabled=true;
				chapter2.GetComponent<UIButton>().isEnabled=true;
				chapter5.GetComponent<UIButton>().isEnabled=false;
				chapter5.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
				
				if(PlayerPrefs.GetInt("buyCh3Ch4")==1 || PlayerPrefs.GetInt("buyAll")==1 || PlayerPrefs.GetInt("buyCh3")==1)
				{
				chapter3.GetComponent<UIButton>().isEnabled=true;
				chapter3Shop.SetActive(false);
				}
				else
				{
				chapter3.GetComponent<UIButton>().isEnabled=true;
				chapter3Shop.SetActive(true);
				}
				
				if(PlayerPrefs.GetInt("buyCh3Ch4")==1 || PlayerPrefs.GetInt("buyAll")==1)
				{
				chapter4.GetComponent<UIButton>().isEnabled=true;
				chapter4Shop.SetActive(false);
				}
				else
				{
				chapter4.GetComponent<UIButton>().isEnabled=true;
				chapter4Shop.SetActive(true);
				}
				break;
				
			case 2:
				chapter1.GetComponent<UIButton>().isEnabled=true;
				chapter2.GetComponent<UIButton>().isEnabled=true;
				chapter5.GetComponent<UIButton>().isEnabled=false;
				chapter5.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
				
				if(PlayerPrefs.GetInt("buyCh3Ch4")==1 || PlayerPrefs.GetInt("buyAll")==1 || PlayerPrefs.GetInt("buyCh3")==1)
				{
				chapter3.GetComponent<UIButton>().isEnabled=true;
				chapter3Shop.SetActive(false);
				}
				else
				{
				chapter3.GetComponent<UIButton>().isEnabled=true;
				chapter3Shop.SetActive(true);
				}
				
				if(PlayerPrefs.GetInt("buyCh3Ch4")==1 || PlayerPrefs.GetInt("buyAll")==1)
				{
				chapter4.GetComponent<UIButton>().isEnabled=false;
				chapter4.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
				chapter4Shop.SetActive(false);
				}
				else
				{
				chapter4.GetComponent<UIButton>().isEnabled=true;
				chapter4Shop.SetActive(true);
				}
				break;
				
			case 1:	
				chapter1.GetComponent<UIButton>().isEnabled=true;
				chapter2.GetComponent<UIButton>().isEnabled=true;
				chapter5.GetComponent<UIButton>().isEnabled=false;
				chapter5.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
				
				if(PlayerPrefs.GetInt("buyCh3Ch4")==1 || PlayerPrefs.GetInt("buyAll")==1 || PlayerPrefs.GetInt("buyCh3")==1)
				{
				chapter3.GetComponent<UIButton>().isEnabled=false;
				chapter3.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
				chapter3Shop.SetActive(false);
				}
				else
				{
				chapter3.GetComponent<UIButton>().isEnabled=true;
				chapter3Shop.SetActive(true);
				}
				
				if(PlayerPrefs.GetInt("buyCh3Ch4")==1 || PlayerPrefs.GetInt("buyAll")==1)
				{
				chapter4.GetComponent<UIButton>().isEnabled=false;
				chapter4.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
				chapter4Shop.SetActive(false);
				}
				else
				{
				chapter4.GetComponent<UIButton>().isEnabled=true;
				chapter4Shop.SetActive(true);
				}
				break;
			
			case 0:	
				chapter1.GetComponent<UIButton>().isEnabled=true;
				chapter2.GetComponent<UIButton>().isEnabled=false;
				chapter2.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
				chapter5.GetComponent<UIButton>().isEnabled=false;
				chapter5.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
				
				if(PlayerPrefs.GetInt("buyCh3Ch4")==1 || PlayerPrefs.GetInt("buyAll")==1 || PlayerPrefs.GetInt("buyCh3")==1)
				{
				chapter3.GetComponent<UIButton>().isEnabled=false;
				chapter3.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
				chapter3Shop.SetActive(false);
				}
				else
				{
				chapter3.GetComponent<UIButton>().isEnabled=true;
				chapter3Shop.SetActive(true);
				}
				
				if(PlayerPrefs.GetInt("buyCh3Ch4")==1 || PlayerPrefs.GetInt("buyAll")==1)
				{
				chapter4.GetComponent<UIButton>().isEnabled=false;
				chapter4.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
				chapter4Shop.SetActive(false);
				}
				else
				{
				chapter4.GetComponent<UIButton>().isEnabled=true;
				chapter4Shop.SetActive(true);
				}
				break;
		}
		
		// Progress pass: the first chapter with fewer than 10 finished levels disables the
		// chapters after it. Example: activeChapters 4, chapter 1 at 10 and chapter 2 at 5
		// disables chapters 3 to 5, while chapter 2 stays enabled.
		if(PlayerPrefs.GetInt("level_chapter1") < 10)
		{
			chapter2.GetComponent<UIButton>().isEnabled=false;
			chapter2.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
			
			chapter3.GetComponent<UIButton>().isEnabled=false;
			chapter3.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
			
			chapter4.GetComponent<UIButton>().isEnabled=false;
			chapter4.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
			
			chapter5.GetComponent<UIButton>().isEnabled=false;
			chapter5.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
		}	
		else if(PlayerPrefs.GetInt("level_chapter2") < 10)
		{
			if(PlayerPrefs.GetInt("activeChapters")==0)
			{
				chapter2.GetComponent<UIButton>().isEnabled=false;
				chapter2.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
			}
			
			chapter3.GetComponent<UIButton>().isEnabled=false;
			chapter3.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
			
			chapter4.GetComponent<UIButton>().isEnabled=false;
			chapter4.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
			
			chapter5.GetComponent<UIButton>().isEnabled=false;
			chapter5.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
		}	
		else if(PlayerPrefs.GetInt("level_chapter3")<10)
		{
			if(PlayerPrefs.GetInt("activeChapters")==1)
			{
				chapter3.GetComponent<UIButton>().isEnabled=false;
				chapter3.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
			}
			
			chapter4.GetComponent<UIButton>().isEnabled=false;
			chapter4.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
			
			chapter5.GetComponent<UIButton>().isEnabled=false;
			chapter5.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
		}
		else if(PlayerPrefs.GetInt("level_chapter4")<=10)
		{
			if(PlayerPrefs.GetInt("activeChapters")==2)
			{
				chapter4.GetComponent<UIButton>().isEnabled=false;
				chapter4.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
			}
			
			chapter5.GetComponent<UIButton>().isEnabled=false;
			chapter5.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
		}
		
		// Unbought chapters 3 and 4 are enabled again in white so pressing them opens the store
		// through onChapterScreen; in the example above both end up enabled.
		if(PlayerPrefs.GetInt("buyCh3Ch4")==0 && PlayerPrefs.GetInt("buyAll")==0 && PlayerPrefs.GetInt("buyCh3")==0)
		{
		chapter3.GetComponent<UIButton>().isEnabled=true;
		chapter3.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.white;
		}
		
		if(PlayerPrefs.GetInt("buyCh3Ch4")==0 && PlayerPrefs.GetInt("buyAll")==0)
		{
		chapter4.GetComponent<UIButton>().isEnabled=true;
		chapter4.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.white;
		}
		
		// With the single chapter 4 purchase and at most two unlocked chapters, chapter 4 is
		// disabled and its shop badge hidden.
		if(PlayerPrefs.GetInt("activeChapters")<=2 && PlayerPrefs.GetInt("buyCh4")==1)
		{
				chapter4.GetComponent<UIButton>().isEnabled=false;
				chapter4.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
				chapter4Shop.SetActive(false);
		}
		
		// Any bought puzzle pack shows puzzle 5, enables puzzles 6 to 8 and hides the puzzle shop
		// button; otherwise the reverse.
		if(PlayerPrefs.GetInt("buyPuzzles") > 0)
		{
			puzzleShop.SetActive(false);
			puzzle5.SetActive(true);
			
			puzzle6.GetComponent<UIButton>().isEnabled=true;
			puzzle7.GetComponent<UIButton>().isEnabled=true;
			puzzle8.GetComponent<UIButton>().isEnabled=true;
			
			puzzle6.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.white;
			puzzle7.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.white;
			puzzle8.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.white;
		}
		else
		{
			puzzle5.SetActive(false);
			
			puzzle6.GetComponent<UIButton>().isEnabled=false;
			puzzle7.GetComponent<UIButton>().isEnabled=false;
			puzzle8.GetComponent<UIButton>().isEnabled=false;
			
			puzzle6.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
			puzzle7.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
			puzzle8.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = Color.grey;
			puzzleShop.SetActive(true);
		}
		
		// A chapter with level 0 hides its progress label; otherwise it shows e.g. "level 4/10"
		// and the stored moves.
		if(PlayerPrefs.GetInt("level_chapter1")==0)
		{
			chapterLabel1BG.SetActive(false);
			chapterLabel1.SetActive(false);
		}
		else
		{
			chapterLabel1.GetComponent<UILabel>().text = "level "+ PlayerPrefs.GetInt("level_chapter1") + "/10" + "\n" 
			+ "moves "+ PlayerPrefs.GetInt("steps_chapter1");
			chapterLabel1BG.SetActive(true);
		}
		
		if(PlayerPrefs.GetInt("level_chapter2")==0)
		{
			chapterLabel2BG.SetActive(false);
			chapterLabel2.SetActive(false);
		}
		else
		{
			chapterLabel2.GetComponent<UILabel>().text = "level "+ PlayerPrefs.GetInt("level_chapter2") + "/10" + "\n" 
			+ "moves "+ PlayerPrefs.GetInt("steps_chapter2");
			chapterLabel2BG.SetActive(true);
		}
		
		if(PlayerPrefs.GetInt("level_chapter3")==0)
		{
			chapterLabel3BG.SetActive(false);
			chapterLabel3.SetActive(false);
		}
		else
		{
			chapterLabel3.GetComponent<UILabel>().text = "level "+ PlayerPrefs.GetInt("level_chapter3") + "/10" + "\n" 
			+ "moves "+ PlayerPrefs.GetInt("steps_chapter3");
			chapterLabel3BG.SetActive(true);
		}
		
		if(PlayerPrefs.GetInt("level_chapter4")==0)
		{
			chapterLabel4BG.SetActive(false);
			chapterLabel4.SetActive(false);
		}
		else
		{
			chapterLabel4.GetComponent<UILabel>().text = "level "+ PlayerPrefs.GetInt("level_chapter4") + "/10" + "\n" 
			+ "moves "+ PlayerPrefs.GetInt("steps_chapter4");
			chapterLabel4BG.SetActive(true);
		}
		
		// Chapter 5 has no background object, so only the label is toggled.
		if(PlayerPrefs.GetInt("level_chapter5")==0)
		{
			chapterLabel5.SetActive(false);
		}
		else
		{
			chapterLabel5.GetComponent<UILabel>().text = "level "+ PlayerPrefs.GetInt("level_chapter5") + "/10" + "\n" 
			+ "moves "+ PlayerPrefs.GetInt("steps_chapter5");
		}
	}
	private void beginNewChapter(int chapter)
	{
		// Starts a chapter at level 1 with 0 steps and 10 lifes, the same values Continue uses
		// after running out of lifes.
		PlayerPrefs.SetInt("steps", 0);
		PlayerPrefs.SetInt("lifes", 10);
		PlayerPrefs.SetInt("level", 1);
		PlayerPrefs.SetInt("chapter", chapter);
		
		// Chapter 1 starts with the intro scene; others load their first level scene, e.g. chapter
		// 3 loads "Level3_1".
		if(chapter != 1)
			myHelper.LoadScene("Level" + chapter + "_1", 0.1f);
		else
			myHelper.LoadScene("_Intro", 0.1f);
	}
	
	// Options - Controls
	private void SetControlsBtnState(int state)
	{
		// Any state other than 1 shows the slide sprite.
		if(state == 1)
			optionsControlsSprite.spriteName = "options_btn_touch";
		else
			optionsControlsSprite.spriteName = "options_btn_slide";
	}
	
	// Options - Graphics
	private void SetGraphicsBtnState(int state)
	{
		// Maps the button state to a quality level: 0 to level 2, 1 to level 0, 2 to level 1.
		if(state == 2)
		{
			optionsGraphicsSprite.spriteName = "options_btn_middle";
			StartCoroutine(ChangeQualitySettings(1));
		}
		else if(state == 1)
		{
			optionsGraphicsSprite.spriteName = "options_btn_low";
			StartCoroutine(ChangeQualitySettings(0));
		}
		else
		{
			optionsGraphicsSprite.spriteName = "options_btn_High";
			StartCoroutine(ChangeQualitySettings(2));
		}
	}
	
	IEnumerator ChangeQualitySettings(int level)
	{
		// Only switches when the level differs, avoiding a needless reapply.
		if(QualitySettings.GetQualityLevel() != level)
			QualitySettings.SetQualityLevel(level, PlayerPrefs.GetInt("startups") != 0); // applyExcept if not first startup
		
		yield return null;
	}
	
	// Options - Sound Effects / Music
	private void SetBtnOnOffState(UISprite sprite, int state)
	{
		// Any state other than 1 shows the on sprite.
		if(state == 1)
			sprite.spriteName = "options_btn_off";
		else
			sprite.spriteName = "options_btn_on";
	}
	
	private void ShowHighscore()
	{
		// A non-empty stored string holds a highscore page to show right away; its first segment
		// is a header with the page number and the player's row.
		if(!PlayerPrefs.GetString("showHighscore").Equals(string.Empty))
		{
			soundManager.Play("go_forward", 1f);
			
				mainScreen.SetActive(false);
				overlay.SetActive(false);
				shopScreen.SetActive(false);
				if(mainAd != null)mainAd.SetActive(false);
			
			highscoreScreen.SetActive(true);
			
			string[] data = Regex.Split(PlayerPrefs.GetString("showHighscore"), "##outer##");
			
			listPosition.text = string.Empty;
			listName.text = string.Empty;
			listChapter.text = string.Empty;
			listLevel.text = string.Empty;
			listSteps.text = string.Empty;
			
			Vector3 targetCenter = Vector3.zero;
			// Starts at -1 so the header segment is skipped for rows and the first entry gets
			// counter 0 with no leading newline.
			int counter = -1;
			string strPosition = string.Empty;
			
			int place = 0;
			int pos = 1;
			
			foreach(string line in data)
			{	
				if(counter == -1)
				{
					string[] header = Regex.Split(line, "##inner##");
					// The header sets listPage, so paging afterwards continues from this page; pos
					// is the 1-based row to highlight.
					listPage = System.Convert.ToInt32(header[0]);
					pos = System.Convert.ToInt32(header[1]);
				}
				else
				{
					string[] fields = Regex.Split(line, "##inner##");
					
					if(fields.Length >= 4)
					{
						// Same place calculation as ReadHighscore, e.g. row 2 on page 2 gives
						// place 22.
						place = int.Parse(fields[0]) + 20 * (listPage - 1);
						switch(place)
						{
							case 1:
								strPosition = (counter == 0 ? string.Empty : "\n") + "#1#";
								break;
								
							case 2:
								strPosition = (counter == 0 ? string.Empty : "\n") + "#2#";
								break;
								
							case 3:
								strPosition = (counter == 0 ? string.Empty : "\n") + "#3#";
								break;
								
							default:
								strPosition = (counter == 0 ? string.Empty : "\n") + place + ".";
								break;
						}
						
						listPosition.text += strPosition;
						
						if(fields[1].Equals("Unknown") || fields[1].Equals(string.Empty))
							fields[1] = "-   -";
						
						fields[1] = NGUITools.StripSymbols(fields[1]);
						
						// Highlights the player's row in name and steps, since counter + 1 is the
						// 1-based row number.
						if(counter + 1 == pos)
						{
							listName.text 	  += (counter == 0 ? string.Empty : "\n") + "[fbc654]" + fields[1] + "[-]";
							listSteps.text	  += (counter == 0 ? string.Empty : "\n") + "[fbc654]" + fields[4] + "[-]";
							
							// Bounds are measured right after the highlighted row is appended, so
							// they reach down to that row.
							targetCenter = NGUIMath.CalculateRelativeWidgetBounds(listName.transform).extents;
						}
						else
						{
							listName.text  	  += (counter == 0 ? string.Empty : "\n") + fields[1];
							listSteps.text    += (counter == 0 ? string.Empty : "\n") + fields[4];
						}
						
						listChapter.text 	  += (counter == 0 ? string.Empty : "\n") + "C" + fields[2];
						listLevel.text 		  += (counter == 0 ? string.Empty : "\n") + fields[3] + "/10";
					}
				}
				
				counter ++;
			}
			
			highscoreScrollable.ResetPosition();
			highscorePage.text = listPage + string.Empty;
			
			// Rows 1 to 4 are visible without scrolling; from row 5 on, the panel springs down by
			// the measured half-height times 100, e.g. 2.4 moves it 240 units.
			if(pos >= 5)
			{
				SpringPanel springPanel = highscoreScrollable.gameObject.AddComponent("SpringPanel") as SpringPanel;
				springPanel.target = new Vector3(0, highscoreScrollable.transform.localPosition.y + targetCenter.y*100 , 0f);
				
				// Targets above 500 are capped to 340 so the list does not scroll past its end.
				if(springPanel.target.y > 500) springPanel.target = new Vector3(springPanel.target.x, 340, springPanel.target.z);
			}
			
			// After the loop counter equals the number of data segments, so fewer than 20 marks
			// the last page.
			if(counter < 20) isListEnd = true;
			// Clears the string so the list opens only once, and sets the hideBanner key.
			PlayerPrefs.SetString("showHighscore", string.Empty);
			PlayerPrefs.SetInt("hideBanner", 1);
		}
		else if(PlayerPrefs.GetInt("presentChapter") > 0)
		{
			// Without a stored list, a stored chapter opens the chapter screen at that chapter and
			// the key is cleared.
			mainScreen.SetActive(false);
			ShowAndScrollToChapter(PlayerPrefs.GetInt("presentChapter"));
			PlayerPrefs.SetInt("presentChapter", 0);
		}
	}
	
	public void SetMenuVisibility(bool visible)
	{
		// Hides or restores the menu chrome; when visible, the screen recorded in AfterShop is
		// brought back, which pairs with the Shop handlers that set it before opening the store.
		shopScreen.SetActive(visible);
		overlay.SetActive(visible);
		
		if(mainAd != null)
		{
			// The banner is destroyed once ads are removed, and otherwise shown only when no
			// highscore, wall, post or options screen is open.
			if(PlayerPrefs.GetInt("no_ad") == 1)
				Destroy(mainAd);
			else if(visible && !highscoreScreen.activeSelf && !wallScreen.activeSelf && !postScreen.activeSelf && !optionsScreen.activeSelf)
				mainAd.SetActive(true);
			else
				mainAd.SetActive(false);
		}
		
		// Hiding switches off all three menu screens so none shows behind the store.
		if(!visible)
		{	
			mainScreen.SetActive(false);
			puzzleScreen.SetActive(false);
			chapterScreen.SetActive(false);
		}
		else
		{
			// 2 reopens the chapter screen, 1 the puzzle screen, and any other value the main
			// screen.
			switch(PlayerPrefs.GetInt("AfterShop"))
			{	
				case 2:
					
					chapterScreen.SetActive(true);
					break;
				
				case 1:
					
					puzzleScreen.SetActive(true);
					break;
					
				default:
					mainScreen.SetActive(true);
					break;
			}
		}
	}
	
	public void ShowAndScrollToChapter(int number)
	{
		// Opens the chapter screen and slides its scroll panel so the given chapter is in view.
		chapterScreen.SetActive(true);
		if(noAd == 0) mainAd.SetActive(true);
		
		SpringPanel springPanel = chapterScrollable.gameObject.AddComponent("SpringPanel") as SpringPanel;
		// Each chapter page is 560 units wide, so chapter 3 gives x = -560 * 2 = -1120; y and z
		// keep the new spring's own target.
		springPanel.target = new Vector3(-560*(number-1), springPanel.target.y, springPanel.target.z);
	}
	
	void Setup4to3()
	{
		// Aspect below 1.4 catches screens like 4:3 (1.33) but not 16:9 (1.78); those get the
		// write and submit buttons moved to x = 350 and the social block moved and scaled to 0.9.
		if(myCamera.aspect < 1.4f)
		{
			wallWrite.transform.localPosition = new Vector3(350, wallWrite.transform.localPosition.y, 0f);
			postSubmit.transform.localPosition = new Vector3(350, postSubmit.transform.localPosition.y, 0f);
			
			socialObject.transform.localPosition = new Vector3(-65, 55, 0f);
			socialObject.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
		}
	}
}
