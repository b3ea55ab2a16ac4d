using UnityEngine;

/// <summary>
/// The saved sound and music settings (both on by default), the menu button sound and the music.
/// </summary>
public class SoundsManager : MonoBehaviour
{
	public static SoundsManager instance;

	private const string AUDIO_KEY = "ENABLEAUDIO";
	private const string MUSIC_KEY = "ENABLEMUSIC";

	public AudioSource DiamondSound;
	[SerializeField] private AudioSource menuButtonSound;
	[SerializeField] private AudioSource music;

	public static bool EnableAudio
	{
		get { return PlayerPrefs.GetInt(AUDIO_KEY, 1) == 1; }
		set { PlayerPrefs.SetInt(AUDIO_KEY, value ? 1 : 0); }
	}

	/// <summary>
	/// Setting it starts or stops the music at once.
	/// </summary>
	public static bool EnableMusic
	{
		get { return PlayerPrefs.GetInt(MUSIC_KEY, 1) == 1; }
		set
		{
			PlayerPrefs.SetInt(MUSIC_KEY, value ? 1 : 0);
			if (instance)
			{
				instance.UpdateMusic();
			}
		}
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		UpdateMusic();
	}

	private void UpdateMusic()
	{
		if (!EnableMusic)
		{
			music.Stop();
		}
		else if (!music.isPlaying)
		{
			music.Play();
		}
	}

	public void PlayMenuButtonSound()
	{
		if (EnableAudio)
		{
			menuButtonSound.Play();
		}
	}
}
