/*
 * Places a four-arrow direction picker over a chosen cube and turns the picked arrow into a
 * one-unit move of that cube. Assign shows only the arrows whose neighbouring cell is free,
 * AssignSlide shows the single arrow for a named direction, and Control or Unassign hide the
 * picker again. Arrow indices 0 to 3 mean backward, forward, left and right in every method here.
 */
using UnityEngine;

public class Controller : MonoBehaviour {
	public GameObject[] arrows;
	ActionCube target;
	Transform myTransform;
	bool isSlideAssigned;

	void Awake() {
		myTransform = transform;
	}

	// Use this for initialization
	void Start () {
		gameObject.SetActive(false);
	}

	public void Assign(GameObject cube) {
		isSlideAssigned = false;
		// The height is fixed at 0.8 whatever the cube's own y.
		myTransform.position = new Vector3(cube.transform.position.x, 0.8f, cube.transform.position.z);
		target = cube.GetComponent<ActionCube>();

		// Arrow colliders are off while the rays are cast, so the rays cannot hit the arrows
		// themselves.
		SetCollision(false);
		CalculateDirection();
		SetCollision(true);

		gameObject.SetActive(true);
	}

	public void AssignSlide(GameObject cube, string direction) {
		// With this flag set, Unassign leaves the target cube's selection unchanged, and target
		// keeps whatever an earlier Assign set.
		isSlideAssigned = true;

		myTransform.position = new Vector3(cube.transform.position.x, 0.8f, cube.transform.position.z);
		switch (direction) {
		case "backward":
			arrows[0].SetActive(true);
			arrows[1].SetActive(false);
			arrows[2].SetActive(false);
			arrows[3].SetActive(false);
			break;
		case "forward":
			arrows[0].SetActive(false);
			arrows[1].SetActive(true);
			arrows[2].SetActive(false);
			arrows[3].SetActive(false);
			break;
		case "left":
			arrows[0].SetActive(false);
			arrows[1].SetActive(false);
			arrows[2].SetActive(true);
			arrows[3].SetActive(false);
			break;
		case "right":
			arrows[0].SetActive(false);
			arrows[1].SetActive(false);
			arrows[2].SetActive(false);
			arrows[3].SetActive(true);
			break;
		// An unknown direction leaves the arrows as they were.
		default:
			break;
		}

		gameObject.SetActive(true);
	}

	public void Unassign() {
		if (!isSlideAssigned) {
			if (target != null) {
				target.SetSelected(false);
			}
		}

		gameObject.SetActive(false);
	}

	public void Control(string direction) {
		gameObject.SetActive(false);

		// Each direction becomes a unit step on the XZ plane, for example "left" gives (-1, 0, 0).
		switch (direction) {
		case "backward":
			target.Perform(new Vector3(0f, 0f, -1f));
			break;
		case "forward":
			target.Perform(new Vector3(0f, 0f, 1f));
			break;
		case "left":
			target.Perform(new Vector3(-1f, 0f, 0f));
			break;
		case "right":
			target.Perform(new Vector3(1f, 0f, 0f));
			break;
		default:
			break;
		}
	}

	void CalculateDirection() {
		for (int i = 0; i < 4; i++) {
			Vector3 direction;
			switch (i) {
			case 0:
				direction = new Vector3(0f, 0f, -1f);
				break;
			case 1:
				direction = new Vector3(0f, 0f, 1f);
				break;
			case 2:
				direction = new Vector3(-1f, 0f, 0f);
				break;
			case 3:
				direction = new Vector3(1f, 0f, 0f);
				break;
			default:
				direction = Vector3.zero;
				break;
			}
			
			RaycastHit hit;
			if (Physics.Raycast(transform.position, direction, out hit, Constants.FIELD_WIDTH)) {
				// Only a hit within one unit hides the arrow, and not if it is a weapon or goal
				// object. For example, a wall at 0.9 hides the arrow, and one at 1.5 does not.
				if (hit.distance <= 1f && hit.transform.name != "WeaponCollider" &&
					hit.transform.name != "GoalCube" && hit.transform.name != "GoalCube_Metal") {
					arrows[i].SetActive(false);
				} else {
					arrows[i].SetActive(true);
				}
			} else {
				arrows[i].SetActive(true);
			}
		}
	}

	void SetCollision(bool collision) {
		foreach (GameObject arrow in arrows) {
			arrow.collider.enabled = collision;
		}
	}
}
