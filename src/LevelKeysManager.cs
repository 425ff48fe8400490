/*
 * Tracks the player's key currency, caching it in an ObscuredInt backed by GameDataManager prefs
 * and copying every change into the keysTxt labels. Keys come from purchased packs and from
 * rewarded video ads, which are capped per day by a value read from ParametersFromConfig once the
 * plugin manager is ready. The stored value is reloaded when saved prefs are replaced or deleted.
 * The shop's video button is shown only while a video is available and the cap is not reached.
 * Level unlock prices are derived from a level's position in LevelManager's list.
 */
using System.Collections;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class LevelKeysManager : MonoBehaviour {

  static LevelKeysManager instance = null;
  public Text[] keysTxt;
  public GameObject videoAdButton;

  /// <summary>
  /// -1 means "not read yet": the first Keys read replaces it with the stored value.
  /// </summary>
  ObscuredInt keys = -1;
  /// <summary>
  /// Daily cap on key videos. It stays 0 until UpdatePMParameters runs, and while it is 0
  /// UsedAllVideoAdsToday is true for any counter of 0 or more.
  /// </summary>
  ObscuredInt videoAdsAvailableDuringOneDay;

  /// <summary>
  /// Keys granted per pack ID in AddKeyPack. IDs 0 to 2 match the cases in BuyKeyPack.
  /// </summary>
  int[] keyPacks = { 6, 20, 50 };

  /// <summary>
  /// Finds the manager in the scene on first use and caches it. Returns null when none exists, so
  /// callers must check the result.
  /// </summary>
  public static LevelKeysManager Instance {
    get {
      if (instance == null) {
        instance = FindObjectOfType(typeof(LevelKeysManager)) as LevelKeysManager;
        if (instance == null) 
          return null;
      }
      return instance;
    }
  }

  /// <summary>
  /// Persisted count of key videos watched, compared against videoAdsAvailableDuringOneDay.
  /// </summary>
  public int usedVideoAdsCounter {
    get { return GameDataManager.PlayerPrefsGetInt ("usedKeyVideoAdsCounter", 0, false, true); }
    set { GameDataManager.PlayerPrefsSetInt ("usedKeyVideoAdsCounter", value, false);}
  }

  public int Keys {
    get { 
      if ((int)keys == -1) 
        keys = GameDataManager.GetInt (GameDataManager.PrefsType.keys, 0);			
			return (int)keys;
		}
		// Saves the value to prefs, then writes it to every label with "N0" grouping, e.g. 12345
		// shows as "12,345" under a culture that uses commas.
		set {
			keys = value;
			GameDataManager.SetInt (GameDataManager.PrefsType.keys, (int)keys);
      var keysStr = keys.ToString ("N0");
      for (int i = 0; i < keysTxt.Length; i++) 
        keysTxt [i].text = keysStr;
		}
  }

  void Awake ()
  {    
    PM.CloudSave.LoadCompleteHandler += AllPlayerPrefsChanged;
    GameDataManager.DeletePrefsAfterLogOut += AllPlayerPrefsChanged;

    if (PluginManager.IsPluginManagerReady)
      UpdatePMParameters ();
    else 
      PluginManager.PluginManagerIsReadyEvent += UpdatePMParameters;

    // Self-assignment runs the setter, so the labels show the stored count from the start.
    Keys = Keys;
  }

  void OnDestroy ()
  {
    PM.CloudSave.LoadCompleteHandler -= AllPlayerPrefsChanged;
    GameDataManager.DeletePrefsAfterLogOut -= AllPlayerPrefsChanged;
  }

  /// <summary>
  /// Reads the value back from prefs through the setter, so the labels follow a cloud load or a
  /// logout wipe.
  /// </summary>
  void AllPlayerPrefsChanged ()
  {
    Keys = GameDataManager.GetInt (GameDataManager.PrefsType.keys, 0);		
  }
  
  void UpdatePMParameters ()
  {
    videoAdsAvailableDuringOneDay = ParametersFromConfig.VIDEO_ADS_FOR_KEYS_AVAILABLE_DURING_ONE_DAY;
  }

  /// <summary>
  /// The first four levels by list index are free, then the price rises by 10 every four levels.
  /// For example, index 9 gives ((9-4)/4+1)*10 = 20. Level ID -1 maps to index -1 and is free.
  /// </summary>
  public int GetLevelUnlockPrice(int levelID) {
    var levelInd = LevelManager.Instance.GetLevelIndexWithLevelID (levelID);
    if (levelInd < 4)
      return 0;
    return (((levelInd - 4) / 4) + 1) * 10;
  }
  public void AddKeys(int addKeys)
  {
    Keys += addKeys;
  }

  public void AddKeysForVideoAd()
  {
    // The counter is raised before the keys are granted, so the daily cap counts this video.
    usedVideoAdsCounter++;
    AddKeys (ParametersFromConfig.NUMBER_OF_KEYS_ADD_BY_VIDEO);
  }

  public void HandleShow() {
    UpdateShopBoard ();
  }
  
  public void UpdateShopBoard() {
    videoAdButton.SetActive (CanShowWideoAdButton ());
  }

  bool CanShowWideoAdButton() {
    if (PluginsBinding.Instance.galmelorDebug) {
      Debug.Log ("CanShowWideoAdButton = " + (PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.addKeys) && !UsedAllVideoAdsToday()) 
        + " ::: KEYS ::: UsedAllAdsToday = " + UsedAllVideoAdsToday() + " ::: IsVideoAvailable: " + PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.addKeys) 
        + ", usedVideoAdsCounter = " + usedVideoAdsCounter + ", videoAdsAvailableDuringOneDay = " + videoAdsAvailableDuringOneDay);
    }

    // The button shows only when an addKeys video is available and today's count is below the cap.
    return PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.addKeys) && !UsedAllVideoAdsToday();
  }

  bool UsedAllVideoAdsToday() {
    return (usedVideoAdsCounter >= videoAdsAvailableDuringOneDay);
  }

  public void ButtonBuyForVideo() {
    SoundManager.Instance.Play (SoundManager.Sound.buttonDown);
    PluginsBinding.Instance.ShowVideo (PluginsBinding.BonusType.addKeys);
  }

  /// <summary>
  /// If the cap is not reached, the button state is polled by a coroutine started by name.
  /// Otherwise the button is hidden at once.
  /// </summary>
  public void VideoAdClosed() {
    if (!UsedAllVideoAdsToday ()) {
      StartCoroutine ("HiddingVideoButtonFix");
    } else {
      videoAdButton.SetActive (false);
    }
  }

  /// <summary>
  /// Uses real-time waits, so it still runs if timeScale is 0. It re-evaluates the button every 0.5
  /// s and stops once the button can show or the current board is no longer the currency shop.
  /// </summary>
  IEnumerator HiddingVideoButtonFix() {
    yield return new WaitForSecondsRealtime (0.5f);
    var canShow = false;
    do {        
        canShow = CanShowWideoAdButton ();
        videoAdButton.SetActive (canShow);
        yield return new WaitForSecondsRealtime (0.5f);        
        if (PluginsBinding.Instance.galmelorDebug) {
          Debug.Log ("[GalmeLor] HiddingVideoButtonFix ::: canShow = " + canShow +  ", currentBoard = " + BoardManager.Instance.currentBoard + ", t = " + Time.time);
        }
    }  while(BoardManager.Instance.currentBoard == BoardManager.Board.currencyShop && !canShow);
      
  }

  /// <summary>
  /// Pack IDs other than 0, 1 and 2 play the sound but start no purchase.
  /// </summary>
  public void BuyKeyPack(int packID) {
    SoundManager.Instance.Play (SoundManager.Sound.buttonDown);
    switch(packID) {
      case 0:
          CMPInfocCalls.Purchase (CMPInfocCalls.PurchaseItem.small_hearts_box, CMPInfocCalls.PurchaseAction.click, CMPInfocCalls.Scene.shop, "", 0, "", "");
          PluginsBinding.Instance.BuyProduct (PluginsBinding.ProductName.keysPack1);
          break;
      case 1:
          CMPInfocCalls.Purchase (CMPInfocCalls.PurchaseItem.medium_hearts_box, CMPInfocCalls.PurchaseAction.click, CMPInfocCalls.Scene.shop, "", 0, "", "");
          PluginsBinding.Instance.BuyProduct (PluginsBinding.ProductName.keysPack2);
          break;
      case 2:
          CMPInfocCalls.Purchase (CMPInfocCalls.PurchaseItem.large_hearts_box, CMPInfocCalls.PurchaseAction.click, CMPInfocCalls.Scene.shop, "", 0, "", "");
          PluginsBinding.Instance.BuyProduct (PluginsBinding.ProductName.keysPack3);
          break;
    }
  }

  /// <summary>
  /// A packID outside 0 to 2 throws IndexOutOfRangeException.
  /// </summary>
  public void AddKeyPack(int packID) {
    AddKeys (keyPacks[packID]);
  }
}
