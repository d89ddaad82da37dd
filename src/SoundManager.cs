using UnityEngine;

/// <summary>
/// Plays the named effect clips once and loops the menu music. The scene hands in the clips; the
/// saved options start effects or music off, as the options screens store them (1 == off).
/// </summary>
public class SoundManager : MonoBehaviour
{
	public AudioClip[] clips;
	public AudioSource musicSource;

	private bool noSound;
	private bool noMusic;

	void Awake()
	{
		noSound = PlayerPrefs.GetInt("effects") == 1;
		noMusic = PlayerPrefs.GetInt("music") == 1;
	}

	public void Play(string name, float volume)
	{
		if (noSound)
			return;

		audio.PlayOneShot(FindClip(name), volume);
	}

	/// <summary>
	/// Loops one of the named clips, picked at random; with music off it waits for SetNoMusic(false).
	/// </summary>
	public void PlayMusic(string[] names)
	{
		musicSource.clip = FindClip(names[Random.Range(0, names.Length)]);
		musicSource.loop = true;

		if (!noMusic)
			musicSource.Play();
	}

	public void SetNoSound(bool noSound)
	{
		this.noSound = noSound;
	}

	public void SetNoMusic(bool noMusic)
	{
		this.noMusic = noMusic;

		if (noMusic)
			musicSource.Stop();
		else if (musicSource.clip != null && !musicSource.isPlaying)
			musicSource.Play();
	}

	private AudioClip FindClip(string name)
	{
		foreach (AudioClip clip in clips)
		{
			if (clip.name == name)
				return clip;
		}

		return null;
	}
}
