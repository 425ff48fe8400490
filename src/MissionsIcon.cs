/*
 * Shows a mission icon's level, notification count, time text and level bar, and cross-fades its
 * state images. UpdateView and UpdateTime run Awake themselves when it has not yet run, so calls
 * made before activation still find prepared images. SetState enables the component so that Update
 * fades the images, and Update turns the component off again once no image is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionsIcon : MonoBehaviour
{
	public Image[] images;
	int currentState;
	Color c0;
	Color c1;

	public GameObject notificationObject;
	public Text notificationText;

	public Text levelTxt;
	public Text missionsTime;

	public Image levelProgressBar;

	bool awaked;
	public float speed = 4;
	int currentLevel = -1;

	bool firstHardSet = true;

	/// <summary>
	/// Images start transparent and disabled; the flag lets callers run this early without
	/// repeating it.
	/// </summary>
	void Awake()
	{
		if ( awaked ) {
			return;
		}

		awaked = true;
		c1 = Color.white;
		c0 = c1; 
		c0.a = 0;

		for( int i = 0 ; i < images.Length ; i++ )
		{
			if( images[i] != null )
			{
				images[i].color = c0;
				images[i].enabled = false;
			}
		}

		if( levelProgressBar != null )
		{
			levelProgressBar.fillAmount = 0;
		}
	}

	/// <summary>
	/// The first call snaps the chosen image to opaque; later calls let Update fade it in.
	/// </summary>
	void SetState( int state )
	{
		if ( !awaked ) {
			Awake();
		}

		currentState = Mathf.Clamp( state, 0, images.Length - 1  );
		images[currentState].enabled = true;
		if ( firstHardSet ) {
			firstHardSet = false;
			images[currentState].color = c1;
		}
		enabled = true; //anim
	}

	void SetNotification( int count )
	{
		if( notificationObject != null )
		{
			notificationObject.SetActive( count > 0 );
			notificationText.text = count + string.Empty;
		}
	}

	public void UpdateView( int state, int notificationCount, int levelNo)
	{
		if ( !awaked ) {
			Awake();
		}

		// -1 marks the first call, which skips particles; later level changes burst only while the
		// label lies on screen.
		if ( currentLevel == -1 ) {

		} else {
			if( currentLevel != levelNo && levelTxt != null )
			{
				if( new Rect( 0, 0, Screen.width, Screen.height ).Contains( levelTxt.rectTransform.position ) )
				{
					ParticlesManager.Instance.ShowParticles( Color.yellow, levelTxt.transform.position, 50 );
				}
			}
		}
		currentLevel = levelNo;
		
		if( levelTxt != null )
		{
			levelTxt.text = "LVL <color=#ffff00ff>" + levelNo + "</color>";
		}
		SetNotification( notificationCount );
		SetState( state );

		if( levelProgressBar != null )
		{
			levelProgressBar.fillAmount = MissionsManager.Instance.PlayerLevelUpProgres;
		}
	}

	public void UpdateTime( string timeString )
	{
		if ( !awaked ) {
			Awake();
		}

		if( missionsTime != null )
		{
			missionsTime.text = timeString;
		}
	}

	/// <summary>
	/// Non-current images fade toward transparent and are disabled below alpha 0.05.
	/// </summary>
	void Update()
	{
		bool fadeAnimIsDone = true;
		for( int i = 0 ; i < images.Length ; i++ )
		{
			if( images[i] != null && images[i].enabled )
			{
				if( i == currentState )
				{
					images[i].color = Color.Lerp( images[i].color, c1, Time.deltaTime * speed );
				}
				else
				{
					images[i].color = Color.Lerp( images[i].color, c0, Time.deltaTime * speed );

					if( images[i].color.a < 0.05f )
					{
						images[i].enabled = false;
					}
				}
				fadeAnimIsDone = false;
			}
		}
		if( fadeAnimIsDone )
		{
			enabled = false;
		}
	}
}
