/*
 * Marks a goal as reached only once: the first Finish call returns false and starts a coroutine
 * that waits 0.12 seconds, shows the stars, plays a sound and asks the GameManager tagged
 * _application to check for a win, while later calls just return true.
 */
using UnityEngine;
using System.Collections;

public class GoalCube : MonoBehaviour 
{
	private SoundManager soundManager;
    private GameManager gameManager;

    public GameObject stars;

    private bool finish;

    void Awake()
    {
        gameManager = GameObject.FindGameObjectWithTag("_application").GetComponent<GameManager>();
        soundManager = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManager>();

        if (stars != null)
        {
            stars.SetActive(false);
        }
    }

	void OnTriggerEnter(Collider collider)
	{

	}

    public bool Finish()
    {
        if (finish)
        {
            return true;
        }

        finish = true;

        StartCoroutine(CallStars());

        return false;
    }

    public IEnumerator CallStars()
    {
        yield return new WaitForSeconds(0.12f);

        stars.SetActive(true);
        soundManager.Play("game_goal", 0.75f);

        gameManager.ResultGame();
    }
}
