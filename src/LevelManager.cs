/*
 * Holds the list of level descriptions and loads or unloads each level as an additive scene.
 * Non-negative IDs are resolved through levelsInfoList, and negative IDs select
 * levelsInDevelopement entries (-1 is the first). LoadLevel runs a coroutine that shows the
 * loading board and fades in. It then loads the scene with progress, applies fog, camera and
 * colour settings, sets the brick material and timer start step, and raises OnLevelLoadIsDone.
 * UnloadLoadedLevel restores menu rendering, unloads the scene and raises OnLevelUnload.
 * loadingLevel rejects new loads during a load, and isLevelLoaded guards unloading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour {

	public static string mainSceneName = "Main";

	/// <summary>
	/// Wraps a LevelInfoData reference. Lookups read its levelInfo and brickTextureInfo.
	/// </summary>
	[System.Serializable]
	public struct LevelInfoObject
	{
		public LevelInfoData LevelInfoDataRef;
	}
		
	/// <summary>
	/// Compared as ints with levelInfo.levelID, so values count up from Desert = 0, with none = -1.
	/// </summary>
	public enum LevelID {		
		none = -1,
		Desert,
		Cave,
		Prelude,
		Ocean, 
		Lava,
		Winter,
		Castle,
		Island,
		City, 
		Cosmos,
	  Cloud,
        WildWest, 
        Disco
	}


	static LevelManager instance;

	public LevelInfo levelInDevelopement;
    public LevelInfo[] levelsInDevelopement;
    /// <summary>
    /// Level ID whose default colours and brick texture are used when a development (negative ID)
    /// level loads.
    /// </summary>
    public int getLevelInDevelopementColorsFromLevelWithID;
	public LevelInfo currentLevelInfo;

	/// <summary>
	/// These callbacks receive the level ID being loaded or started.
	/// </summary>
	public System.Action<int> OnLevelLoadStarts;
	public System.Action<int> OnLevelLoadIsDone;
	public System.Action OnLevelUnload;
	public System.Action<int> OnLevelStarts;

	bool loadingLevel;
	public List<LevelInfoObject> levelsInfoList = new List<LevelInfoObject> (); // all info about levels should be here

	public bool canShowOldTutorial;

	#pragma warning disable 414
	bool debug = false;
	#pragma warning restore 414

	/// <summary>
	/// -1 until a level is loaded. ReloadLevel and LoadNextLevel start from it.
	/// </summary>
	int currentLevelID = -1;
  public bool isLevelLoaded;

	/* PROPERTIES */

	/// <summary>
	/// Gets the instance of the level manager. There should be only one instance of
	/// the LevelManager object. The LevelManager instance is created from Main scene,
	/// it will exist during all game lifetime.
	/// </summary>
	/// <value>The instance.</value>
	public static LevelManager Instance {
		// Falls back to a scene search and caches the result. Returns null when no manager exists.
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(LevelManager)) as LevelManager;
				if (instance == null) instance = FindObjectOfType<LevelManager>();
				if (instance == null) return null;			
			}
			return instance;
		}
	}

	public int LevelsCount {
		get {
			return levelsInfoList.Count;
		}
	}

	/// <summary>
	/// Gets the length of the tab containing references to the LevelInfo objects.
	/// </summary>
	public int GetLevelInfoLength {
		get {
			return levelsInfoList.Count;
		}
	}

	/// <summary>
	/// Dereferences Instance, so it needs a manager in the scene.
	/// </summary>
	public static bool IsBusy {
		get { return Instance.loadingLevel;}
	}

	/* PUBLIC */

	/// <summary>
	/// Gets the level info at the given index.
	/// </summary>
	/// <returns>The level info.</returns>
	/// <param name="index">Pass negative number, not zero, if you want to load level
	/// which is not a standard level, used only for some development purposes.
	/// For example, -1 will return the first entry of levelsInDevelopement, -2 will return
	/// the second one</param>
	public LevelInfo GetLevelInfoWithIndex(int index) {		
		// For example, -1 maps to levelsInDevelopement[0] and -2 to [1].
		if (index < 0) return levelsInDevelopement [-index - 1];
		return levelsInfoList [index].LevelInfoDataRef.levelInfo;
	}

	/// <summary>
	/// Gets the level info with given levelName
	/// </summary>
	/// <returns>The level info.</returns>
	/// <param name="levelName">Level name.</param>
	public LevelInfo GetLevelInfoWithName(string levelName) {
		for (int i = 0; i < GetLevelInfoLength; i++) {
			if (levelsInfoList [i].LevelInfoDataRef.levelInfo.levelName == levelName) {
				return levelsInfoList [i].LevelInfoDataRef.levelInfo;
			}
		}
		Debug.Log ("There is no LevelInfo with levelName = " + levelName + " in levelsInfo tab");
		return null;
	}

	/// <summary>
	/// Returns -1 when no entry has this name.
	/// </summary>
	public int GetLevelIDWithName (string levelName) {
        for (int i = 0; i < GetLevelInfoLength; i++) {
			if (levelsInfoList [i].LevelInfoDataRef.levelInfo.levelName == levelName) {
				return (int) levelsInfoList [i].LevelInfoDataRef.levelInfo.levelID;
			}
		}
		Debug.Log ("[GalmeLor] assert error, There is no LevelInfo with levelName = " + levelName + " in levelsInfo tab");
        return -1;
	}

	/// <summary>
	/// Gets the level info with given levelID.
	/// </summary>
	/// <returns>The level info.</returns>
	/// <param name="levelID">Level ID.</param>
	public LevelInfo GetLevelInfoWithID(int levelID) {		
		// Scans the whole list and keeps the last entry with this ID. With no match it returns
		// entry 0.
		if (levelID < 0) return levelsInDevelopement [-levelID - 1];
		int searchingIndex = 0;
		for (int i = 0; i < levelsInfoList.Count; i++) {
			if ((int)levelsInfoList [i].LevelInfoDataRef.levelInfo.levelID == levelID) {
				searchingIndex = i;
			}
		}
		return levelsInfoList [searchingIndex].LevelInfoDataRef.levelInfo;
	}

	/// <summary>
	/// Returns the first matching index. -1 stays -1, and an unknown ID yields 0.
	/// </summary>
	public int GetLevelIndexWithLevelID(int levelID) {
    if (levelID == -1) return -1;
		int searchingIndex = 0;
		for (int i = 0; i < levelsInfoList.Count; i++) {
			if ((int)levelsInfoList [i].LevelInfoDataRef.levelInfo.levelID == levelID) {
				searchingIndex = i;
				break;
			}
		}
		return searchingIndex;
	}

	public int GetLevelIDWithIndex(int levelIndex) {
		return (int) levelsInfoList [levelIndex].LevelInfoDataRef.levelInfo.levelID;
	}

	/// <summary>
	/// Matches by reference; returns -1 when the object is not in the list.
	/// </summary>
	public int GetIndexOfLevelInfo(LevelInfo levelInfo) {
		for (int i = 0; i < levelsInfoList.Count; i++) {
			if (levelsInfoList [i].LevelInfoDataRef.levelInfo == levelInfo) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the name of the level with given levelID.
	/// </summary>
	/// <returns>The level name.</returns>
	/// <param name="levelID">Level ID.</param>
	public string GetLevelName(int levelID) { 
		if (levelID < 0) return string.Empty;
		return GetLevelInfoWithID(levelID).levelName;
	}

		/// <summary>
		/// Handles the event of start level button - if player clicked on button in LevelSelectMenu/menu
		/// to start level with given ID.
		/// </summary>
		/// <param name="levelID">Level ID.</param>
		public void StartLevelButtonPressed(int levelID) {      
      // Remembers the level's index for the main menu, unless it is only temporarily unlocked.
      // This happens before the blockButtons check, so it is stored even when the press is
      // ignored.
      if (!GameDataManager.Instance.IsLevelUnlockedTemporary (levelID))
        GameDataManager.SetInt (GameDataManager.PrefsType.levelIndexInMainMenu, Instance.GetLevelIndexWithLevelID (levelID));
      if (GameManager.blockButtons) return;
			if (levelID < 0 || GameDataManager.Instance.IsLevelUnlocked (levelID))
			{
			  EventManager.TrackGAEvent (EventManager.GAEventType.ScrMainMenu_PlayGame, Instance.GetLevelInfoWithID(levelID).levelName);
        ExponeaManager.Instance.startLevelParameters.startCause = ExponeaManager.StartLevelParameters.StartCause.menu;
        // When a video tutorial exists for the level, it is shown instead of loading the level,
        // and the old tutorial is turned off.
        if (VideoTutorialController.IsVideoAvailable ((LevelID) levelID)) { 
              VideoTutorialController.Instance.Show ((LevelID) levelID);
              canShowOldTutorial = false;
        } else 
			    LoadLevel (levelID);
			}			
		}

	/// <summary>
	/// Loads a level! First, deactivates previously loaded level, then
	/// reads info about current level from LevelsInfoList and loads
	/// current level.
	/// </summary>
	/// <param name="levelID">ID of level to be loaded</param>
	public void LoadLevel(int levelID) {
		// Calls during a load are ignored. timeScale is reset to 1 because the coroutine's
		// WaitForSeconds would not advance at 0. isLevelLoaded is set at once, so an unload works
		// even mid-load.
		if (loadingLevel) return;
		Time.timeScale = 1;
    isLevelLoaded = true;
		StartCoroutine (LoadLevelAdditive (levelID));
	}

	public void ReloadLevel() {
		LoadLevel (currentLevelID);
	}

  /// <summary>
  /// With no current level it calls LoadLevel(-1), the first development level. Otherwise it loads
  /// the next list entry, which goes past the end for the last level, so check
  /// CanShowNextLevelButton first.
  /// </summary>
  public void LoadNextLevel() {
    if (currentLevelID == -1) {
      LoadLevel (currentLevelID);
    } else LoadLevel (GetLevelIDWithIndex (GetLevelIndexWithLevelID (currentLevelID) + 1));
  }

  public bool CanShowNextLevelButton() {
    if (currentLevelID < 0) return false;
    // For example, with 13 levels and the current one at index 12, 13 < 13 is false.
    return GetLevelIndexWithLevelID (currentLevelID) + 1 < GetLevelInfoLength;
  }

	IEnumerator LoadLevelAdditive (int levelID)
	{	
    // The index is computed before any wait (a development level's is replaced below) and is used
    // for brick texturing.
    int levelIndex = GetLevelIndexWithLevelID (levelID);
		// The flag is checked again here, so a coroutine started while loading exits at once.
		if (loadingLevel) yield break;
		GameTimer.Instance.StopMusic ();
		BoardManager.Instance.SwitchBoard (BoardManager.Board.loading);
		LevelSelectBoardController.Instance.FadeAndDisableWhole3DObject ();
		// Set after the synchronous UI switches. The following 0.5 s wait lets the menu fade
		// before the fade plane shows.
		loadingLevel = true;

		yield return new WaitForSeconds (0.5f);

		FadePlaneAndLoadingInfoControler.Instance.Show (2f);

		currentLevelID = levelID;
    if (levelID < 0) {     
      currentLevelInfo = levelsInDevelopement [-levelID - 1];
    } else currentLevelInfo = GetLevelInfoWithID (levelID);

    EventManager.TrackEvent (EventManager.EventType.level_start, currentLevelInfo.levelName);
    // A per-level pref flag ensures the funnel event is sent only on the first start of each
    // level.
    if (GameDataManager.PlayerPrefsGetInt ("LEVEL_START_FUNNEL_" + currentLevelInfo.levelName, 0, true, true) == 0) {
      GameDataManager.PlayerPrefsSetInt ("LEVEL_START_FUNNEL_" + currentLevelInfo.levelName, 1, true);
      EventManager.TrackEvent (EventManager.EventType.LEVEL_START_FUNNEL_X, currentLevelInfo.levelName);
    }

		// The scene load starts only after the fade plane reports ready.
		do {
			yield return 0;
		} while (!FadePlaneAndLoadingInfoControler.Instance.ready);

		AsyncOperation async = SceneManager.LoadSceneAsync (currentLevelInfo.sceneName, LoadSceneMode.Additive);

		if (OnLevelLoadStarts != null) OnLevelLoadStarts.Invoke (levelID);

		while (!async.isDone) {
			// AsyncOperation.progress stops near 0.9 until activation, so adding 0.1 lets the bar
			// approach full.
			FadePlaneAndLoadingInfoControler.Instance.ShowProgress (async.progress + 0.1f);
			yield return 0;
		}
    		
		FadePlaneAndLoadingInfoControler.Instance.ShowProgress (1f);

		yield return new WaitForSeconds (0.1f);

		FadePlaneAndLoadingInfoControler.Instance.HideProgress ();

		int tmpLevelID = levelID;
		if (tmpLevelID < 0) {
			// Development levels take their default colours and brick texture from the level set in
			// getLevelInDevelopementColorsFromLevelWithID.
			tmpLevelID = getLevelInDevelopementColorsFromLevelWithID;
			levelIndex = GetLevelIndexWithLevelID (tmpLevelID);
		}

		// When continuing a game, the camera, fog and default colours are left as they were. Fog
		// is turned off when both distances are 0.
		if (!GameManager.Instance.continueGame) {
			CameraMove.Instance.gameCamera.clearFlags = CameraClearFlags.SolidColor;
      if (currentLevelInfo.fogDistanceStart == 0f && currentLevelInfo.fogDistanceEnd == 0f) RenderSettings.fog = false;
			else {
				RenderSettings.fog = true;
				RenderSettings.fogStartDistance = currentLevelInfo.fogDistanceStart;
				RenderSettings.fogEndDistance = currentLevelInfo.fogDistanceEnd;
			}			
			CameraMove.Instance.gameCamera.farClipPlane = currentLevelInfo.cameraClippingPlaneFar;
        GameColorManager.Instance.SetCurrentColorsDescriptionToLevelsDefaultColors(tmpLevelID);
		}
		yield return new WaitForSeconds (0.1f);

		// Cleared before the remaining steps, so another LoadLevel can begin while texturing and
		// timers are still being set.
		loadingLevel = false;

    GameColorManager.Instance.ForceOnColorChanged();       

    yield return new WaitForSeconds (0.2f);

    SceneLookManager.Instance.defaultBrickMaterialInstance.shader = currentLevelInfo.brickShader;
    SceneLookManager.Instance.disabledBrickMaterialInstance.shader = currentLevelInfo.brickShader;

    // BRICK TEXTURING --------------------------
    switch (Instance.levelsInfoList [levelIndex].LevelInfoDataRef.brickTextureInfo.textureType) {
    case BrickTextureInfo.TextureType.MainTextureChange:
      Texture2D tex = Resources.Load<Texture2D> (levelsInfoList [levelIndex].LevelInfoDataRef.brickTextureInfo.nameOfTexture);
      if (!tex) {
        Debug.LogError ("Resources/Textures/lod could not be loaded!");
      } else {            
        SceneLookManager.Instance.defaultBrickMaterialInstance.mainTexture = tex;          
      }
      break;
    // Assigns the texture to the named shader property with a uniform scale, and clears the main
    // texture.
    case BrickTextureInfo.TextureType.ScaledTexture:
      Texture2D tex2 = Resources.Load<Texture2D> (Instance.levelsInfoList [levelIndex].LevelInfoDataRef.brickTextureInfo.nameOfTexture);
      if (!tex2) {
        Debug.LogError ("Resources/"+Instance.levelsInfoList [levelIndex].LevelInfoDataRef.brickTextureInfo.nameOfTexture+" could not be loaded!");
      } else {
        float scale = Instance.levelsInfoList [levelIndex].LevelInfoDataRef.brickTextureInfo.textureScale;
        SceneLookManager.Instance.defaultBrickMaterialInstance.SetTexture (Instance.levelsInfoList [levelIndex].LevelInfoDataRef.brickTextureInfo.textureFieldName, tex2);                
        SceneLookManager.Instance.defaultBrickMaterialInstance.SetTextureScale (Instance.levelsInfoList [levelIndex].LevelInfoDataRef.brickTextureInfo.textureFieldName, new Vector2(scale, scale));  
        SceneLookManager.Instance.defaultBrickMaterialInstance.mainTexture = null;
      }
      break;
    case BrickTextureInfo.TextureType.DefaultSetting:
      SceneLookManager.Instance.defaultBrickMaterialInstance.mainTexture = null;
      break;
    }

    SceneLookManager.Instance.InitLevel (levelID);

    // RESETING TIMERS --------------------------    
    if (GameManager.Instance.continueGame) GameTimer.Instance.startStep = GameManager.Instance.continueGameFromBrick;
    else GameTimer.Instance.startStep = 0;

		SceneLookManager.Instance.SetBgCameraActive (false);

		if (OnLevelLoadIsDone != null)
			OnLevelLoadIsDone.Invoke (levelID);

		yield return new WaitForSeconds (0.2f);

		// Frees memory left over from the previous scene once the new level is set up.
		System.GC.Collect ();
        Resources.UnloadUnusedAssets ();

		yield return new WaitForSeconds (0.3f);

		FadePlaneAndLoadingInfoControler.Instance.Hide (4f);
	}



	public void StartLevelGameplay() {
    // Continuing skips the energy check. Otherwise, with no energy, the energy panel is shown
    // instead.
    if (GameManager.Instance.continueGame || EnergyManager.Instance.HasEnergy ()) {
      EventManager.TrackGAEvent (EventManager.GAEventType.ScrLevelStart_Start, LevelManager.Instance.currentLevelInfo.levelName);
      GameplayBoardController.Instance.Show (GameplayBoardController.State.gameplay);
      if (OnLevelStarts != null)
        OnLevelStarts.Invoke (currentLevelID);
		} else  GameManager.Instance.ShowEnergyPanel (true);
	}
	
	public void CancelLevelStart() {
	  GameplayProgressController.Instance.HideMarkers ();
	}
		
	public void EditorLevelLoadEmulation() {
		Debug.Log ("EditorLevelLoadEmulation");
	}

	private void EditorForceColors() {      
    GameColorManager.Instance.ForceOnColorChanged();       
	}
	
	public void UnloadLoadedLevel() {		
    // Set before the early return, so it is re-enabled even when no level was loaded.
    canShowOldTutorial = true;
    if (!isLevelLoaded) {
      return;
    }
    isLevelLoaded = false;
		if (GameManager.Instance.paused)
			GameManager.Instance.ClearPauseFlag ();
		// Menu camera and ambient settings are restored only when not continuing a game.
		if (!GameManager.Instance.continueGame) {
			CameraMove.Instance.gameCamera.clearFlags = CameraClearFlags.Depth;
			RenderSettings.ambientLight = GameColorManager.Instance.menuAmbientColor;
		}
		PlayerMovingTowards.Instance.ResetTrans ();

        // The scene is unloaded asynchronously and not awaited, so OnLevelUnload fires before the
        // unload finishes.
        if (currentLevelInfo != null) {
            FadePlaneAndLoadingInfoControler.Instance.ShowImmediately();
            SceneManager.UnloadSceneAsync(currentLevelInfo.sceneName);
        }

		SceneLookManager.Instance.SetBgCameraActive (true);      
        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        if (OnLevelUnload != null)
			OnLevelUnload.Invoke ();
	}
}
