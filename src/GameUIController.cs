/*
 * Runs the in-game UI overlay. Button clicks go to three handlers that switch between the play
 * screen, a restart confirmation, an options screen and a return-to-menu confirmation, and they
 * pause or resume GameManager as screens open and close. Each option toggle cycles an integer
 * state. That state sets a sprite and a game or sound setting, and it is saved under a PlayerPrefs
 * key that Start reads back. Awake finds the managers and camera by tag before Start uses them to
 * fit the layout to the screen and register the handlers. Public methods update the lives and
 * steps labels and start their tweens.
 */
using UnityEngine;
using System.Collections;


public class GameUIController : MonoBehaviour {

	//Start without Interdiction Screen
	public GameObject InGameScreen;
	//In game options btn
	public GameObject gameOptions;
	//In game restart btn
	public GameObject gameRestart;
	//In game restart screen
	public GameObject RestartScreen;
	//In game restart Agree btn
	public GameObject gameRestartAgree;
	//In game restart Disagree btn
	public GameObject gameRestartDisagree;
	//Options screen game object
	public GameObject optionsScreen;
	//Options back (to game) btn
	public GameObject optionsBack;
	//Options back (to menu) btn
	public GameObject optionsMenuBack;
	//Options controls btn
	public GameObject optionsControls;
	//Options controls sprite
	public UISprite optionsControlsSprite;
	//Options controls sprite state 0 == slide, 1 == tab
	private int optionsControlsState;
	//Options graphics btn
	public GameObject optionsGraphics;
	//Options graphics sprite
	public UISprite optionsGraphicsSprite;
	//Options graphics sprite state 0 == high, 1 == low, 2 == middle
	private int optionsGraphicsState;
	//Options effects btn
	public GameObject optionsEffects;
	//Options effects sprite
	public UISprite optionsEffectsSprite;
	//Options effects sprite state 0 == on, 1 == off
	private int optionsEffectsState;
	//Options music btn
	public GameObject optionsMusic;
	//Options music sprite
	public UISprite optionsMusicSprite;
	//Options music sprite state 0 == on, 1 == off
	private int optionsMusicState;
	//Menu back screen
	public GameObject menuBackScreen;
	//Menu back Agree btn
	public GameObject menuBackAgree;
	//Menu back Disagree btn
	public GameObject menuBackDisagree;
	//Scale steps background when refresh
	public TweenScale tweenStepsBG;
	//Scale steps label when refresh
	public TweenScale tweenSStepsText;
	//Lifes label
	public UILabel textLifes;
	//Steps label
	public UILabel textSteps;
	//Scale life background if lose a life
	public TweenScale tweenLifeBG;
	//Scale life label if lose a life
	public TweenScale tweenSLifeText;
	//Color life label if lose a life
	public TweenColor tweenCLifeText;
	//Info chapter
	public GameObject infoChapter;
	//Info level
	public GameObject infoLevel;
	//Start Chapter label
	public UILabel startChapter;
	//Start Level label
	public UILabel startLevel;
	//Info try
	public GameObject infoTry;
	//info complete
	public GameObject infoComplete;

	/// <summary>
	/// These three are found by tag in Awake and used by every handler.
	/// </summary>
	private SoundManager soundManager;
	private GameManager gameManager;
	private Controller controller;

	//Scale inGameTopLeft background if steps refresh
	public TweenScale refreshAnimation;



	private GameObject myCamera;

	public GameObject inGameTopLeft;
	public GameObject inGameTopRight;

	/// <summary>
	/// Shared click handler for the play-screen buttons and the restart confirmation. It dispatches
	/// on the clicked object's name, so scene buttons must carry exactly these names; any other
	/// name is ignored.
	/// </summary>
	void onGameScreen(GameObject target) {
		switch (target.name) {
			case "Options":
				soundManager.Play ("go_forward", 1);				
				InGameScreen.SetActive(false);
				// Options can open while the restart confirmation is showing, so it is closed here
				// to leave only the options overlay visible.
				if (RestartScreen.activeSelf) {
					RestartScreen.SetActive(false);
				}
				optionsScreen.SetActive(true);	
				gameManager.SetPaused(true);	
				controller.Unassign();			
				break;
			case "Restart":
				soundManager.Play ("go_forward", 1);				
				RestartScreen.SetActive(true);
				gameManager.SetPaused(true);
				controller.Unassign();								
				break;
			case "Agree":
				soundManager.Play ("go_forward", 1);				
				gameManager.ReloadLevel(true);			
				break;
			// The restart confirmation sits over the play screen, which stays active, so
			// cancelling only hides it and resumes.
			case "Back":
				soundManager.Play ("go_backward", 1);				
				RestartScreen.SetActive(false);
				gameManager.SetPaused(false);
				break;
			default:
				break;
		}
	}

	void onOptionsScreen(GameObject target) {
		switch (target.name) {
			case "Back":
				soundManager.Play ("go_backward", 1);				
				optionsScreen.SetActive(false);
				InGameScreen.SetActive(true);
				gameManager.SetPaused(false);
				break;
			// The pause set when options opened stays on; only Back on the menu confirmation
			// resumes play.
			case "MenuBack":
				soundManager.Play ("go_forward", 1);				
				optionsScreen.SetActive(false);
				menuBackScreen.SetActive(true);
				break;
			case "BtnControls":
				soundManager.Play ("go_forward", 1);	
				// Turns 0 into 1 and 1 into 0. A negative value also ends up at 0, because it is
				// incremented from below 1.
				optionsControlsState = optionsControlsState < 1 ? ++optionsControlsState : 0;
				SetControlsBtnState(optionsControlsState);
				switch (optionsControlsState) {
					case 0:
						gameManager.ChangeControls(GameManager.Controls.slide);
						break;
					case 1:
						gameManager.ChangeControls(GameManager.Controls.tab);
						break;
					default:
						break;
				}
				PlayerPrefs.SetInt("controls", optionsControlsState);
				break;
			case "BtnGraphics":
				soundManager.Play ("go_forward", 1);	
				// Cycles 0, 1, 2, 0. The -1 loaded for a missing key advances to 0 (high). It is
				// saved as state + 1 to match the -1 in Start.
				optionsGraphicsState = optionsGraphicsState < 2 ? ++optionsGraphicsState : 0;										
				SetGraphicsBtnState(optionsGraphicsState);
				PlayerPrefs.SetInt("graphics", optionsGraphicsState + 1);
				break;
			case "BtnEffects":				
				// In this case the click plays only after sound is re-enabled. Turning effects on
				// is therefore audible and turning them off is silent.
				optionsEffectsState = optionsEffectsState < 1 ? ++optionsEffectsState : 0;																
				SetBtnOnOffState(optionsEffectsSprite, optionsEffectsState);
				switch (optionsEffectsState) {
					case 0:
						soundManager.SetNoSound(false);
						soundManager.Play ("go_forward", 1);				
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
				soundManager.Play ("go_forward", 1);	
				optionsMusicState = optionsMusicState < 1 ? ++optionsMusicState : 0;
				SetBtnOnOffState(optionsMusicSprite, optionsMusicState);
				switch (optionsMusicState) {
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
			default:
				break;
		}
	}

	/// <summary>
	/// The confirm buttons here share the names "Agree" and "Back" with the restart buttons. They
	/// stay apart because each set of buttons is registered to its own handler.
	/// </summary>
	void onMenuBackScreen(GameObject target) {
		switch (target.name) {
			case "Agree":
				soundManager.Play ("go_forward", 1);				
				gameManager.ReturnToMenu();
				break;
			case "Back":
				soundManager.Play ("go_backward", 1);				
				menuBackScreen.SetActive(false);
				InGameScreen.SetActive(true);
				gameManager.SetPaused(false);
				break;
			default:
				break;
		}
	}
	//Refresh lifes label
	public void RefreshLifes(string text) {
		textLifes.text = text;
	}

	//Refresh steps label and play scale animation
	public void RefreshSteps(string text, bool animation) {
		textSteps.text = text;
		if (animation) {
			tweenStepsBG.Reset();
			tweenSStepsText.Reset();
			tweenStepsBG.Play(true);
			tweenSStepsText.Play(true);
		}
	}
	void Awake () {
		gameManager = GameObject.FindGameObjectWithTag("_application").GetComponent<GameManager>();
		soundManager = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManager>();
		controller = GameObject.FindGameObjectWithTag("Controller").GetComponent<Controller>();
		// When "LifesTween" is 1, the chapter and level intro panels are hidden. Start reads the
		// flag again and then clears it, so it affects only one scene load.
		if (PlayerPrefs.GetInt("LifesTween") == 1) {
			infoChapter.SetActive(false);
			infoLevel.SetActive(false);
		}
		myCamera = GameObject.FindGameObjectWithTag("MainCamera");
	}

	// Use this for initialization
	void Start () {
		// Needs myCamera, which Awake has already set.
		Setup4to3();
		UIEventListener.Get(gameOptions).onClick += onGameScreen;
		UIEventListener.Get(gameRestart).onClick += onGameScreen;
		UIEventListener.Get(gameRestartAgree).onClick += onGameScreen;
		UIEventListener.Get(gameRestartDisagree).onClick += onGameScreen;
		UIEventListener.Get(optionsBack).onClick += onOptionsScreen;
		UIEventListener.Get(optionsMenuBack).onClick += onOptionsScreen;
		UIEventListener.Get(optionsControls).onClick += onOptionsScreen;
		UIEventListener.Get(optionsGraphics).onClick += onOptionsScreen;
		UIEventListener.Get(optionsEffects).onClick += onOptionsScreen;
		UIEventListener.Get(optionsMusic).onClick += onOptionsScreen;
		optionsControlsState = PlayerPrefs.GetInt("controls");
		SetControlsBtnState(optionsControlsState);
		// Subtracting 1 undoes the +1 added when the value is saved.
		optionsGraphicsState = PlayerPrefs.GetInt("graphics") - 1;
		SetGraphicsBtnState(optionsGraphicsState);
		optionsEffectsState = PlayerPrefs.GetInt("effects");
		SetBtnOnOffState(optionsEffectsSprite, optionsEffectsState);
		optionsMusicState = PlayerPrefs.GetInt("music");
		SetBtnOnOffState(optionsMusicSprite, optionsMusicState);
		UIEventListener.Get(menuBackAgree).onClick += onMenuBackScreen;
		UIEventListener.Get(menuBackDisagree).onClick += onMenuBackScreen;

		// Either the life-lost tweens and the retry panel are enabled, or the chapter and level
		// labels are filled, e.g. "Chapter 2" and "Level 3".
		if (PlayerPrefs.GetInt("LifesTween") == 1) {
			tweenLifeBG.enabled = true;
			tweenSLifeText.enabled = true;
			tweenCLifeText.enabled = true;
			infoTry.SetActive(true);
			// Cleared here so that later loads show the normal chapter and level intro.
			PlayerPrefs.SetInt("LifesTween", 0);
		} else {
			startChapter.text = "Chapter " + PlayerPrefs.GetInt("chapter");
			startLevel.text = "Level " + PlayerPrefs.GetInt("level");
		}
	}

	void SetControlsBtnState(int state) {
		if (state == 1) {
			optionsControlsSprite.spriteName = "options_btn_touch";
		} else {
			optionsControlsSprite.spriteName = "options_btn_slide";
		}
	}

	/// <summary>
	/// State 2 selects the middle sprite and quality level 1. Otherwise, a stored state of 1
	/// selects low and level 0, and anything else selects high and level 2.
	/// </summary>
	void SetGraphicsBtnState(int state) {
		if (state == 2) {			
			optionsGraphicsSprite.spriteName = "options_btn_middle";
			StartCoroutine(ChangeQualitySettings(1));
		} else if (optionsGraphicsState == 1) {
			optionsGraphicsSprite.spriteName = "options_btn_low";
			StartCoroutine(ChangeQualitySettings(0));
		} else {
			optionsGraphicsSprite.spriteName = "options_btn_High";
			StartCoroutine(ChangeQualitySettings(2));
		}
	}
	/// <summary>
	/// The code before the first yield runs inside StartCoroutine, so the quality change takes
	/// effect at once. It is skipped when the level already matches.
	/// </summary>
	private IEnumerator ChangeQualitySettings(int level) {
		if (QualitySettings.GetQualityLevel() != level) {
			QualitySettings.SetQualityLevel(level);
		}
		yield return null;
	}

	/// <summary>
	/// A state of 1 shows off; any other value shows on.
	/// </summary>
	void SetBtnOnOffState(UISprite sprite, int state) {
		if (state == 1) {
			sprite.spriteName = "options_btn_off";
		} else {
			sprite.spriteName = "options_btn_on";
		}
	}

	public void StartRefreshAnimation() {
		// Enabling the tween component starts its animation.
		refreshAnimation.enabled = true;
	}
	/// <summary>
	/// Fits the layout to narrower screens. A 4:3 aspect (1.33) is below 1.4, so the camera moves
	/// and the overlays shrink. A 3:2 aspect (1.5) is within 1.51, so only the camera moves. Wider
	/// aspects keep the scene's layout.
	/// </summary>
	void Setup4to3() {
		if (myCamera.camera.aspect < 1.4f) {
			myCamera.transform.localPosition = new Vector3(5.5f, 16.89f, -0.2f);
			optionsScreen.transform.localScale = new Vector3(0.9f, 0.9f, 1);
			RestartScreen.transform.localScale = new Vector3(0.8f, 0.8f, 1);
			gameRestartAgree.transform.localScale = new Vector3(0.35f, 0.35f, 1);
			gameRestartDisagree.transform.localScale = new Vector3(0.35f, 0.35f, 1);
			inGameTopLeft.transform.localScale = new Vector3(0.85f, 0.85f, 1);
			inGameTopRight.transform.localScale = new Vector3(0.85f, 0.85f, 1);
		} else if (myCamera.camera.aspect <= 1.51f) {
			myCamera.transform.localPosition = new Vector3(5.5f, 14.9f, 0.1f);
		}
	}
}
