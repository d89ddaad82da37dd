/*
 * On first launch, picks a quality level from the CPU core count and stores a graphics preference,
 * then loads the Menu scene a frame after Start.
 */
using UnityEngine;
using System.Collections;

public class Redirect : MonoBehaviour 
{
    private void Start()
    {
        StartCoroutine(LoadMenu());
    }

    IEnumerator LoadMenu()
    {
        // Waits one frame before switching scenes.
        yield return null;
        Application.LoadLevel("Menu");
    }

    void Awake() 
    {
        // GetInt returns 0 when the key is unset, so this runs only until a nonzero value has been
        // stored.
        if (PlayerPrefs.GetInt("graphics") == 0)
        {
            if (SystemInfo.processorCount == 1)
            {
                // Example: a single-core device stores 2 and requests quality index 0.
                PlayerPrefs.SetInt("graphics", 2);
                StartCoroutine(ChangeQualitySettings(0));
            }
            else if (SystemInfo.processorCount == 2)
            {
                PlayerPrefs.SetInt("graphics", 3);
                StartCoroutine(ChangeQualitySettings(1));
            }
            else
            {
                PlayerPrefs.SetInt("graphics", 1);
                StartCoroutine(ChangeQualitySettings(2));
            }
        }
    }

    IEnumerator ChangeQualitySettings(int level)
    {
        // This runs before the first yield, so it finishes inside the StartCoroutine call in
        // Awake.
        if(QualitySettings.GetQualityLevel() != level)
        {
            QualitySettings.SetQualityLevel(level, true);
        }
        yield return null;
    }
}
