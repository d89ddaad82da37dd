/*
 * Sets the eyes' material to the inspector colour once, on Awake, if eyes are assigned.
 */
using UnityEngine;

public class ColorizeCube : MonoBehaviour {

	public Color color;
    public GameObject cubeEyes;

    private void Awake() {

      if (cubeEyes != null)
        cubeEyes.renderer.material.color = color;
  }
}
