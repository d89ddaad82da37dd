/*
 * A grid cube the player slides in one of four directions until something stops it. Perform
 * raycasts along the direction, picks the nearest hit that blocks, and sets nextPosition; Update
 * then moves the cube there and reports to GameManager when it arrives. While the cube moves,
 * collisions with weapons or other cubes rewrite nextPosition, and triggers handle goals, coins
 * and the wurmloch exit. The flags isFinished, isKilled, canMove and canLeave are shared across
 * these handlers. In tab controls, a cube is selected by mouse, and the broadcast "SetSelected"
 * clears the selection on its siblings.
 */
using System;
using System.Collections;
using UnityEngine;

public class ActionCube : MonoBehaviour
{
    public enum CubeType { normal, metal };

    public static Color32 colorGoal = new Color32(130, 255, 0, 255);
    public static Color32 colorNormal = new Color32(172, 156, 127, 255);
    public static Color32 colorHighlight = new Color32(235, 178, 255, 255);
    public static Color32 colorWeapon = new Color32(255, 107, 0, 255);

    /// <summary>
    /// Units per second passed to MoveTowards, so a three-cell slide takes about half a second.
    /// </summary>
    private const float SPEED = 6f;

	private bool isKilled;
	private bool isSelected;
	private bool isFinished;
	private bool canMove;
	private bool canLeave;

	private Controller controller;
	private SoundManager soundManager;
	private GameManager gameManager;
	private Transform myTransform;
	/// <summary>
	/// Target cell of the current slide: set by Perform, then overwritten by collisions and
	/// KillSelf while the cube moves.
	/// </summary>
	private Vector3 nextPosition = Vector3.zero;
	private Vector3 distance;

	public Transform myCollider;

	private Transform wurmloch;
	private Vector3 wurmlochSize = new Vector3(0.28f, 0.28f, 0.28f);
	/// <summary>
	/// Used both as a wait in hideCube and as the per-frame Lerp factor in Move, so the shrink
	/// speed depends on frame rate.
	/// </summary>
	private float wurmlochTime;
	/// <summary>
	/// hideCube waits this long before the shrink begins and subtracts it from the delay: 0.25 -
	/// 0.095 gives 0.155.
	/// </summary>
	private float diff = 0.095f;
	private bool isWurmloch;

	public GameObject cubeEyes;
	private Material eyesMaterial;

	/// <summary>
	/// Set when a weapon blocks the cube without killing it; Move then clears isFinished instead of
	/// disabling the cube.
	/// </summary>
	private bool stopedByWeapon;

	public CubeType currentType;
    private bool finalEvent;
    public GameObject myModel;

    private void Awake()
	{
		myTransform = transform;

        // Each lookup needs an object with that tag in the scene, otherwise Awake fails with a
        // null reference; wurmloch stays null outside normal mode.
        controller = GameObject.FindGameObjectWithTag("Controller").GetComponent<Controller>();
        gameManager = GameObject.FindGameObjectWithTag("_application").GetComponent<GameManager>();
		soundManager = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManager>();
		//only normal mode hast wurmloch
		if(gameManager.currentMode == GameManager.GameMode.normal)
			wurmloch = GameObject.FindGameObjectWithTag("Wurmloch").transform;

        // renderer.material gives this cube its own material instance, so recolouring its eyes
        // leaves other cubes unchanged.
        if (cubeEyes != null)
            eyesMaterial = cubeEyes.renderer.material;
    }

	public void ColorizeEyes(Color color)
	{
		if(cubeEyes != null && eyesMaterial.color != color)
			eyesMaterial.color = color;
    }

	private void Update()
	{
		Move();
    }

	private void Move()
	{
        if (canMove)
		{
			myTransform.position = Vector3.MoveTowards(myTransform.position, nextPosition, Time.deltaTime * SPEED);
			distance = myTransform.position - nextPosition;

			// A squared distance of 0.005 is about 0.07 units; snapping to the exact target stops
			// float drift from building up between moves.
			if (distance.sqrMagnitude <= 0.005f)
			{
				myTransform.position = nextPosition;

				canMove = false;
				gameManager.SetTouchReady(true);

				ResetCollider();

				if(gameManager.currentControls == GameManager.Controls.tab)
					myTransform.parent.BroadcastMessage("SetSelected", false);

				//selfKill
				if (isFinished)
				{
					// A cube that was headed for its goal but was stopped by a weapon stays active
					// and movable.
					if (stopedByWeapon)
					{
						stopedByWeapon = false;
						isFinished = false;
					}
					else
						this.enabled = false;
				}
				//selfKill
				else if (isKilled)
				{
					enabled = false;
				}

				gameManager.ResultPuzzle();
	        }
		}

		// Runs whether or not the cube is moving, shrinking it toward wurmlochSize once hideCube
		// sets the flag.
		if(isWurmloch)
			myTransform.localScale = Vector3.Lerp(myTransform.localScale, wurmlochSize, wurmlochTime);
	}

	public void Perform(Vector3 direction)
	{
		if(direction == Vector3.zero)
			return;

		gameManager.SetTouchReady(false);
		ColorizeEyes(colorNormal);

		// Example: moving along +x, the nearest blocking hit is at 2.5, Floor gives 2, and the
		// cube stops in the cell before the obstacle; if that hit is its own goal, 2.5 becomes 3
		// and the cube lands on the goal.
		RaycastHit[] hits = Physics.RaycastAll(myTransform.position, direction, Constants.FIELD_WIDTH);

		float distance = Constants.FIELD_WIDTH;
		int index = -1;
		int i = 0;
		string goalCubeType = "GoalCube_Metal";
		string otherGoalCube = "GoalCube";

        for (; i < hits.Length; i++)
		{
			RaycastHit hit = hits[i];
			// fixing goalCube bug
			goalCubeType = currentType == CubeType.metal ? "GoalCube" : "GoalCube_Metal";

			// Saws, axes, coins and the other cube type's goal never block, so the cube slides
			// past them and collisions or triggers handle them instead.
			if (hit.distance < distance && hit.transform.tag != "saw" && hit.transform.tag != "axe" &&
				hit.transform.tag != "coin" && hit.transform.name != goalCubeType)
			{
				index = i;
				distance = hit.distance;
            }

			// The nearest hit is taken only on the last iteration, and break leaves i below
			// hits.Length; with no hits or none that block, i reaches hits.Length and the cube
			// heads off the field.
			if(i == hits.Length - 1 && index >= 0)
			{
				RaycastHit newHit = hits[index];

				// fixing goalCube bug
				otherGoalCube = currentType == CubeType.metal ? "GoalCube_Metal" : "GoalCube";

				if (newHit.transform.name == otherGoalCube)
				{
					nextPosition = myTransform.position + (direction * (Mathf.Floor(newHit.distance) + 1));
					isFinished = true;
				}
				else
				{
					nextPosition = myTransform.position + (direction * Mathf.Floor(newHit.distance));
				}

				break;
			}
		}

		if(i == hits.Length)
		{
			nextPosition = myTransform.position + (direction * Constants.FIELD_WIDTH);
			canLeave = true;
		}

		// An obstacle in the adjacent cell floors the move to 0, so the input is re-enabled and no
		// step is counted.
		if(transform.position == nextPosition)
		{
			gameManager.SetTouchReady(true);
			return;
		}

		soundManager.Play("game_step", 1f);
        canMove = true;

		if(gameManager.currentControls == GameManager.Controls.tab)
			myTransform.parent.BroadcastMessage("SetSelected", true);

		gameManager.countStep();
        PositionCollider(direction);
        SetupWurmloch(direction);
		stopedByWeapon = false;
    }

	/// <summary>
	/// With FIELD_WIDTH 12 and FIELD_HEIGHT 7, the wurmloch is placed at x 12 for +x, x -1 for -x,
	/// z 7.6 for +z and z -0.6 for -z.
	/// </summary>
	private void SetupWurmloch(Vector3 direction)
	{
		if(canLeave)
		{
			Vector3 position = myTransform.position;
			// The wurmloch sits offset/1.2, which is 1 unit, past the field on x, and offset/2,
			// which is 0.6 units, past it on z.
			float offset = 1.2f;

			if (direction.x != 0)
			{
				if (direction.x > 0)
					wurmloch.position = new Vector3(Constants.FIELD_WIDTH - 1f + (offset/1.2f), position.y, position.z);
				else
					wurmloch.position = new Vector3(-offset/1.2f, position.y, position.z);
			}
			else
			{
				if (direction.z > 0)
					wurmloch.position = new Vector3(position.x, position.y, Constants.FIELD_HEIGHT + (offset/2f));
				else
					wurmloch.position = new Vector3(position.x, position.y, -offset/2f);
			}

			StartCoroutine(StartWurmloch());
		}
    }

    private IEnumerator StartWurmloch()
    {
        yield return new WaitForSeconds(0.1f);
        wurmloch.GetComponent<ParticleSystem>().Play(true);
    }

    /// <summary>
    /// Stretches the child collider to 1.5 and pushes it half a cell forward, so it touches
    /// obstacles ahead of the mesh; ResetCollider undoes this when the cube arrives or collides.
    /// </summary>
    private void PositionCollider(Vector3 direction)
	{
		if(myCollider == null)
            return;

        if (direction.x > 0)
        {
            myCollider.localScale = new Vector3(1.5f, 1, 1);
            myCollider.Translate(new Vector3(0.5f, 0, 0));
        }
        else if (direction.x < 0)
        {
            myCollider.localScale = new Vector3(1.5f, 1, 1);
            myCollider.Translate(new Vector3(-0.5f, 0, 0));
        }
        else if (direction.z > 0)
        {
            myCollider.localScale = new Vector3(1, 1, 1.5f);
            myCollider.Translate(new Vector3(0, 0, 0.5f));
        }
        else if (direction.z < 0)
        {
            myCollider.localScale = new Vector3(1, 1, 1.5f);
            myCollider.Translate(new Vector3(0, 0, -0.5f));
        }
    }

	public void ResetCollider()
	{
        if (myCollider == null)
            return;

        myCollider.localScale = Vector3.one;
        myCollider.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Sends the cube to the cell beside the weapon on the cube's side: a cube at z 5 in line with
    /// a weapon at z 3 stops at z 4. Off line, it takes the weapon's coordinate on the axis it
    /// moves along.
    /// </summary>
    public void KillSelf(Vector3 position)
	{
        isFinished = false;

        // if I stand before
		if (Mathf.Approximately(myTransform.position.x, position.x))
        {
			if(myTransform.position.z > position.z)
			{
				nextPosition.z = position.z + 1f;
			}
			else
			{
                nextPosition.z = position.z - 1f;
			}
        }
        else if(Mathf.Approximately(myTransform.position.z, position.z))
        {
            if (myTransform.position.x > position.x)
            {
                nextPosition.x = position.x + 1f;
            }
            else
            {
                nextPosition.x = position.x - 1f;
            }
        }
        else if(Mathf.Approximately(myTransform.position.z, nextPosition.z))
        {
            nextPosition.x = position.x;
        }
        else
        {
            nextPosition.z = position.z;
        }

		if(gameManager.currentControls == GameManager.Controls.tab)
		{
			isSelected = false;
            controller.Unassign();
        }

		isKilled = true;
        ColorizeEyes(colorWeapon);

        // isKilled is set before this call so the manager sees this cube as killed.
        gameManager.CheckKilled();
	}

	/// <summary>
	/// Receives the "SetSelected" broadcast; killed cubes keep their weapon colour, and finished
	/// cubes keep their eye colour.
	/// </summary>
	public void SetSelected(bool isSelected)
	{
		if (!isSelected && !isFinished && !isKilled)
			ColorizeEyes(colorNormal);
		else if (isKilled)
			ColorizeEyes(colorWeapon);

		this.isSelected = isSelected;
	}

	private void OnMouseDown()
	{
		if(gameManager.IsPaused() || gameManager.currentControls == GameManager.Controls.slide)
			return;

		if(gameManager.currentMode == GameManager.GameMode.puzzle && gameManager.isSolving)
			return;

		if (isFinished || isKilled) return;

        if (!isSelected)
		{
			// Deselects every sibling first, so at most one cube is highlighted and assigned to
			// the controller.
			myTransform.parent.BroadcastMessage("SetSelected", false);
			isSelected = true;
            controller.Assign(gameObject);
            soundManager.Play("go_forward", 1f);
            ColorizeEyes(colorHighlight);
        }
		else
		{
			isSelected = false;
			controller.Unassign();
			soundManager.Play("go_backward", 1f);
            ColorizeEyes(colorNormal);
        }
	}

	public bool getFinished()
	{
		return isFinished;
	}

    public bool getKilled()
    {
        return isKilled;
    }
		
	private void OnCollisionEnter(Collision collision)
	{
		GameObject main = collision.gameObject;

		if(main.tag == "Weapon")
			ResetCollider();
		else if(main.name == "WeaponCollider" || main.name == "WeaponCollider2")
		{
            // High weapon parts, or WeaponCollider2, always kill; lower parts kill only a cube in
            // line with the weapon and otherwise just stop it. The weapon root is four parents up,
            // two more under "Layer0_003", and three more if no Weapon component is found.
            if (main.transform.position.y >= 1f || main.name == "WeaponCollider2")
			{
				main = main.transform.parent.parent.parent.parent.gameObject;
	            if (main.name == "Layer0_003")
	                main = main.transform.parent.parent.gameObject;

				if(main.name.Equals("DoubleAxe") || main.name.Equals("RoundAxe"))
					soundManager.Play("axe", 0.85f);
				else if(main.name.Equals("SawTop"))
					soundManager.Play("saw", 0.5f);

				Weapon weapon = main.GetComponent<Weapon>();

				if(weapon == null)
				{
					main = main.transform.parent.parent.parent.gameObject;
					weapon = main.GetComponent<Weapon>();
				}

				KillSelf(main.transform.position); //only cube, not weapon
				// The splitter effect plays 0.4 above the cell where the killed cube stops.
				Vector3 splitterPosition = nextPosition + new Vector3(0, 0.4f, 0);

				weapon.PlaySplitter(splitterPosition);
				weapon.Finish();
			}
			else
			{
				main = main.transform.parent.parent.parent.parent.gameObject;
	            if (main.name == "Layer0_003")
	                main = main.transform.parent.parent.gameObject;

				Vector3 weaponPosition = main.transform.position;

				if (Mathf.Approximately(myTransform.position.x, weaponPosition.x) ||
					Mathf.Approximately(myTransform.position.z, weaponPosition.z))
				{
					if(main.name.Equals("DoubleAxe") || main.name.Equals("RoundAxe"))
						soundManager.Play("axe", 0.85f);
					else if(main.name.Equals("SawTop"))
						soundManager.Play("saw", 0.5f);

					Weapon weapon = main.GetComponent<Weapon>();

					if(weapon == null)
					{
						main = main.transform.parent.parent.parent.gameObject;
						weapon = main.GetComponent<Weapon>();
					}

					KillSelf(main.transform.position); //only cube, not weapon
					Vector3 splitterPosition = nextPosition + new Vector3(0, 0.4f, 0);

					weapon.PlaySplitter(splitterPosition);
					weapon.Finish();
				}
				else
				{
					stopedByWeapon = true;

					// Rounds the axis of motion to the nearest cell so the cube stops beside the
					// weapon.
					if(Mathf.Approximately(myTransform.position.z, nextPosition.z))
						nextPosition.x = Mathf.Round(myTransform.position.x);
					else
						nextPosition.z = Mathf.Round(myTransform.position.z);
				}
			}
		}
		//stopped by another cube
		else if (main.name == "ActionCube" || main.name == "ActionCube_Metal")
		{
			ResetCollider();

			// The cube stops at the next whole cell in its direction: from x 3.3, moving +x gives
			// 4 and moving -x gives 3.
			if(Mathf.Approximately(myTransform.position.z, nextPosition.z))
			{
				if (nextPosition.x > myTransform.position.x)
                    nextPosition.x = Mathf.Ceil(myTransform.position.x);
				else
					nextPosition.x = Mathf.Floor(myTransform.position.x);
			}
			else
			{
				if (nextPosition.z > myTransform.position.z)
                    nextPosition.z = Mathf.Ceil(myTransform.position.z);
				else
					nextPosition.z = Mathf.Floor(myTransform.position.z);
			}
		}

		// Any collision while heading off the field cancels the exit: particles stop, and the
		// wurmloch is parked after 1.1 seconds.
		if(canLeave)
		{
            canLeave = false;
            StartCoroutine(ResetWurmloch());
            wurmloch.particleSystem.Stop();
		}
	}

	private void OnTriggerEnter(Collider collider)
	{
        GameObject other = collider.gameObject;
		string goalCubeType = currentType == CubeType.metal ? "GoalCube_Metal" : "GoalCube";

		// finalEvent makes the goal handling run once; Finish returning false turns the eyes green
		// after 0.075 seconds.
		if (other.name.Equals(goalCubeType) && !finalEvent)
		{
			if(isKilled)
				return;

			ResetCollider();

			GoalCube goal = other.GetComponent<GoalCube>();

            if (!goal.Finish())
            {
				StartCoroutine(Colorize());
                finalEvent = true;
            }
        }
		else if (other.name.Equals("Wurmloch"))
		{
            StartCoroutine(hideCube(0.25f));
		}
        else if (other.name.Equals("Coin"))
        {
            gameManager.CollectCoin();
            StartCoroutine(TakeCoin(other));
        }
	}

	private IEnumerator ResetWurmloch()
	{
        yield return new WaitForSeconds(1.1f);
        // Parks the wurmloch outside the field.
        wurmloch.transform.position = new Vector3(-3, 0, -3);
    }

	private IEnumerator Colorize()
	{
		yield return new WaitForSeconds(0.075f);
		ColorizeEyes(colorGoal);
	}

    private IEnumerator TakeCoin(GameObject coin)
    {
        yield return new WaitForSeconds(0.075f);
        soundManager.Play("coin", 1f);
        Destroy(coin);
    }

	/// <summary>
	/// With delay 0.25: after 0.095 seconds the shrink starts, 0.155 seconds later the model hides
	/// and the motion stops, and the level reloads 0.5 seconds after that.
	/// </summary>
	private IEnumerator hideCube(float delay)
	{
        soundManager.Play("zing", 1f);

        yield return new WaitForSeconds(diff);
        wurmlochTime = delay - diff;
        isWurmloch = true;
        yield return new WaitForSeconds(wurmlochTime);
        myModel.SetActive(false);
        wurmloch.particleSystem.Stop(true);
        canMove = false;
        
        yield return new WaitForSeconds(0.5f);
        gameManager.ReloadLevel(true);
    }

	/// <summary>
	/// Unlike getFinished, this is also true for killed cubes.
	/// </summary>
	public bool IsFinished()
    {
        return (isFinished || isKilled);
    }
}
