using UnityEngine;

/// <summary>
/// Plays the mesh animation once after animationDelay seconds at animationSpeed. After Finish is
/// called it counts down killDelay and then stops the animation.
/// </summary>
public class Weapon : MonoBehaviour {

	public float animationSpeed = 1.0f;
	public float killDelay = 0.2f;
	public Transform mesh;
	public ParticleSystem splitter;
	public float animationDelay;
	private bool isAnimated;
	private bool isFinished;
	// Use this for initialization
	void Start () {
		foreach (AnimationState state in mesh.animation)
		{
			state.speed = animationSpeed;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The branches run in order: the delay countdown, a single Play, then the kill countdown
		// once Finish has set isFinished.
		if (animationDelay > 0) {
			animationDelay -= Time.deltaTime;
		} else if (!isAnimated) {
			mesh.animation.Play();
			isAnimated = true;
		} else if (isFinished) {
			if (killDelay <= 0) {
				mesh.animation.Stop();
			}
			killDelay -= Time.deltaTime;
		}
	}
	public void PlaySplitter(Vector3 position) {
		if (splitter != null) {
			splitter.transform.position = position;
			splitter.Play();
		}
	}

	public void Finish() {
		isFinished = true;
	}
}
