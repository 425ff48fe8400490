/*
 * Drives the level-select board: a scrolling list of MenuLevelObject children under
 * menuLevelObjectsParent, a 3D preview of the selected level, a looping per-level sound and timed
 * pop-up notifications. BoardManager's board-show event calls Show. Show restores the selected
 * index and goes through ShowLevel, which swaps the preview, sound and gradient, and then queues
 * follow-up pop-ups. currentLevelIndexOnList is the shared state read by the display, sound and
 * unlock methods. It is a list index, converted to a level ID through LevelManager where saved
 * data needs one. Init runs once, lazily, guarded by the initialized flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelectBoardController : MonoBehaviour
{
    public Transform levelPreviewParent;
    public GameObject currentPreview;

    public SpriteRenderer gradientBgPreviewSprite;
    public GuiAnim previewBallAnim;

    public ScaleAnim previewShadowAnim;

    public LevelScrollRect levelScrollRect;

    public Transform menuLevelObjectsParent;

    public int currentLevelIndexOnList;

    public Text shopNotificationTxt;
    bool bypassUpdate = true;

    public bool automaticShowNextLevel;

    private AudioClip[] sfxClips;

    private AudioSource audioFadeUp;
    private AudioSource audioFadeDown;

    static LevelSelectBoardController instance = null;

    /// <summary>
    /// Finds the scene instance on first access and caches it; returns null when none exists.
    /// </summary>
    public static LevelSelectBoardController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(LevelSelectBoardController)) as LevelSelectBoardController;

                if (instance == null)
                {
                    return null;
                }
            }

            return instance;
        }
    }

    enum Board
    {
        unlocked,
        locked,
        toUnlock,
        energy,
    }

    public bool CurrentLevelHardMode
    {
        get
        {
            // Another object may ask before Awake or Start, and the switch states are restored
            // from prefs during Init.
            if (!initialized)
            {
                Init();
            }

            // Show sets the index to -1 briefly before calling ShowLevel, so a read in that window
            // reports normal mode.
            if (currentLevelIndexOnList < 0) return false;

            return menuLevelObjectsParent.GetChild(currentLevelIndexOnList).GetComponent<MenuLevelObject>().darkModeSwitch.state == DarkModeSwitch.State.dark;
        }
    }

    private void Init()
    {
        initialized = true;
        InitAndSortTables();
    }

    void OnDestroy()
    {
        Translator.LanguageChanged -= HandleLanguageChanged;
    }

    void Awake()
    {
        BoardManager.Instance.OnBoardShow += HandleOnBoardShow;

        if (!initialized)
        {
            // On this path the scroll rect is initialized before Init sets up the level tables.
            levelScrollRect.Initialize();

            Init();
        }

        praview3DParent = levelPreviewParent.gameObject;
        // Records whether the preview parent started active; Show re-enables it only in that case,
        // after the Disable methods have turned it off.
        needToEnable3DParent = praview3DParent.activeSelf;

        // Two looping sources: audioFadeUp holds the clip being faded in, audioFadeDown the one
        // being faded out (see PlayFadeSound).
        audioFadeUp = gameObject.AddComponent<AudioSource>();
        audioFadeUp.loop = true;
        audioFadeDown = gameObject.AddComponent<AudioSource>();
        audioFadeDown.loop = true;

        sfxClips = new AudioClip[LevelManager.Instance.levelsInfoList.Count];
        if (SoundManager.Instance)
        {
            // Each clip is stored at the slot given by its level's levelID, not its list position,
            // because PlayFadeSound indexes sfxClips by level ID. Without SoundManager nothing is
            // loaded and the entries stay null.
            for (int i = 0; i < sfxClips.Length; i++)
            {
                sfxClips[(int)LevelManager.Instance.levelsInfoList[i].LevelInfoDataRef.levelInfo.levelID] = Resources.Load(SoundManager.Instance.sfxPath + LevelManager.Instance.levelsInfoList[i].LevelInfoDataRef.levelInfo.levelPreviewSoundName) as AudioClip;
            }
        }
    }

    void HandleOnBoardShow(BoardManager.Board board)
    {
        if (board == BoardManager.Board.levelSelect)
        {
            CMPInfocCalls.InterfaceClickLevels();
            Show();
            StartCoroutine("HiddingVideoButtonFix");
        }
    }

    /// <summary>
    /// Polls every 0.5 s of real time while the level-select board stays open and the
    /// unlock-for-video button still cannot be shown, then refreshes every level once. The do-while
    /// checks at least once, and RefreshLevels also runs when the loop ends because the board
    /// changed.
    /// </summary>
    IEnumerator HiddingVideoButtonFix()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        bool canShow = false;
        do
        {
            canShow = CanShowUnlockForVideoButton();
            yield return new WaitForSecondsRealtime(0.5f);

            if (PluginsBinding.Instance.galmelorDebug)
                Debug.Log("[GalmeLor] HiddingVideoButtonFix ::: canShow = " + canShow + ", currentBoard = " + BoardManager.Instance.currentBoard + ", t = " + Time.time);

        } while (BoardManager.Instance.currentBoard == BoardManager.Board.levelSelect && !canShow);
        RefreshLevels();
    }

    IEnumerator Start()
    {
        if (!initialized)
        {
            Init();
        }

        levelScrollRect.ForceCloseAll();

        // Restores the last selected list index; a saved value past the end of the level list
        // falls back to 0.
        currentLevelIndexOnList = GameDataManager.GetInt(GameDataManager.PrefsType.levelIndexInMainMenu, 0);
        if (currentLevelIndexOnList >= LevelManager.Instance.levelsInfoList.Count)
        {
            if (PluginsBinding.Instance.galmelorDebug)
                Debug.LogError("[GalmeLor] currentLevelIndexOnList>=levelsInfoList.Count ::: " + currentLevelIndexOnList + " >= " + LevelManager.Instance.levelsInfoList.Count);

            currentLevelIndexOnList = 0;
        }

        // bypassUpdate stays true for the first 1.5 s of scaled time.
        yield return new WaitForSeconds(1.5f);
        bypassUpdate = false;

        // Removed again in OnDestroy.
        Translator.LanguageChanged += HandleLanguageChanged;
    }

    private void InitAndSortTables()
    {
        int levelsCount = 0;
        // Without LevelManager the count falls back to 7 children.
        if (LevelManager.Instance)
        {
            levelsCount = LevelManager.Instance.GetLevelInfoLength;
        }
        else levelsCount = 7;
        Debug.Log("[GalmeLor] levelsCount = " + levelsCount);

        for (int i = 0; i < levelsCount; i++)
        {
            // Restores extreme mode from the prefs key "extremeModeEnabled" plus the list index: a
            // saved 1 unlocks that level's switch and flips it without animation.
            if (GameDataManager.PlayerPrefsGetInt("extremeModeEnabled" + i, 0) == 1)
            {
                menuLevelObjectsParent.GetChild(i).GetComponent<MenuLevelObject>().darkModeSwitch.Unlock();
                menuLevelObjectsParent.GetChild(i).GetComponent<MenuLevelObject>().darkModeSwitch.SwitchImmediately();
            }

            // Handlers are attached only once per child because Init is guarded by the initialized
            // flag.
            menuLevelObjectsParent.GetChild(i).GetComponent<MenuLevelObject>().darkModeSwitch.OnSwitch += HandleOnExtremeSwitch;
            menuLevelObjectsParent.GetChild(i).GetComponent<MenuLevelObject>().darkModeSwitch.OnSwitchWhenLocked += HandleOnExtremeSwitchLocked;
        }

        UpdateLevelNames();
    }

    void HandleLanguageChanged(string s)
    {
        UpdateLevelNames();
    }

    private void UpdateLevelNames()
    {
        for (int i = 0; i < LevelManager.Instance.GetLevelInfoLength; i++)
        {
            menuLevelObjectsParent.GetChild(i).GetComponent<MenuLevelObject>().UpdateLevelName();
        }
    }


    /// <summary>
    /// The prefs key uses currentLevelIndexOnList, matching the per-index keys read in
    /// InitAndSortTables; gradient, texts and crowns are then redrawn for the new mode.
    /// </summary>
    void HandleOnExtremeSwitch(DarkModeSwitch.State toState)
    {
        switch (toState)
        {
            case DarkModeSwitch.State.normal:
                GameDataManager.PlayerPrefsSetInt("extremeModeEnabled" + currentLevelIndexOnList, 0);
                break;

            case DarkModeSwitch.State.dark:
                GameDataManager.PlayerPrefsSetInt("extremeModeEnabled" + currentLevelIndexOnList, 1);
                break;
        }

        UpdateCurrentBgGradient();
        UpdateTxts();
        UpdateCrowns();
    }

    void HandleOnExtremeSwitchLocked()
    {
        ShowExtremeModeNotification();
    }

    public GuiRectAnim extremeModeNotification;

    /// <summary>
    /// Shows the panel if hidden and restarts the hide timer, so repeated calls keep it visible for
    /// 2.5 s after the latest call. StopCoroutine by name matches coroutines started by the same
    /// name.
    /// </summary>
    private void ShowExtremeModeNotification()
    {
        if (!extremeModeNotification.show)
        {
            extremeModeNotification.Show(null);
        }

        StopCoroutine("HideExtremeModeNotification");
        StartCoroutine("HideExtremeModeNotification");
    }

    IEnumerator HideExtremeModeNotification()
    {
        yield return new WaitForSecondsRealtime(2.5f);

        extremeModeNotification.Hide();
    }

    /// <summary>
    /// Hides at once and cancels the pending timed hide so it cannot fire later.
    /// </summary>
    public void HideExtremeModeNotificationButton()
    {
        StopCoroutine("HideExtremeModeNotification");

        extremeModeNotification.Hide();
    }

    public GuiRectAnim comboNotification;

    public void ShowComboNotification()
    {
        // Shown only when the current level's combo object is active.
        if (!menuLevelObjectsParent.GetChild(currentLevelIndexOnList).GetComponent<MenuLevelObject>().ComboObjectActive())
        {
            return;
        }

        // Same restart-the-timer pattern as the extreme-mode notification, with a 5 s window.
        if (!comboNotification.show)
        {
            comboNotification.Show(null);
        }

        StopCoroutine("HideComboNotification");
        StartCoroutine("HideComboNotification");
    }

    IEnumerator HideComboNotification()
    {
        yield return new WaitForSecondsRealtime(5f);

        comboNotification.Hide();
    }

    public void HideComboNotificationButton()
    {
        StopCoroutine("HideComboNotification");

        comboNotification.Hide();
    }

    public GuiRectAnim crownsNotification;

    public void ShowCrownsNotification()
    {
        if (!crownsNotification.show)
        {
            crownsNotification.Show(null);
        }

        StopCoroutine("HideCrownsNotification");
        StartCoroutine("HideCrownsNotification");
    }

    IEnumerator HideCrownsNotification()
    {
        yield return new WaitForSecondsRealtime(5f);

        crownsNotification.Hide();
    }

    public void HideCrownsNotificationButton()
    {
        StopCoroutine("HideCrownsNotification");

        crownsNotification.Hide();
    }

    /// <summary>
    /// Normal mode uses the level's own top and bottom colors; dark mode moves the top 70% toward
    /// black and makes the bottom black. Example: a top of (1, 0.5, 0) becomes (0.3, 0.15, 0).
    /// </summary>
    public void UpdateCurrentBgGradient()
    {
        switch (menuLevelObjectsParent.GetChild(currentLevelIndexOnList).GetComponent<MenuLevelObject>().darkModeSwitch.state)
        {
            case DarkModeSwitch.State.normal:

                UpdatePreviewBackgroundGradient(GameColorManager.Instance.GetGradientTopColorForLevel(currentLevelIndexOnList), GameColorManager.Instance.GetGradientBottomColorForLevel(currentLevelIndexOnList));

                break;

            case DarkModeSwitch.State.dark:

                UpdatePreviewBackgroundGradient(Color.Lerp(GameColorManager.Instance.GetGradientTopColorForLevel(currentLevelIndexOnList), Color.black, 0.7f), Color.black);

                break;
        }
    }

    private void UpdatePreviewBackgroundGradient(Color cTop, Color cBottom)
    {
        // Renderer.material gives this sprite its own material instance, so other renderers
        // sharing the asset keep their colors.
        Material mat = gradientBgPreviewSprite.material;
        mat.SetColor("_ColorTop", cTop);
        mat.SetColor("_ColorBot", cBottom);
    }

    /// <summary>
    /// Digit tables for IntToRoman, indexed by one decimal digit each; thou has entries only for 0
    /// to 3.
    /// </summary>
    string[] thou = new string[] { "", "M", "MM", "MMM" };
    string[] hun = new string[] { "", "C", "CC", "CCC", "CD", "D", "DC", "DCC", "DCCC", "CM" };
    string[] ten = new string[] { "", "X", "XX", "XXX", "XL", "L", "LX", "LXX", "LXXX", "XC" };
    string[] ones = new string[] { "", "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX" };

    /// <summary>
    /// Concatenates one table entry per decimal digit, so given the thou table the input range is 0
    /// to 3999. Example: 1994 gives "M" + "CM" + "XC" + "IV" = "MCMXCIV".
    /// </summary>
    public string IntToRoman(int num)
    {
        string r = "";

        r += thou[(num / 1000) % 10];
        r += hun[(num / 100) % 10];
        r += ten[(num / 10) % 10];
        r += ones[(num) % 10];

        return r;
    }

    /// <summary>
    /// Level ID whose clip is playing, or -1 when none; PlayFadeSound ignores a repeat request for
    /// the same ID.
    /// </summary>
    int currentPlayedMusicID = -1;

    /// <summary>
    /// Fades the sounds out over time, whereas DisableWhole3DObject cuts them at once; both hide
    /// the preview parent.
    /// </summary>
    public void FadeAndDisableWhole3DObject()
    {
        FadeOutAllSounds();

        praview3DParent.SetActive(false);
    }

    public void DisableWhole3DObject()
    {
        StopAllSounds();

        praview3DParent.SetActive(false);
    }

    private void RefreshLevels()
    {
        for (int i = 0; i < menuLevelObjectsParent.childCount; i++)
        {
            MenuLevelObject mlo = menuLevelObjectsParent.GetChild(i).GetComponent<MenuLevelObject>();
            mlo.Refresh();
        }
    }

    public bool needToClearCurrentLevelTemporaryUnlocked = false;
    bool show = false;
    bool needToEnable3DParent;

    bool initialized = false;

    public void Show()
    {
        if (!initialized)
        {
            Init();
        }
        else
        {
            // The first Show builds state through Init; later ones redraw each level object
            // instead.
            RefreshLevels();
        }

        SceneLookManager.Instance.SetDefaultBgColor();
        
        PluginsBinding.Instance.FixPMBugWithVideoEvents();

        UpdateCrowns();

        int prevLevelSelected = currentLevelIndexOnList;
        // Resetting to -1 makes ShowLevel treat the restored index as a change, so the level sound
        // starts. It also stops ShowLevel from hiding a render texture at a stale index.
        currentLevelIndexOnList = -1;

        show = true;
        enabled = true;

        // Index 0 goes through MoveShowLevel, any other index through HardShowLevel.
        if (prevLevelSelected == 0)
        {
            ShowLevel(prevLevelSelected, false);
        }
        else ShowLevel(prevLevelSelected, true);

        // A temporary video unlock is cleared on return to the board only for indices above 0,
        // after the index is converted to a level ID.
        if (needToClearCurrentLevelTemporaryUnlocked && prevLevelSelected>0)
        {
            needToClearCurrentLevelTemporaryUnlocked = false;

            ClearTemporaryUnlockedLevel(LevelManager.Instance.GetLevelIDWithIndex(prevLevelSelected));
        }

        if (SoundManager.Instance.music_on)
        {
            SoundManager.Instance.StopMusic();
        }

        // The coroutine clears the flag one frame later, so the sound check in the ShowLevel call
        // above still sees it set.
        if (automaticShowNextLevel)
        {
            StartCoroutine("AutomaticShowNextLevel");
        }

        if (needToEnable3DParent)
        {
            praview3DParent.SetActive(true);
        }

        StopCoroutine("AfterShowCor");
        StartCoroutine("AfterShowCor");

        // The badge shows the total of available balls and hats, formatted with group separators
        // by "N0"; a total of zero or less hides it.
        int notificationCount = Shop.Instance.GetAvailableBallsCount() + Shop.Instance.GetAvailableHatsCount();

        if (notificationCount <= 0)
        {
            shopNotificationTxt.transform.parent.gameObject.SetActive(false);
            shopNotificationTxt.text = string.Empty;
        }

		else
		{
			shopNotificationTxt.transform.parent.gameObject.SetActive(true);
			shopNotificationTxt.text = notificationCount.ToString("N0");
		}
    }

    /// <summary>
    /// Waits one frame, then moves to the next index, clamped to the last one: with 7 levels, index
    /// 6 stays 6. It also unblocks the game's buttons.
    /// </summary>
    IEnumerator AutomaticShowNextLevel()
    {
        yield return null;

        automaticShowNextLevel = false;
        int toLevel = currentLevelIndexOnList + 1;
        if (toLevel >= LevelManager.Instance.GetLevelInfoLength)
        {
            toLevel = LevelManager.Instance.GetLevelInfoLength - 1;
        }
        ShowLevel(toLevel, false);

        GameManager.blockButtons = false;
    }

    /// <summary>
    /// Checks pop-ups in priority order and shows only the first that applies: energy shop, daily
    /// bonus, free-hearts reminder, then shop tutorial. Hide stops it if the board closes before it
    /// fires.
    /// </summary>
    IEnumerator AfterShowCor()
    {
        yield return new WaitForSeconds(0.5f);

        if (EnergyManager.Instance.CanStartTimerToRefillEnergy())
        {
            yield return new WaitForSeconds(1.0f);

            CurrencyShopController.Instance.Show(CurrencyShopController.ShopType.energy);
        }
        else if (ReviveManager.Instance.CheckIfNeedToShowDailyBonus())
        {
            yield return new WaitForSeconds(0.5f);

            ReviveManager.Instance.ShowDailyBonusRevive();
        }
        
        else if (ReviveManager.Instance.CheckIfNeedToShowFreeHeartsReminder())
        {
            yield return new WaitForSeconds(0.5f);

            ReviveManager.Instance.ShowFreeHeartsReminder();
        }
        
        else if (GameManager.Instance.shopTutorialController.CanShow())
        {
            yield return new WaitForSeconds(0.5f);

            GameManager.Instance.shopTutorialController.Show();
        }
    }

    public void Hide()
    {
        // Acts only after Show has run at least once.
        if (!show) return;

        StopCoroutine("AfterShowCor");

        enabled = false;

        extremeModeNotification.Hide();

        comboNotification.Hide();

        crownsNotification.Hide();
    }

    void UpdateTxts()
    {
        for (int i = 0; i < menuLevelObjectsParent.childCount; i++)
        {
            menuLevelObjectsParent.GetChild(i).GetComponent<MenuLevelObject>().UpdateTxts();
        }
    }

    void UpdateCrowns()
    {
        for (int i = 0; i < menuLevelObjectsParent.childCount; i++)
        {
            menuLevelObjectsParent.GetChild(i).GetComponent<MenuLevelObject>().UpdateCrowns();
        }
    }

    /// <summary>
    /// Stores the index and snaps the scroller to it, with the page clamped to the last level.
    /// </summary>
    void MoveShowLevel(int levelIndex)
    {
        currentLevelIndexOnList = levelIndex;

        int page = currentLevelIndexOnList;

        if (page >= LevelManager.Instance.GetLevelInfoLength)
        {
            page = LevelManager.Instance.GetLevelInfoLength - 1;
        }

        levelScrollRect.InstantSnapToPage(page);
    }

    void HardShowLevel(int levelIndex)
    {
        currentLevelIndexOnList = levelIndex;

        int page = currentLevelIndexOnList;

        if (page >= LevelManager.Instance.GetLevelInfoLength)
        {
            page = LevelManager.Instance.GetLevelInfoLength - 1;
        }

        levelScrollRect.InstantSnapToPage(page);
    }

    /// <summary>
    /// Passes showFromScroller, so ShowLevel leaves the scroller on the page the user moved to.
    /// </summary>
    public void ScrollListFeedbackForCurrentLevel(int levelIndex, bool instantHide = false)
    {
        ShowLevel(levelIndex, false, true);
    }

    /// <summary>
    /// Swaps the preview to the requested index and then records that index as current. The sound
    /// starts only when no level is loaded, the index really changes, music is on and no automatic
    /// advance is pending.
    /// </summary>
    void ShowLevel(int levelIndexOnList, bool hardWithoutAnim, bool showFromScroller = false)
    {
        UpdateTxts();        

        if (!LevelManager.Instance.isLevelLoaded && currentLevelIndexOnList != levelIndexOnList && SoundManager.Instance.music_on && !automaticShowNextLevel)
        {
            PlayFadeSound(LevelManager.Instance.GetLevelIDWithIndex(levelIndexOnList));
        }

        // Only the iteration that matches levelIndexOnList does any work.
        for (int i = 0; i < LevelManager.Instance.levelsInfoList.Count; i++)
        {
            if (i == levelIndexOnList)
            {
                if (currentLevelIndexOnList >= 0)
                {
                    // Still holds the previous index here, so this hides the old level's render
                    // texture before the new one is shown.
                    menuLevelObjectsParent.GetChild(currentLevelIndexOnList).GetComponent<MenuLevelObject>().ForceHideRenderTexture();
                }
                

                if (currentPreview)
                {
                    // The previous preview instance is destroyed, so at most one exists under
                    // levelPreviewParent.
                    Destroy(currentPreview);
                }

                if (LevelManager.Instance.levelsInfoList[i].LevelInfoDataRef.preview3dObject != null)
                {
                    currentPreview = Instantiate(LevelManager.Instance.levelsInfoList[i].LevelInfoDataRef.preview3dObject, Vector3.zero, Quaternion.identity, levelPreviewParent);
                    // Places the preview exactly at its parent's origin.
                    currentPreview.transform.localPosition = Vector3.zero;

                    menuLevelObjectsParent.GetChild(i).GetComponent<MenuLevelObject>().ShowRenderImage();
                }

                previewBallAnim.Show();
                previewShadowAnim.Show();

                // The play icon on the ball preview is visible only for unlocked levels.
                if (GameDataManager.Instance.IsLevelUnlocked((int)LevelManager.Instance.levelsInfoList[i].LevelInfoDataRef.levelInfo.levelID))
                {
                    previewBallAnim.GetComponent<PlayerPreviewObject>().PlaySprite.gameObject.SetActive(true);
                }
                else
                {
                    previewBallAnim.GetComponent<PlayerPreviewObject>().PlaySprite.gameObject.SetActive(false);
                }
            }
        }

        currentLevelIndexOnList = levelIndexOnList;

        // Scroller-driven calls skip the snap because the scroller is already on this page.
        if (!showFromScroller)
        {
            if (hardWithoutAnim)
            {
                HardShowLevel(currentLevelIndexOnList);
            }
            else
            {
                MoveShowLevel(currentLevelIndexOnList);
            }
        }

        // Notifications refer to the previous level, so every selection closes them.
        UpdateCurrentBgGradient();

        extremeModeNotification.Hide();
        comboNotification.Hide();
        crownsNotification.Hide();

    }

    /// <summary>
    /// Immediate stop; the -1 reset lets the next PlayFadeSound start even for the same level.
    /// </summary>
    void StopAllSounds()
    {
        currentPlayedMusicID = -1;

        audioFadeDown.Stop();
        audioFadeUp.Stop();
        audioFadeDown.clip = null;
        audioFadeUp.clip = null;
    }

    void FadeOutAllSounds()
    {
        currentPlayedMusicID = -1;

        // CrossFade is stopped first so it cannot raise a volume while FadeAll lowers it.
        StopCoroutine("CrossFade");
        StopCoroutine("FadeAll");
        StartCoroutine("FadeAll");
    }

    /// <summary>
    /// With switchClips, the clip now on audioFadeUp moves to audioFadeDown with its position and
    /// volume, so it keeps playing while it fades out. Without switchClips, nothing fades out. The
    /// new clip is loaded on audioFadeUp at volume 0 and sample 0, and CrossFade starts it.
    /// </summary>
    void PlayFadeSound(int levelID, bool switchClips = true)
    {
        if (currentPlayedMusicID == levelID) return;

        currentPlayedMusicID = levelID;

        if (switchClips)
        {
            audioFadeDown.clip = audioFadeUp.clip;
            audioFadeDown.timeSamples = audioFadeUp.timeSamples;
            audioFadeDown.volume = audioFadeUp.volume;
            audioFadeDown.Play();
        }
        else
        {
            audioFadeDown.clip = null;
        }

        audioFadeUp.timeSamples = 0;
        audioFadeUp.volume = 0;
        // sfxClips is indexed by level ID, as filled in Awake.
        audioFadeUp.clip = sfxClips[levelID];
        audioFadeUp.Stop();

        StopCoroutine("FadeAll");
        StopCoroutine("CrossFade");
        StartCoroutine("CrossFade");
    }

    public void EnableMusic()
    {
        // Starts the current level's sound with no outgoing clip.
        PlayFadeSound(LevelManager.Instance.GetLevelIDWithIndex(currentLevelIndexOnList), false);
    }

    public void DisableMusic()
    {
        FadeOutAllSounds();
    }

    /// <summary>
    /// Phase one lowers only the outgoing clip to 0.4. Phase two starts the incoming clip and moves
    /// both until the old one is silent and the new one reaches maxVolume. Example at
    /// crossfadeSpeed 1: 0.5 falls to 0.4 in about 0.1 s, then the new clip takes about 0.5 s to
    /// reach 0.5.
    /// </summary>
    IEnumerator CrossFade()
    {
        if (audioFadeDown.clip != null)
        {
            do
            {
                audioFadeDown.volume -= Time.deltaTime * crossfadeSpeed;
                yield return null;
            } while (audioFadeDown.volume > 0.4f);
        }
        

        audioFadeUp.Play();

        do
        {
            audioFadeDown.volume -= Time.deltaTime * crossfadeSpeed;
            if (audioFadeUp.volume < maxVolume)
            {
                audioFadeUp.volume += Time.deltaTime * crossfadeSpeed;
            }
            yield return null;
        } while (audioFadeDown.volume > 0 || audioFadeUp.volume < maxVolume);

        // to finish the cross-fade
        audioFadeDown.clip = null;
        // Per-frame steps can overshoot, so the final volume is set exactly.
        audioFadeUp.volume = maxVolume;
    }

    /// <summary>
    /// Fades both sources at twice the cross-fade rate, then stops them; at crossfadeSpeed 1 a
    /// source at 0.5 goes silent in about 0.25 s.
    /// </summary>
    IEnumerator FadeAll()
    {
        do
        {
            audioFadeDown.volume -= Time.deltaTime * crossfadeSpeed * 2;
            audioFadeUp.volume -= Time.deltaTime * crossfadeSpeed * 2;
            yield return null;
        } while (audioFadeDown.volume > 0 || audioFadeUp.volume > 0);

        audioFadeDown.Stop();
        audioFadeUp.Stop();
    }

    public float crossfadeSpeed = 1.0f;
    /// <summary>
    /// Cap for the incoming source in CrossFade.
    /// </summary>
    float maxVolume = 0.5f;

    GameObject praview3DParent;

    //---------------------------------------------------------------------------
    // Show unlock level for video functions
    //---------------------------------------------------------------------------
    public bool CanShowUnlockForVideoButton()
    {
        // Requires both the config switch and an available video for this bonus type.
        return ParametersFromConfig.SHOW_TEMPORARY_UNLOCK_LEVEL_BY_VIDEO && PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.temporaryUnlockLevel);
    }

    bool IsCurrentLevelUnlocked()
    {
        return GameDataManager.Instance.IsLevelUnlocked(LevelManager.Instance.GetLevelIDWithIndex(currentLevelIndexOnList));
    }

    public void BackToDefaultBoard()
    {

    }

    /// <summary>
    /// Holds a list index captured when the video is requested, so TemporaryUnlockCurrentLevel and
    /// GetTemporaryUnlockLevelName act on that level even if the selection changes meanwhile.
    /// </summary>
    int temporaryUnlockLevelID;
    public void ShowVideoToUnlockLevel()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);

        temporaryUnlockLevelID = currentLevelIndexOnList;
        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.temporaryUnlockLevel);

        CMPInfocCalls.LevelUnlock(temporaryUnlockLevelID, LevelManager.Instance.GetLevelName(temporaryUnlockLevelID), "normal", MissionsManager.Instance.PlayerLevel, CMPInfocCalls.LevelUnlockAction.unlock_temporary_click, CMPInfocCalls.LevelUnlockScene.next_classical_mode);
    }

    public void TemporaryUnlockCurrentLevel()
    {
        if (PluginsBinding.Instance.galmelorDebug)
            Debug.Log("[GalmeLor] TemporaryUnlockCurrentLevel: " + temporaryUnlockLevelID + ", name: " + LevelManager.Instance.GetLevelName(temporaryUnlockLevelID));

        menuLevelObjectsParent.GetChild(temporaryUnlockLevelID).GetComponent<MenuLevelObject>().TemporaryUnlockLevel();
        GameDataManager.Instance.Save();
    }

    public string GetTemporaryUnlockLevelName()
    {
        return LevelManager.Instance.GetLevelInfoWithIndex(temporaryUnlockLevelID).levelName;
    }

    /// <summary>
    /// Takes a level ID and converts it to a list index to find the level object, then clears the
    /// saved flag and saves.
    /// </summary>
    public void ClearTemporaryUnlockedLevel(int levelID)
    {
        // Negative IDs are ignored.
        if (levelID < 0) return;
        
        int currentIndex = LevelManager.Instance.GetLevelIndexWithLevelID(levelID);

        menuLevelObjectsParent.GetChild(currentIndex).GetComponent<MenuLevelObject>().ClearTemporaryUnlockedLevel();

        GameDataManager.Instance.ClearTemporaryUnlocked(levelID);
        GameDataManager.Instance.Save();
    }

    /// <summary>
    /// Pays the level's key price and unlocks the level when the balance covers it; otherwise opens
    /// the key shop. Data is saved in both cases.
    /// </summary>
    public void UnlockLevelForKeys()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);

        int levelID = LevelManager.Instance.GetLevelIDWithIndex(currentLevelIndexOnList);

        int price = LevelKeysManager.Instance.GetLevelUnlockPrice(levelID);
        if (LevelKeysManager.Instance.Keys >= price)
        {
            LevelKeysManager.Instance.AddKeys(-price);
            GameDataManager.Instance.UnlockLevel(levelID);

            menuLevelObjectsParent.GetChild(currentLevelIndexOnList).GetComponent<MenuLevelObject>().UnlockLevel();
        }
        else
        {
            CurrencyShopController.Instance.Show(CurrencyShopController.ShopType.keys);
        }

        GameDataManager.Instance.Save();
    }
}
