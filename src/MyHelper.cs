using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Delayed scene loads and quitting for the menu and the tutorial, and the key that signs the
/// online requests.
/// </summary>
public class MyHelper : MonoBehaviour
{
	/// <summary>
	/// Shared with the online server, which checks each request's ak against it.
	/// </summary>
	public const string APP_KEY = "example_app_key";

	/// <summary>
	/// Lower-case hex MD5 of the UTF-8 text.
	/// </summary>
	public static string Md5Sum(string text)
	{
		byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text));
		StringBuilder hex = new StringBuilder();
		foreach (byte b in hash)
			hex.Append(b.ToString("x2"));
		return hex.ToString();
	}

	public void LoadScene(string name, float delay)
	{
		StartCoroutine(Load(name, delay));
	}

	/// <summary>
	/// Loads the saved chapter and level, e.g. chapter 2 level 5 gives "Level2_5".
	/// </summary>
	public void LoadContinue(float delay)
	{
		LoadScene("Level" + PlayerPrefs.GetInt("chapter") + "_" + PlayerPrefs.GetInt("level"), delay);
	}

	public void QuitApplication(float delay)
	{
		StartCoroutine(Quit(delay));
	}

	IEnumerator Load(string name, float delay)
	{
		yield return new WaitForSeconds(delay);
		Application.LoadLevel(name);
	}

	IEnumerator Quit(float delay)
	{
		yield return new WaitForSeconds(delay);
		Application.Quit();
	}
}
