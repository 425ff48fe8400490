/*
 * Runs the pre-level video tutorial screen: it picks the tutorial clips that apply to a level,
 * shows them one at a time on sliding panels, and records which clips the player has seen. Show
 * starts it before a level, using the saved seen-clips bitmask, and ShowExplicit starts it from a
 * menu, using an in-memory bitmask so saved progress is untouched. Init fills clipsForLevelData
 * and lays out navigation dots. The next-button, dot clicks and horizontal swipes then move an
 * index through that list. Hide marks the listed clips as seen and returns to the menu or starts
 * the level. LockInput is set while a panel is sliding, which blocks all navigation until the
 * slide-in callback clears it.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

using static BoardManager;
using static GameDataManager;

public class VideoTutorialController : MonoBehaviour
{
	#region Video clips flags

	/// <summary>
	/// Each value is a single bit, so any set of clips fits in one int. That int is how ShownClips
	/// stores seen clips in prefs and how level info lists a level's clips.
	/// </summary>
	[Flags]
	public enum TutorialClip
	{
		TapToTurn = 1,
		DontTapOnTurns = 2,
		DontSwipe = 4,
		Music = 8,
		DontTapOnUp = 0x10,
		Jumps = 0x20,
		DesertTowers = 0x40,
		Teleports = 0x80,
		DarkMode = 0x100,
		PerfectTaps = 0x200
	}

	/// <summary>
	/// Builds a mask with one bit per enum member: with 10 members, -1 &lt;&lt; 10 is 0xFFFFFC00,
	/// and its complement is 0x3FF, which is every flag from TapToTurn up to PerfectTaps.
	/// </summary>
	private static readonly TutorialClip AllClips = (TutorialClip)~(-1 << Enum.GetValues(typeof (TutorialClip)).Length);

	#endregion

	#region Video clips data

	/// <summary>
	/// Describes one tutorial clip for the inspector. A specificPanelID of -1 means the clip is
	/// shown on the two shared video sub panels. Any other value is an index into specificPanels.
	/// </summary>
	[Serializable]
	public class TutorialClipData
	{
		[UsedImplicitly] public TutorialClip identifier;
		[UsedImplicitly] public string translatorKey;
		[UsedImplicitly] public UnityEngine.Video.VideoClip clip;
		[UsedImplicitly] public Sprite staticImage;
		[UsedImplicitly] public int specificPanelID = -1;
	}

	#endregion

	#region Singleton

	private static VideoTutorialController _instance;

	/// <summary>
	/// Found lazily in the scene on first access, so static members such as ShownClips work even
	/// before this object's Awake has run.
	/// </summary>
	public static VideoTutorialController Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<VideoTutorialController>();
			}
			return _instance;
		}
	}

	#endregion
	
	#region Properties

	public static bool UseStaticImages => GalmeLor.IsLowMemoryDevice;

	/// <summary>
	/// The setter also shows or hides the buttons on every panel, so the buttons disappear while a
	/// slide is running and come back when a slide-in callback unlocks input.
	/// </summary>
	private bool LockInput
	{
		get => lockInput;
		set
		{
			lockInput = value;
			ShowButtons(!lockInput);
		}
	}

	/// <summary>
	/// Compares against the seen-clips store that is active at that moment, so it is true only when
	/// every one of the ten bits is set there.
	/// </summary>
	public static bool AllClipsShown
	{
		get => ShownClips == AllClips;
	}

	#endregion

	[SerializeField, UsedImplicitly] private List<TutorialClipData> clipsData;
	[SerializeField, UsedImplicitly] private VideoTutorialSubPanel[] subPanels;
	[SerializeField, UsedImplicitly] private VideoTutorialSubPanelBase[] specificPanels;
	[SerializeField, UsedImplicitly] private Transform parentDots;
	[SerializeField, UsedImplicitly] private Transform dot;
	[SerializeField, UsedImplicitly] private GameObject backButton;

	private LevelManager.LevelID currentLevelId;
	private TutorialClipData currentClipData;
	private readonly List<TutorialClipData> clipsForLevelData = new List<TutorialClipData>();

	/// <summary>
	/// Chooses which of the two sub panels holds the clip on screen: false means subPanels[0] and
	/// true means subPanels[1]. Every transition flips it, so the two panels alternate.
	/// </summary>
	private bool panelSwapFlag;
	private bool lockInput;
	/// <summary>
	/// Routes ShownClips reads and writes to the in-memory _shownClipsVolatile instead of prefs;
	/// ShowExplicit sets it and Show and Hide clear it.
	/// </summary>
	private bool requestedExplicitly;
	/// <summary>
	/// Index into clipsForLevelData of the clip on screen; the dots and the bounds checks in
	/// ButtonClicked and Update use it.
	/// </summary>
	private int currentTutorialForLevel;

	private Image[] dotsImages;
	private Color dotEnabled;
	private Color dotDisabled;

	#region Initialization

	/// <summary>
	/// Locking input here hides all panel buttons from the start.
	/// </summary>
	private void Awake()
	{
		LockInput = true;

		if (_instance == null)
		{
			_instance = this;
		}

		// Only one kind of media is used per device, so the other kind is unloaded for every
		// entry. On low-memory devices the video clips are unloaded and left null; otherwise the
		// static images are.
		if (UseStaticImages)
		{
			for(var i = 0; i < clipsData.Count; i++)
			{
				Resources.UnloadAsset(clipsData[i].clip);
				clipsData[i].clip = null;
			}				
		}
		else
		{
			for (var i = 0; i < clipsData.Count; i++)
			{
				Resources.UnloadAsset(clipsData[i].staticImage);
				clipsData[i].staticImage = null;
			}
		}		
	}

	/// <summary>
	/// Rebuilds the clip list and the dots for a level. It keeps clips in enum bit order, so the
	/// play order follows the flag values and not the order of clipsData.
	/// </summary>
	private void Init(LevelManager.LevelID levelId, bool onlyUnseen = true)
	{
		dotEnabled = Color.white;
		dotDisabled = dotEnabled;
		dotDisabled.a = 0.5f;

		// clearing out old dot entries
		foreach (Transform o in parentDots.transform) {
			Destroy(o.gameObject);
		}

		currentTutorialForLevel = 0;
		clipsForLevelData.Clear();

		TutorialClip clips = ClipsMatchingLevel(levelId);

		TutorialClip[] enumValues = (TutorialClip[]) Enum.GetValues(typeof(TutorialClip));
		foreach (TutorialClip enumValue in enumValues)
		{
			// skip clips that don't refer to current level
			if ((enumValue & clips) == 0)
			{
				continue;
			}
			
			// skip seen clips if required
			if (onlyUnseen && (enumValue & ~ShownClips) == 0)
			{
				continue;
			}
			
			clipsForLevelData.Add(GetClipData(enumValue));
		}

		// Dots are only created when there is more than one clip; with a single clip no dots exist
		// and UpdateDotColors does nothing.
		if (clipsForLevelData.Count > 1)
		{
			dotsImages = new Image[clipsForLevelData.Count];
			for (int i = 0; i < clipsForLevelData.Count; i++)
			{
				dotsImages[i] = Instantiate(dot, Vector3.zero, Quaternion.identity, parentDots).GetComponent<Image>();
				// The loop variable is copied so that each listener captures its own index rather
				// than the final value of i.
				var j = i;
				dotsImages[i].gameObject.SetActive(true);
				dotsImages[i].GetComponent<Button>().onClick.AddListener(() => DotClicked(j));
			}

			int distanceBetweenDots = 80;
			int heightDots = -800;
			int numberColumns = clipsForLevelData.Count;

			bool pair = false;
			pair = (numberColumns % 2 == 0) ? true : false;
			
			// Centres the row of dots on x = 0. With 3 dots, position is -80 and the dots sit at
			// -80, 0 and 80. With 4 dots, it is -160 + 40 = -120, giving -120, -40, 40 and 120.
			int position = -(numberColumns / 2) * distanceBetweenDots;

			if (pair == true)
			{
				position += (distanceBetweenDots / 2);
			}

			for (int i = 0; i < numberColumns; i++)
			{
				dotsImages[i].transform.localPosition = new Vector3(position + (i * distanceBetweenDots), heightDots, 0);
			}
		}

		UpdateDotColors();
	}

	#endregion

	#region Displaying

	/// <summary>
	/// Entry point before a level. requestedExplicitly is cleared before Init, so Init filters the
	/// clips against the saved prefs mask and shows only unseen ones.
	/// </summary>
	public void Show(LevelManager.LevelID levelId)
	{
		backButton.SetActive(false);

		for (var i = 0; i < subPanels.Length; i++)
		{
			subPanels[i].HideImmediately();
		}

		for (var i = 0; i < specificPanels.Length; i++)
		{
			specificPanels[i].HideImmediately();
		}
		
		requestedExplicitly = false;

		currentLevelId = levelId;
		panelSwapFlag = false;

		LockInput = true;

		Init(currentLevelId);
		
		// Index 0 must exist; IsVideoAvailable applies the same test, ClipsMatchingLevel against
		// the unseen bits, that Init uses to build this list.
		currentClipData = GetSpecificClip(0);

		// A clip with no specific panel goes on subPanels[0], which matches panelSwapFlag being
		// false.
		if (currentClipData.specificPanelID == -1)
		{
			subPanels[0].SetData(currentClipData, Translator.GetString(currentClipData.translatorKey));
			subPanels[0].SlideIn(() =>
			{
				LockInput = false;
			});
			subPanels[1].HideImmediately();
		}
		else
		{
			subPanels[0].HideImmediately();
			subPanels[1].HideImmediately();

			foreach (var specPanel in specificPanels)
			{
				specPanel.HideImmediately();
			}

			specificPanels[currentClipData.specificPanelID].SlideIn(() =>
			{
				LockInput = false;
			});
		}

		BoardManager.Instance.SwitchBoard(Board.videoTutorial);
		
	}
	
	/// <summary>
	/// Entry point from a menu button. Every matching clip is listed, seen or not. With showAll,
	/// LevelID.none selects all clips and the back button is shown.
	/// </summary>
	public void ShowExplicit(bool showAll = false)
	{
		backButton.SetActive(showAll);
		
		for (var i = 0; i < subPanels.Length; i++)
		{
			subPanels[i].HideImmediately();
		}

		for (var i = 0; i < specificPanels.Length; i++)
		{
			specificPanels[i].HideImmediately();
		}
		
		requestedExplicitly = true;

		currentLevelId = showAll ? LevelManager.LevelID.none : LevelManager.Instance.currentLevelInfo.levelID;
		panelSwapFlag = false;

		LockInput = true;

		// Clears the in-memory store, so this session begins with no clip marked seen and nothing
		// is written to prefs.
		_shownClipsVolatile = 0; // switch off all as 'seen'

		Init(currentLevelId, false);
		
		// Panels skipped their own Awake initialization once every clip was seen, so they are
		// initialized here; Initialize returns at once if it has already run.
		subPanels[0].Initialize();
		subPanels[1].Initialize();
		
		foreach (var specPanel in specificPanels)
		{
			specPanel.Initialize();
			specPanel.HideImmediately();
		}
		
		currentClipData = GetSpecificClip(0);

		if (currentClipData.specificPanelID == -1)
		{
			subPanels[0].SetData(currentClipData, Translator.GetString(currentClipData.translatorKey));
			subPanels[0].SlideIn(() =>
			{
				LockInput = false;
			});
			subPanels[1].HideImmediately();
		}
		else
		{
			subPanels[0].HideImmediately();
			subPanels[1].HideImmediately();

			specificPanels[currentClipData.specificPanelID].SlideIn(() =>
			{
				LockInput = false;
			});
		}

		BoardManager.Instance.SwitchBoard(Board.videoTutorial);
		
	}

	#endregion

	#region Clips manipulation

	/// <summary>
	/// Linear search by identifier. It throws if a flag that a level asks for has no matching entry
	/// in clipsData.
	/// </summary>
	private TutorialClipData GetClipData(TutorialClip clip)
	{
		for (int i = 0; i < clipsData.Count; i++)
		{
			if (clipsData[i].identifier == clip)
			{
				return clipsData[i];
			}
		}
		throw new Exception("Unable to find data for video clip " + clip);
	}

	/// <summary>
	/// Decrements before indexing. The caller must ensure the index is above 0, as Update does.
	/// </summary>
	private TutorialClipData GetPreviousClip()
	{
		return clipsForLevelData[--currentTutorialForLevel];
	}

	/// <summary>
	/// Increments before indexing. Callers check that the index is below Count - 1 first.
	/// </summary>
	private TutorialClipData GetNextClip()
	{
		return clipsForLevelData[++currentTutorialForLevel];
	}

	private TutorialClipData GetSpecificClip(int clipNum)
	{
		currentTutorialForLevel = clipNum;
		return clipsForLevelData[currentTutorialForLevel];
	}

	#endregion

	#region Clips change methods

	/// <summary>
	/// Moves forward one clip. The new content slides in from the right and the old content slides
	/// out to the left. Input stays locked until the slide-in callback runs.
	/// </summary>
	private void ShowNextClip()
	{
		var curPanel = panelSwapFlag ? subPanels[1] : subPanels[0];
		var newPanel = panelSwapFlag ? subPanels[0] : subPanels[1];
		
		var curdata = currentClipData;
		
		// mark as seen
		MarkClipAsSeen(currentClipData.identifier);

		currentClipData = GetNextClip();
		
		// mark as seen
		MarkClipAsSeen(currentClipData.identifier);
		
		LockInput = true;
		panelSwapFlag = !panelSwapFlag;

		// Four cases, depending on whether the old and new clips each use a shared sub panel (-1)
		// or a specific panel. Only a shared sub panel needs SetData, because specific panels
		// carry their own content.
		if (curdata.specificPanelID == -1 && currentClipData.specificPanelID == -1)
		{
			newPanel.SetData(currentClipData, Translator.GetString(currentClipData.translatorKey));
			newPanel.SlideIn(() => 
			{					
				LockInput = false;
			});
			curPanel.SlideOut();
		}
		else if (curdata.specificPanelID == -1 && currentClipData.specificPanelID != -1)
		{			
			curPanel.SlideOut();
			specificPanels[currentClipData.specificPanelID].SlideIn(() =>
			{
				LockInput = false;
			});			
		}
		else if (curdata.specificPanelID != -1 && currentClipData.specificPanelID == -1)
		{		
			specificPanels[curdata.specificPanelID].SlideOut();
			newPanel.SetData(currentClipData, Translator.GetString(currentClipData.translatorKey));
			newPanel.SlideIn(() =>
			{
				LockInput = false;
			});
		} 
		else 
		{			
			specificPanels[curdata.specificPanelID].SlideOut();
			specificPanels[currentClipData.specificPanelID].SlideIn(() =>
			{
				LockInput = false;
			});
		}
		
		UpdateDotColors();

	}

	/// <summary>
	/// Mirror of ShowNextClip for going back: the new content enters from the left and the old
	/// content leaves to the right.
	/// </summary>
	private void ShowPrevClip()
	{
		var curPanel = panelSwapFlag ? subPanels[1] : subPanels[0];
		var newPanel = panelSwapFlag ? subPanels[0] : subPanels[1];

		var curdata = currentClipData;

		// mark as seen
		MarkClipAsSeen(currentClipData.identifier);

		currentClipData = GetPreviousClip();

		// mark as seen
		MarkClipAsSeen(currentClipData.identifier);

		LockInput = true;
		panelSwapFlag = !panelSwapFlag;		

		if (curdata.specificPanelID == -1 && currentClipData.specificPanelID == -1)
		{
			newPanel.SetData(currentClipData, Translator.GetString(currentClipData.translatorKey));
			newPanel.SlideInLeft(() =>
			{
				LockInput = false;
			});
			curPanel.SlideOutRight();
		}
		else if (curdata.specificPanelID == -1 && currentClipData.specificPanelID != -1)
		{			
			curPanel.SlideOutRight();
			specificPanels[currentClipData.specificPanelID].SlideInLeft(() =>
			{
				LockInput = false;
			});
		}
		else if (curdata.specificPanelID != -1 && currentClipData.specificPanelID == -1)
		{
			specificPanels[curdata.specificPanelID].SlideOutRight();
			newPanel.SetData(currentClipData, Translator.GetString(currentClipData.translatorKey));
			newPanel.SlideInLeft(() =>
			{
				LockInput = false;
			});
		}
		else
		{
			specificPanels[curdata.specificPanelID].SlideOutRight();
			specificPanels[currentClipData.specificPanelID].SlideInLeft(() =>
			{
				LockInput = false;
			});
		}

		UpdateDotColors();

	}

	/// <summary>
	/// Jumps to the clip of a clicked dot. The slide direction comes from comparing clipNum with
	/// the previous index; DotClicked filters out equal indices, so the else branch always means
	/// going backward.
	/// </summary>
	private void ShowSpecificClip(int clipNum)
	{
		var curPanel = panelSwapFlag ? subPanels[1] : subPanels[0];
		var newPanel = panelSwapFlag ? subPanels[0] : subPanels[1];

		var prevClipIndex = currentTutorialForLevel;
		var curdata = currentClipData;

		// mark as seen
		MarkClipAsSeen(currentClipData.identifier);

		currentClipData = GetSpecificClip(clipNum);

		// mark as seen
		MarkClipAsSeen(currentClipData.identifier);
		
		LockInput = true;
		panelSwapFlag = !panelSwapFlag;

		if (clipNum > prevClipIndex)
		{
			if (curdata.specificPanelID == -1 && currentClipData.specificPanelID == -1)
			{
				newPanel.SetData(currentClipData, Translator.GetString(currentClipData.translatorKey));
				newPanel.SlideIn(() =>
				{
					LockInput = false;
				});
				curPanel.SlideOut();
			}
			else if (curdata.specificPanelID == -1 && currentClipData.specificPanelID != -1)
			{
				curPanel.SlideOut();
				specificPanels[currentClipData.specificPanelID].SlideIn(() =>
				{
					LockInput = false;
				});
			}
			else if (curdata.specificPanelID != -1 && currentClipData.specificPanelID == -1)
			{
				specificPanels[curdata.specificPanelID].SlideOut();
				newPanel.SetData(currentClipData, Translator.GetString(currentClipData.translatorKey));
				newPanel.SlideIn(() =>
				{
					LockInput = false;
				});
			}
			else
			{
				specificPanels[curdata.specificPanelID].SlideOut();
				specificPanels[currentClipData.specificPanelID].SlideIn(() =>
				{
					LockInput = false;
				});
			}
		}
		else 
		{
			if (curdata.specificPanelID == -1 && currentClipData.specificPanelID == -1)
			{
				newPanel.SetData(currentClipData, Translator.GetString(currentClipData.translatorKey));
				newPanel.SlideInLeft(() =>
				{
					LockInput = false;
				});
				curPanel.SlideOutRight();
			}
			else if (curdata.specificPanelID == -1 && currentClipData.specificPanelID != -1)
			{
				curPanel.SlideOutRight();
				specificPanels[currentClipData.specificPanelID].SlideInLeft(() =>
				{
					LockInput = false;
				});
			}
			else if (curdata.specificPanelID != -1 && currentClipData.specificPanelID == -1)
			{
				specificPanels[curdata.specificPanelID].SlideOutRight();
				newPanel.SetData(currentClipData, Translator.GetString(currentClipData.translatorKey));
				newPanel.SlideInLeft(() =>
				{
					LockInput = false;
				});
			}
			else
			{
				specificPanels[curdata.specificPanelID].SlideOutRight();
				specificPanels[currentClipData.specificPanelID].SlideInLeft(() =>
				{
					LockInput = false;
				});
			}
		}

		UpdateDotColors();

	}

	#endregion

	#region Seen clips status

	/// <summary>
	/// True if any bit of clip is set in the active seen store.
	/// </summary>
	public static bool WasClipShown(TutorialClip clip)
	{
		return (clip & ShownClips) != 0;
	}
	
	/// <summary>
	/// True when the level has at least one matching clip that has not been seen in the saved prefs
	/// store, which is the condition for Show to have a clip at index 0.
	/// </summary>
	public static bool IsVideoAvailable(LevelManager.LevelID levelId)
	{		
		return (ClipsMatchingLevel(levelId) & ~ShownClips) != 0;
	}
	
	// volatile store for clips status
	private static TutorialClip _shownClipsVolatile;
	
	/// <summary>
	/// Holds the seen-clips bitmask. It is read from and written to prefs for a normal Show, and to
	/// a static in-memory field while requestedExplicitly is set.
	/// </summary>
	private static TutorialClip ShownClips
	{
		get => Instance.requestedExplicitly ? _shownClipsVolatile : (TutorialClip)GetInt(PrefsType.shownVideoClips);
		set
		{
			if (Instance.requestedExplicitly)
			{
				_shownClipsVolatile = value;
			}
			else
			{
				SetInt(PrefsType.shownVideoClips, (int)value);
			}			
		}
	}

	/// <summary>
	/// Bitwise OR, so marking a clip that is already seen changes nothing.
	/// </summary>
	private static void MarkClipAsSeen(TutorialClip clip)
	{	
		ShownClips |= clip;
	}

	/// <summary>
	/// LevelID.none yields every clip. Hard mode yields only DarkMode whatever the level is.
	/// Otherwise the level's configured tutorialClips are used.
	/// </summary>
	private static TutorialClip ClipsMatchingLevel(LevelManager.LevelID levelId)
	{
		if (levelId == LevelManager.LevelID.none)
		{
			return AllClips;
		}

		return GameManager.Instance.UseHardMode 
			? TutorialClip.DarkMode 
			: LevelManager.Instance.GetLevelInfoWithID((int) levelId).tutorialClips;
	}

	#endregion

	#region Click

	[UsedImplicitly]
	public void ButtonClicked()
	{	
		if (LockInput)
		{
			return;
		}

		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		// On the last clip the button finishes the tutorial instead of advancing.
		if (currentTutorialForLevel < clipsForLevelData.Count - 1)
		{
			ShowNextClip();
		}
		else
		{
			Hide();
		}
	}

	public void DotClicked(int value)
	{
		if (LockInput)
		{
			return;
		}

		// Clicking the current dot is ignored, so ShowSpecificClip never receives the index
		// already shown.
		if(value == currentTutorialForLevel)
		{
			return;
		}

		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		ShowSpecificClip(value);
	}

	/// <summary>
	/// Highlights the dot of the current clip at full alpha and dims the others to alpha 0.5.
	/// </summary>
	private void UpdateDotColors()
	{
		if (clipsForLevelData.Count > 1)
		{
			for (int i = 0; i < dotsImages.Length; i++)
			{
				if (i == currentTutorialForLevel)
				{
					dotsImages[i].color = dotEnabled;
				}
				else
				{
					dotsImages[i].color = dotDisabled;
				}
			}
		}
	}

	public void BackButton()
	{
		if (LockInput)
		{
			return;
		}

		Hide();
	}

	#endregion
	
	#region Hide

	/// <summary>
	/// Finishes the tutorial. Marking every listed clip means clips that were skipped also count as
	/// seen, so Show will not offer them again for this level.
	/// </summary>
	public void Hide()
	{
		var curPanel = panelSwapFlag ? subPanels[1] : subPanels[0];

		LockInput = true;

		// mark all clips as seen for a current level
		foreach (var clipData in clipsForLevelData)
		{
			MarkClipAsSeen(clipData.identifier);
		}
		
		// showing activated by button in main menu
		if (requestedExplicitly)
		{
			requestedExplicitly = false;

			curPanel.SlideOut(() =>
			{
				//go back to main menu
				BoardManager.Instance.BackBoard();
			});
		}
		else
		{		
			curPanel.SlideOut(() =>
			{
				//start level
				BoardManager.Instance.SwitchBoard(Board.levelSelect);
				LevelManager.Instance.StartLevelButtonPressed((int)currentLevelId);
			});
		}
	}
	
	#endregion

	#region Update

	private Vector2 coordsMouseDown;
	private Vector2 coordsMouseUp;
	private float mouseDownTime = 0.0f;

	/// <summary>
	/// Detects horizontal swipes, but only while this board is active and input is unlocked.
	/// </summary>
	private void Update()
	{
		if (BoardManager.Instance.currentBoard != Board.videoTutorial)
		{
			return;
		}
		if (LockInput)
        {
            return;
        }
		if (Input.GetMouseButtonDown(0))
		{
			coordsMouseDown = Input.mousePosition;
			mouseDownTime = Time.time;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			coordsMouseUp = Input.mousePosition;
			float clickDiffTime = (Time.time - mouseDownTime);
			const float maxPressTime = 0.66f;

			// A press counts as a swipe only if it lasts under 0.66 s and moves more than 10% of
			// the screen width. On a 1080-pixel-wide screen the finger must travel over 108
			// pixels.
			if (clickDiffTime < maxPressTime)
			{
				float deltaX = coordsMouseDown.x - coordsMouseUp.x;
				if (Mathf.Abs(deltaX) > Screen.width * 0.1f)
				{
					// Finger moving right goes to the previous clip and does nothing on the first
					// clip. Finger moving left goes to the next clip, or hides the tutorial on the
					// last one.
					if (coordsMouseDown.x < coordsMouseUp.x)
					{
						if (currentTutorialForLevel > 0)
						{
							ShowPrevClip();
						}
					}
					if (coordsMouseUp.x < coordsMouseDown.x)
					{
						if (currentTutorialForLevel < clipsForLevelData.Count - 1)
						{
							ShowNextClip();
						}
						else
						{
							Hide();
						}
					}
				}
			} 
		}
	}

	#endregion

	#region Show/hide buttons

	/// <summary>
	/// Applied to every panel, including hidden ones, so their buttons match the lock state when
	/// they next appear.
	/// </summary>
	private void ShowButtons(bool show)
	{
		for (int i = 0; i < subPanels.Length; i++)
		{
			subPanels[i].ShowButton(show);
		}

		for (int i = 0; i < specificPanels.Length; i++)
		{
			specificPanels[i].ShowButton(show);
		}
	}

	#endregion
	
}
