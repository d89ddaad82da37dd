/*
 * Runs the tutorial scene. After a delay the player picks touch or slide controls. The choice is
 * saved to "controls" and shown as a timed glove animation with direction highlights. Coroutines
 * set the flags canMove, isWurmloch and moveCam, and Update turns them into per-frame cube motion,
 * shrinking and camera easing. When the cube reaches its target, a second demonstration moves it
 * out through the far field edge into a particle effect, and then Level1_1 loads. Skip loads the
 * current chapter's first level instead.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour {

	public GameObject glove;
	public GameObject btnTouch;
	public GameObject btnSlide;
	public GameObject btnSkip;
	public GameObject ctrLeft;
	public GameObject ctrRight;
	public GameObject ctrTop;
	public GameObject ctrBottom;
	public GameObject stars;

	public GameObject actionCube;
	private Transform acTransform;

	public GameObject cubeEyes;
	private Material eyesMaterial;

	private bool canMove;
	private bool canLeave;

	private SoundManager soundManager;

	public GameObject infoFail;
	private Transform wurmloch;
	private float wurmlochTime;
	private bool isWurmloch;
	/// <summary>
	/// Target scale the cube shrinks toward while isWurmloch is set.
	/// </summary>
	private Vector3 wurmlochSize = new Vector3(0.28f, 0.28f, 0.28f);
	/// <summary>
	/// Wait in seconds before shrinking starts. It is subtracted from hideCube's delay.
	/// </summary>
	private float diff = 0.075f;

	private MyHelper myHelper;
	/// <summary>
	/// First target of the demonstrated move. StartGoalAnimation replaces it.
	/// </summary>
	private Vector3 nextPosition = new Vector3(9, 0.6f, 3);
	private Vector3 distance;

	public Transform camTarget;
	public Transform myCamera;
	private bool moveCam;

	public GameObject tutLabel;
	public GameObject tutLabel2;
	public GameObject infoFailEnd;
	// Use this for initialization
	void Awake () {

		myHelper = this.gameObject.GetComponent<MyHelper>();

		soundManager = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManager>();
		// Uses the options convention in which 1 means off.
		soundManager.SetNoSound(PlayerPrefs.GetInt("effects") == 1 ? true : false);
		soundManager.SetNoMusic(PlayerPrefs.GetInt("music") == 1 ? true : false);

		acTransform = actionCube.transform;
		
		// eyesMaterial is set only when eyes exist. ColorizeEyes relies on this same null check.
		if (cubeEyes != null)
		{
			eyesMaterial = cubeEyes.renderer.material;
		}

		wurmloch = GameObject.FindGameObjectWithTag ("Wurmloch").transform;
		btnSkip.SetActive (false);

		// The clip names used here must exist on the glove's Animation component.
		glove.animation["tutorial_tab"].speed = 1.25f;		
		glove.animation["tutorial_slide"].speed = 1.3f;		
	}

	// Use this for initialization
	void Start () {
		soundManager.Play ("game_start", 0.5f);
		StartCoroutine (ShowControlButtons());
		UIEventListener.Get(btnTouch).onClick += onTutorialScreen;
		UIEventListener.Get(btnSlide).onClick += onTutorialScreen;
		UIEventListener.Get(btnSkip).onClick += onTutorialScreen;
	}

	/// <summary>
	/// The control choice stays hidden for 2.3 s after the scene starts.
	/// </summary>
	private IEnumerator ShowControlButtons() {
		yield return new WaitForSeconds(2.3f);
		tutLabel.SetActive (true);
		btnTouch.SetActive (true);
		btnSlide.SetActive (true);
	}

	void onTutorialScreen(GameObject target) {
		switch (target.name) {
			case "Touch":
				soundManager.Play ("go_forward", 1);
				// Stores 1 for tab and 0 for slide, the same values GameUIController reads from
				// "controls".
				PlayerPrefs.SetInt("controls", 1);
				StartCoroutine (StartTutorial(GameManager.Controls.tab));
				break;
			case "Slide":
				soundManager.Play ("go_forward", 1);
				PlayerPrefs.SetInt("controls", 0);
				StartCoroutine (StartTutorial(GameManager.Controls.slide));
				break;
			case "Skip":
				soundManager.Play ("go_forward", 1);
				// With chapter 2 saved, this loads "Level2_1".
				myHelper.LoadScene("Level" + PlayerPrefs.GetInt("chapter") + "_1", 0.1f);
				break;		
			default:
				break;
		}
	}

	/// <summary>
	/// Swaps the choice buttons for the second label and Skip. After 0.8 s it starts the chosen
	/// demonstration and shows the glove.
	/// </summary>
	private IEnumerator StartTutorial(GameManager.Controls control) {
		btnTouch.SetActive (false);
		btnSlide.SetActive (false);
		tutLabel.SetActive (false);
		tutLabel2.SetActive (true);
		btnSkip.SetActive (true);

		yield return new WaitForSeconds (0.8f);
		if (control == GameManager.Controls.slide) {
			StartCoroutine (StartSlideAnimation ());
		} else if (control == GameManager.Controls.tab) {
			StartCoroutine (StartTouchAnimation ());
		}
		glove.SetActive(true);
	}

	/// <summary>
	/// Highlights all four arrows 1.54 s into the tap clip. They go off 3.55 s later, and canMove
	/// is set 0.15 s after that, so the cube starts moving about 5.24 s in.
	/// </summary>
	private IEnumerator StartTouchAnimation() {
		glove.animation.Play("tutorial_tab");

		yield return new WaitForSeconds (1.54f);
		ctrRight.SetActive (true);
		ctrLeft.SetActive (true);
		ctrTop.SetActive (true);
		ctrBottom.SetActive (true);
		ColorizeEyes(ActionCube.colorHighlight);
		soundManager.Play ("go_forward", 1);	

		yield return new WaitForSeconds (3.55f);
		ctrRight.SetActive (false);
		ctrLeft.SetActive (false);
		ctrTop.SetActive (false);
		ctrBottom.SetActive (false);
		ColorizeEyes(ActionCube.colorNormal);
		soundManager.Play ("go_forward", 1);	
		soundManager.Play ("game_step", 1);
		yield return new WaitForSeconds (0.15f);
		canMove = true;
	}
	/// <summary>
	/// Lights the arrows one at a time (right, top, left, bottom) in step with the slide clip. It
	/// then repeats right and releases the cube about 11.96 s in.
	/// </summary>
	private IEnumerator StartSlideAnimation() {
		glove.animation.Play("tutorial_slide");
		
		yield return new WaitForSeconds (2.67f);
		ctrRight.SetActive (true);
		ColorizeEyes(ActionCube.colorHighlight);
		soundManager.Play ("go_forward", 1);		
		
		yield return new WaitForSeconds (1.75f);
		ctrRight.SetActive (false);
		ctrTop.SetActive (true);
		
		yield return new WaitForSeconds (1.69f);
		ctrTop.SetActive (false);
		ctrLeft.SetActive (true);	

		yield return new WaitForSeconds (1.8f);
		ctrLeft.SetActive (false);
		ctrBottom.SetActive (true);
		
		yield return new WaitForSeconds (1.75f);
		ctrBottom.SetActive (false);
		ColorizeEyes(ActionCube.colorNormal);
		
		yield return new WaitForSeconds (1.8f);
		ctrRight.SetActive (true);
		ColorizeEyes(ActionCube.colorHighlight);
		soundManager.Play ("go_forward", 1);		


		yield return new WaitForSeconds (0.5f);
		ctrRight.SetActive (false);
		ColorizeEyes(ActionCube.colorNormal);
		soundManager.Play ("game_step", 1);		
		canMove = true;
	}

	/// <summary>
	/// Called once from Update on arrival. It plays the goal effect, resets the cube to x = 3 and
	/// eases the camera toward camTarget. It then plays a second demonstration that sends the cube
	/// one field width along +z toward the edge marker and hides it.
	/// </summary>
	private IEnumerator StartGoalAnimation() {
		ColorizeEyes(ActionCube.colorGoal);
		stars.SetActive (true);
		soundManager.Play("game_goal", 0.75f);
		yield return new WaitForSeconds (2f);
		tutLabel2.SetActive (false);
		actionCube.SetActive (false);
		glove.SetActive(false);
		acTransform.position = new Vector3(3, 0.6f, 3);
		infoFail.SetActive (true);
		yield return new WaitForSeconds (1.1f);
		moveCam = true;
		ColorizeEyes (ActionCube.colorNormal);
		actionCube.SetActive (true);

		glove.animation["tutorial_fail"].speed = 1;		
		glove.animation.Play ("tutorial_fail");
		glove.SetActive(true);

		yield return new WaitForSeconds (0.3f);
		glove.animation["tutorial_fail"].speed = 1.35f;		
		yield return new WaitForSeconds (2.6f);

		ctrTop.SetActive (true);
		ColorizeEyes(ActionCube.colorHighlight);
		soundManager.Play ("go_forward", 1);		

		yield return new WaitForSeconds (1f);
		ctrTop.SetActive (false);
		ColorizeEyes(ActionCube.colorNormal);
		soundManager.Play ("game_step", 1);		

		// One FIELD_WIDTH step along +z from the reset position.
		nextPosition = acTransform.position + new Vector3(0,0,1) * Constants.FIELD_WIDTH;
		// canLeave must be set before SetupWurmloch, which does nothing while it is false.
		canLeave = true;

		SetupWurmloch (new Vector3(0, 0, 1));
		canMove = true;
		yield return new WaitForSeconds (0.58f);
		StartCoroutine (hideCube(0.25f));
	}


	/// <summary>
	/// Writes the material color only when it differs from the current one.
	/// </summary>
	public void ColorizeEyes(Color color)
	{
		if (cubeEyes != null && eyesMaterial.color != color) {
			eyesMaterial.color = color;
		}
	}

	// Update is called once per frame
	void Update () {
		if (canMove) {
			acTransform.position = Vector3.MoveTowards (acTransform.position, nextPosition, Time.deltaTime * 5.5f);			
			distance = acTransform.position - nextPosition;
			// A squared distance of 0.005 is about 0.07 units. The cube snaps to the target, and
			// canMove is cleared so the goal animation starts only once per arrival.
			if (distance.sqrMagnitude <= 0.005){
				acTransform.position = nextPosition;
				StartCoroutine(StartGoalAnimation());
				canMove = false;
			}
		}
		
		if (isWurmloch) {
			// wurmlochTime is a fixed lerp factor, not scaled by frame time. With hideCube(0.25)
			// it is 0.175, so each frame closes 17.5% of the remaining size gap.
			acTransform.localScale = Vector3.Lerp (acTransform.localScale, wurmlochSize, wurmlochTime);
		}

		if (moveCam) {
			// Multiplying by frame time gives an easing that slows as the camera nears the target.
			myCamera.position = Vector3.Lerp(myCamera.position, camTarget.position, Time.deltaTime * 1.4f);
			myCamera.rotation = Quaternion.Lerp(myCamera.rotation, camTarget.rotation, Time.deltaTime * 1.4f);
		}
	}

	/// <summary>
	/// Places the effect just past the field edge in the move direction. With offset 1.2, x lands
	/// at FIELD_WIDTH or -1, and z lands at FIELD_HEIGHT + 0.6 or -0.6.
	/// </summary>
	private void SetupWurmloch(Vector3 direction) {
		if (canLeave) {
			Vector3 at = acTransform.position;
			float offset = 1.2f;
			if (direction.x != 0) {
				if (direction.x > 0) {
					wurmloch.position = new Vector3(Constants.FIELD_WIDTH - 1 + offset / 1.2f, at.y, at.z);
				} else {
					wurmloch.position = new Vector3(-offset / 1.2f, at.y, at.z);
				}
			} else if (direction.z > 0) {
				wurmloch.position = new Vector3(at.x, at.y, Constants.FIELD_HEIGHT + offset / 2f);
			} else {
				wurmloch.position = new Vector3 (at.x, at.y, -offset/ 2f);
			}
			StartCoroutine(StartWurmloch());
		}
	}
	
	/// <summary>
	/// The 0.1 s wait delays the particles slightly after the effect is placed.
	/// </summary>
	private IEnumerator StartWurmloch() {
		yield return new WaitForSeconds(0.1f);
		wurmloch.GetComponent<ParticleSystem>().Play(true);
	}

	/// <summary>
	/// Plays the sound, waits diff, then shrinks the cube for delay - diff seconds (0.175 for
	/// 0.25). It then hides the cube, stops the particles, shows the final panel and loads Level1_1
	/// after 4.6 s.
	/// </summary>
	private IEnumerator hideCube(float delay) {
		soundManager.Play ("zing", 1);		
		yield return new WaitForSeconds (diff);
		wurmlochTime = delay - diff;
		isWurmloch = true;
		yield return new WaitForSeconds (wurmlochTime);
		actionCube.SetActive(false);
		wurmloch.particleSystem.Stop (true);
		canMove = false;
		infoFailEnd.SetActive (true);

		yield return new WaitForSeconds (4.6f);
		myHelper.LoadScene("Level1_1", 0.1f);
	}
}
