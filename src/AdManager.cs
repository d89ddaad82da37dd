using UnityEngine;

/// <summary>
/// Shows and hides the ad banner; the ad network itself is not part of this code.
/// </summary>
public class AdManager : MonoBehaviour
{
	public GameObject banner;

	public void ShowBanner()
	{
		banner.SetActive(true);
	}

	public void HideBanner()
	{
		banner.SetActive(false);
	}
}
