// The level's steps in time with its music (one step per brick, spread evenly over the music; a turn
// brick's step needs a tap), and the clock the game trusts: the time server's answer moved on by the
// time passed since (the device clock until it answers; stubs/TimeServer stands in for the server).
using System;
using UnityEngine;

public class GameTimer : MonoBehaviour
{
	private static GameTimer instance = null;
	public static GameTimer Instance
	{
		get {
			if( instance == null )
			{
				instance = FindObjectOfType(typeof(GameTimer)) as GameTimer;
				if( instance == null )
				{
					return null;
				}
			}
			return instance;
		}
	}

	static readonly DateTime epoch = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public AudioSource music;

	[NonSerialized]
	public int startStep;
	[NonSerialized]
	public bool[] currentInputTab = new bool[0];
	[NonSerialized]
	public float currentStepInterval;
	[NonSerialized]
	public float[] Samples = new float[64];

	[NonSerialized]
	public bool timeRecievedFromServer;
	public Action<DateTime> OnTimeFromServerRecieved;

	DateTime clockTime = DateTime.UtcNow;
	float clockRealtime;

	/// <summary>
	/// Music time at which play starts: the start of startStep.
	/// </summary>
	public float StartTime
	{
		get { return startStep * currentStepInterval; }
	}

	public float GameTime
	{
		get { return music.time; }
	}

	void Awake()
	{
		clockTime = DateTime.UtcNow;
		clockRealtime = Time.realtimeSinceStartup;
	}

	void Start()
	{
		LevelManager.Instance.OnLevelLoadIsDone += HandleOnLevelLoaded;
		GameManager.Instance.OnGameStart += HandleOnGameStart;
		GameManager.Instance.OnGameOver += StopMusic;
		GameManager.Instance.OnGameLevelWin += StopMusic;
		enabled = false;

		StartTimeFromServerRequest();
	}

	void HandleOnLevelLoaded(int levelID)
	{
		LevelInfo levelInfo = LevelManager.Instance.currentLevelInfo;
		music.clip = Resources.Load<AudioClip>("Music/" + levelInfo.levelName);

		currentInputTab = new bool[levelInfo.pathLength];
		for (int i = 0; i < currentInputTab.Length; i++)
		{
			currentInputTab[i] = SceneLookManager.Instance.GetBrickWithDepth(i).myBehaviourType != Brick.BlockBehaviour.walkOnPass;
		}
		currentStepInterval = music.clip.length / currentInputTab.Length;
	}

	void HandleOnGameStart()
	{
		music.mute = !SoundManager.Instance.music_on;
		music.Play();
		music.time = StartTime;
		enabled = true;
	}

	void Update()
	{
		music.GetSpectrumData(Samples, 0, FFTWindow.BlackmanHarris);
	}

	public void SetPause(bool pause)
	{
		if (pause)
		{
			music.Pause();
		}
		else
		{
			music.UnPause();
		}
	}

	public void StopMusic()
	{
		music.Stop();
		enabled = false;
	}

	DateTime Now
	{
		get { return clockTime.AddSeconds(Time.realtimeSinceStartup - clockRealtime); }
	}

	public int GetNowSeconds()
	{
		return ConvertDateTimeToNowSeconds(Now);
	}

	public int GetNowDays()
	{
		return GetNowSeconds() / (60 * 60 * 24);
	}

	public int ConvertDateTimeToNowSeconds(DateTime time)
	{
		return (int)(time.ToUniversalTime() - epoch).TotalSeconds;
	}

	public DateTime GetServerLocalTime()
	{
		return Now.ToLocalTime();
	}

	public void StartTimeFromServerRequest()
	{
		TimeServer.RequestTime(HandleTimeFromServer);
	}

	void HandleTimeFromServer(DateTime time)
	{
		clockTime = time;
		clockRealtime = Time.realtimeSinceStartup;
		timeRecievedFromServer = true;

		if (OnTimeFromServerRecieved != null)
		{
			OnTimeFromServerRecieved(time);
		}
	}
}
