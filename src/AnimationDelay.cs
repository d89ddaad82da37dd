/*
 * Plays the object's legacy animation once, after waiting delay seconds from Start.
 */
using UnityEngine;
using System.Collections;

public class AnimationDelay : MonoBehaviour {
	public float delay;

	void Start() {
		StartCoroutine(StartAnimation());
	}

	IEnumerator StartAnimation() {
		yield return new WaitForSeconds(delay);

		animation.Play();
	}
}
