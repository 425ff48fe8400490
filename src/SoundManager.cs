// Plays the game's sound effects (clips loaded from Resources under sfxPath) through its AudioSources,
// and holds the menu music and the player's music on/off choice (kept in PlayerPrefs).
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public enum Sound
	{
		buttonDown,
		crown,
		openChest,
		levelUp,
		notification,
		diamondCollect
	}

	private static SoundManager instance = null;
	public static SoundManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
			}
			return instance;
		}
	}

	public string sfxPath = "Sfx/";
	public AudioSource music;

	/// <summary>Channel 0 plays the plain sounds; other channels let a sound take its own pitch.</summary>
	AudioSource[] channels;
	AudioClip[] clips;

	const string musicOnKey = "music_on";

	public bool music_on
	{
		get { return PlayerPrefs.GetInt(musicOnKey, 1) == 1; }
		set { PlayerPrefs.SetInt(musicOnKey, value ? 1 : 0); }
	}

	void Awake()
	{
		channels = new AudioSource[2];
		for (int i = 0; i < channels.Length; i++)
		{
			channels[i] = gameObject.AddComponent<AudioSource>();
		}

		clips = new AudioClip[System.Enum.GetValues(typeof(Sound)).Length];
		for (int i = 0; i < clips.Length; i++)
		{
			clips[i] = Resources.Load<AudioClip>(sfxPath + (Sound)i);
		}
	}

	public void Play(Sound sound)
	{
		Play(sound, false);
	}

	public void Play(Sound sound, bool loop)
	{
		Play(sound, 0, 1f, loop);
	}

	public void Play(Sound sound, int channel, float pitch, bool loop)
	{
		AudioSource source = channels[channel];
		source.clip = clips[(int)sound];
		source.pitch = pitch;
		source.loop = loop;
		source.Play();
	}

	public void StopMusic()
	{
		music.Stop();
	}
}
