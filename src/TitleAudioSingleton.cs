using UnityEngine;

[RequireComponent(typeof(AudioSource))]
/// <summary>
/// The title music: one object that lives across the menus and plays on its own AudioSource.
/// </summary>
public class TitleAudioSingleton : MonoBehaviour
{
	public static TitleAudioSingleton Instance;

	void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
		GetComponent<AudioSource>().Play();
	}

	/// <summary>
	/// Stops the music for good, as a level begins.
	/// </summary>
	public void DestroyInstance()
	{
		Destroy(gameObject);
		Instance = null;
	}
}
