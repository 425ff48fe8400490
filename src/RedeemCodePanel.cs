/*
 * Lets the player type a code, asks PMRewardForCode for the profile tied to that code, and merges
 * the profile into local save data. OkButtonClicked starts the request and subscribes the two
 * result handlers. Whichever handler fires shows a translated status in infoMessage and removes
 * both subscriptions. On success the returned text is unescaped, parsed into TransferData and
 * applied so that stored progress values only rise. The settings button that leads here is shown
 * once the plugin manager is ready, if a remote flag allows it.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public class RedeemCodePanel : MonoBehaviour
{
    [SerializeField]
    private InputField inputField;
    [SerializeField]
    private Text infoMessage;
    [SerializeField]
    private GameObject settingsButton;

    public static RedeemCodePanel Instance
    {
        get
        {
            // Falls back to a scene search when Awake has not set the field yet, and stays null if
            // no active panel exists.
            if (_instance == null)
            {
                _instance = FindObjectOfType<RedeemCodePanel>();
            }
            return _instance;
        }
    }
    private static RedeemCodePanel _instance;

    private void Awake()
    {
        _instance = this;

        // Runs the handler at once if the plugin manager is already ready, otherwise waits for its
        // event; OnDestroy removes that subscription.
        if (PluginManager.IsPluginManagerReady)
            OnPluginManagerReady();
        else
            PluginManager.PluginManagerIsReadyEvent += OnPluginManagerReady;
    }

    private void OnPluginManagerReady()
    {
        bool result;
        // bool.TryParse ignores case, so "true" or "True" shows the button, while a missing, empty
        // or other value leaves it hidden.
        settingsButton.SetActive(bool.TryParse(PluginManager.GetRemoteParameter("SHOW_REDEEM_CODE_PANEL"), out result) && result);
    }

    public void Show()
    {
        // Clears any status and code left over from an earlier visit.
        infoMessage.text = string.Empty;
        inputField.text = string.Empty;

        BoardManager.Instance.SwitchBoard(BoardManager.Board.redeemCode);
    }
    
    [UsedImplicitly]
    public void OkButtonClicked()
    {
        var code = inputField.text;
        
        infoMessage.text = Translator.GetString("redeemProcessing");
        PMRewardForCode.GetProfile(code);
        // Any earlier subscription is removed first, so clicks made before an answer do not stack
        // handlers; each handler also removes both subscriptions once it runs.
        PMRewardForCode.GetProfileSuccessEvent -= OnGetProfileSuccess;
        PMRewardForCode.FailToGetProfileEvent -= OnGetProfileFail;
        PMRewardForCode.GetProfileSuccessEvent += OnGetProfileSuccess;
        PMRewardForCode.FailToGetProfileEvent += OnGetProfileFail;
    }

    private void OnDestroy()
    {
        PluginManager.PluginManagerIsReadyEvent -= OnPluginManagerReady;
        PMRewardForCode.GetProfileSuccessEvent -= OnGetProfileSuccess;
        PMRewardForCode.FailToGetProfileEvent -= OnGetProfileFail;
    }

    private void OnGetProfileSuccess(string profile)
    {
        try
        {
            // Turns escaped quotes into plain ones so JsonUtility can parse the text; for example,
            // {\"diamonds\":5} becomes {"diamonds":5}.
            profile = profile.Replace("\\\"", "\"");
            var transferData = JsonUtility.FromJson<TransferData>(profile);
            ApplyProfileData(transferData);
            infoMessage.text = Translator.GetString("redeemSuccess");
        }
        catch (Exception e)
        {
            // Any exception from parsing or applying the data lands here and shows a fixed English
            // message instead of a translated one.
            infoMessage.text = "Error occurred while reading profile data!";
            Debug.LogError(e.Message);
        }
        PMRewardForCode.GetProfileSuccessEvent -= OnGetProfileSuccess;
        PMRewardForCode.FailToGetProfileEvent -= OnGetProfileFail;
    }

    private void OnGetProfileFail(string errorMessage)
    {
        // Two server error codes get their own messages; any other text, including null, falls
        // through to the generic cannot-verify message.
        switch (errorMessage)
        {
            case "DATAPOINT_ID_INCORRECT":
                infoMessage.text = Translator.GetString("redeemInvalidCode");
                break;
            case "DATAPOINT_ALREADY_READ":
                infoMessage.text = Translator.GetString("redeemAlreadyRead");
                break;
            default:
                infoMessage.text = Translator.GetString("redeemCantVerify");
                break;
        }
        
        PMRewardForCode.GetProfileSuccessEvent -= OnGetProfileSuccess;
        PMRewardForCode.FailToGetProfileEvent -= OnGetProfileFail;
    }

    private void ApplyProfileData(TransferData data)
    {
        var gameDataManager = GameDataManager.Instance;
        
        // The diamonds are logged as produced and then added to the balance; unlike the other
        // values, they are not merged by taking the maximum.
        CMPInfocCalls.CurrencyCirculation(CMPInfocCalls.CurrencyCirculationAction.produce, data.diamonds,
            CMPInfocCalls.CurrencyCirculationProduceSource.old_gamers, CMPInfocCalls.CurrencyCirculationConsumeSource.none);
        DiamondsManager.Instance.Diamonds += data.diamonds;

        MissionsManager.Instance.PlayerLevel = Math.Max(MissionsManager.Instance.PlayerLevel, data.playerLevel);

        // A true flag adds a flat 500 to the current energy.
        if (data.unlimitedLives)
            EnergyManager.Instance.CurrentEnergy += 500;

        // The loop covers level ids 0 to 8, so every per-level array needs at least nine entries.
        // A shorter or missing array throws here, after the diamonds, energy, player level and any
        // earlier levels are already applied, and the caller's catch reports the error.
        for (var levelId = 0; levelId < 9; levelId++)
        {
            if (data.levelUnlocked[levelId])
                gameDataManager.UnlockLevel(levelId);

            var levelInfo = LevelManager.Instance.GetLevelInfoWithID(levelId);

            var storedProgress = gameDataManager.GetLevelProgress(levelId);
            // Each stored value is replaced by the larger of the local and redeemed values. For
            // example, local 40 and redeemed 75 store 75, while local 90 stays 90, so redeeming
            // never lowers progress.
            gameDataManager.SetIntPerLevelPrefs(GameDataManager.PrefsType.progress, levelId, Math.Max(storedProgress, data.progress[levelId]));

            storedProgress = gameDataManager.GetLevelProgress(levelId, true);
            gameDataManager.SetIntPerLevelPrefs(GameDataManager.PrefsType.progressExtreme, levelId, Math.Max(storedProgress, data.progressDarkMode[levelId]));

            var storedCombo = gameDataManager.GetLevelMaxCombo(levelId);
            gameDataManager.SetIntPerLevelPrefs(GameDataManager.PrefsType.maxCombo, levelId, Math.Max(storedCombo, data.combo[levelId]));

            storedCombo = gameDataManager.GetLevelMaxCombo(levelId, true);
            gameDataManager.SetIntPerLevelPrefs(GameDataManager.PrefsType.maxComboExtreme, levelId, Math.Max(storedCombo, data.comboDarkMode[levelId]));

            var perfectCombo = gameDataManager.IsLevelPerfectCombo(levelId);
            // The flag stays 1 if it was already set, and becomes 1 when the redeemed combo equals
            // the level's maxCombo, for example 120 of 120.
            gameDataManager.SetIntPerLevelPrefs(GameDataManager.PrefsType.isPerfectCombo, levelId,
                perfectCombo || data.combo[levelId] == levelInfo.maxCombo ? 1 : 0);

            perfectCombo = gameDataManager.IsLevelPerfectCombo(levelId, true);
            gameDataManager.SetIntPerLevelPrefs(GameDataManager.PrefsType.isPerfectComboExtreme, levelId,
                perfectCombo || data.comboDarkMode[levelId] == levelInfo.maxCombo ? 1 : 0);

            var storedNotes = gameDataManager.GetLevelCrowns(levelId);
            // The notes arrays feed the crowns prefs.
            gameDataManager.SetIntPerLevelPrefs(GameDataManager.PrefsType.crowns, levelId, Math.Max(storedNotes, data.notes[levelId]));

            storedNotes = gameDataManager.GetLevelCrowns(levelId, true);
            gameDataManager.SetIntPerLevelPrefs(GameDataManager.PrefsType.crownsExtreme, levelId, Math.Max(storedNotes, data.notesDarkMode[levelId]));
        }

        Shop.Instance.UnlockBalls(data.unlockedBalls);
        Shop.Instance.UnlockHats(data.unlockedHats);
        GameDataManager.Instance.Save();
    }
    
    /// <summary>
    /// JsonUtility fills these public fields by matching JSON keys to field names; any key that is
    /// absent leaves the default value, such as null arrays and false.
    /// </summary>
    [Serializable]
    private class TransferData
    {
        public int diamonds;
        public bool[] levelUnlocked;
        public int[] progress, progressDarkMode;
        public int[] combo, comboDarkMode;
        public int[] notes, notesDarkMode;
        public int[] unlockedBalls;
        public int[] unlockedHats;
        public int playerLevel;
        public bool unlimitedLives;
    }
}
