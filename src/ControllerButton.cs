/*
 * Forwards a click on an on-screen button to the Controller, with the button object's name as the
 * command; Awake must first find the tagged GameManager and Controller objects.
 */
using UnityEngine;

public class ControllerButton : MonoBehaviour
{
    private Controller controller;
	private GameManager gameManager;

    private void Awake()
    {
		gameManager = GameObject.FindGameObjectWithTag("_application").GetComponent<GameManager>();
        controller = GameObject.FindGameObjectWithTag("Controller").GetComponent<Controller>();
    }

    private void OnMouseDown()
    {
		// On-screen buttons do nothing while slide controls are active.
		if (gameManager.currentControls == GameManager.Controls.slide)
			return;

        controller.Control(name);
    }
}
