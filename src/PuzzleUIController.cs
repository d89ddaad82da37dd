using UnityEngine;

/// <summary>
/// The lifes and steps labels of a puzzle played within a chapter (GameManager in normalPuzzle).
/// </summary>
public class PuzzleUIController : MonoBehaviour
{
	//Lifes label
	public UILabel textLifes;
	//Steps label
	public UILabel textSteps;
	//Scale steps background when refresh
	public TweenScale tweenStepsBG;
	//Scale steps label when refresh
	public TweenScale tweenSStepsText;

	//Refresh lifes label
	public void RefreshLifes(string text)
	{
		textLifes.text = text;
	}

	//Refresh steps label and play scale animation
	public void RefreshSteps(string text, bool animation)
	{
		textSteps.text = text;
		if (animation)
		{
			tweenStepsBG.Reset();
			tweenSStepsText.Reset();
			tweenStepsBG.Play(true);
			tweenSStepsText.Play(true);
		}
	}
}
