using UnityEngine;
using System.Collections;

/// <summary>
/// A picture puzzle: each piece (an ActionCube) has its target cell, and the picture is whole when
/// every piece stands on its own. GameManager asks after each settled move.
/// </summary>
public class Puzzle : MonoBehaviour
{
	// Seconds that SolvePuzzle takes to move the pieces into place.
	private const float SOLVE_TIME = 1f;

	public ActionCube[] pieces;
	public Transform[] targets;
	//Win screen
	public GameObject winScreen;
	//Coins label on the win screen
	public UILabel winCoins;

	private GameManager gameManager;

	void Awake()
	{
		gameManager = GameObject.FindGameObjectWithTag("_application").GetComponent<GameManager>();
	}

	public bool CheckWin()
	{
		for (int i = 0; i < pieces.Length; i++)
		{
			if (pieces[i].transform.position != targets[i].position)
				return false;
		}

		return true;
	}

	public void ShowWinGUI(int coins)
	{
		winCoins.text = coins + string.Empty;
		winScreen.SetActive(true);
	}

	public void SolvePuzzle()
	{
		StartCoroutine(MovePieces());
	}

	/// <summary>
	/// Glides every piece from where it stands onto its target, then lets GameManager run the win
	/// check as after a move.
	/// </summary>
	IEnumerator MovePieces()
	{
		Vector3[] starts = new Vector3[pieces.Length];
		for (int i = 0; i < pieces.Length; i++)
			starts[i] = pieces[i].transform.position;

		for (float time = 0f; time < SOLVE_TIME; time += Time.deltaTime)
		{
			for (int i = 0; i < pieces.Length; i++)
				pieces[i].transform.position = Vector3.Lerp(starts[i], targets[i].position, time / SOLVE_TIME);
			yield return null;
		}

		for (int i = 0; i < pieces.Length; i++)
			pieces[i].transform.position = targets[i].position;

		gameManager.ResultPuzzle();
	}
}
