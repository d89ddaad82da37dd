/*
 * Grid size used for raycast length, off-field travel and wurmloch placement.
 */
using UnityEngine;

public class Constants : MonoBehaviour {

	public static int FIELD_WIDTH = 12;
	public static int FIELD_HEIGHT = 7;

}
