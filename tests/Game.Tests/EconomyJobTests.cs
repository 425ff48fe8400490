/*
 * Drives the economy through the running game: energy spent by level starts and refilled by timer,
 * video or a 24-hour pass; diamonds from a finished run and a video; keys spent on locked levels;
 * hearts from videos and the daily bonus. Each test reaches the level list, drives boards with Do
 * commands, and checks screen text, saved prefs and manager state. Paid packs are always expected
 * to fail, with the failure popup read from captured console output. Restart moves the game clock
 * ahead, and that shift is cleared when each test ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Energy, diamonds, keys and hearts from the start: shops, videos, unpaid packs, the clock.</summary>
public class EconomyJobTests : PlayerTest
{
    /// <summary>
    /// Holds everything written to the console during one test, so assertions can search it for
    /// lines such as "[Popup] Purchase failed".
    /// </summary>
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// Field initializers run before the constructor body, so this captures the real console writer
    /// before it is replaced by log.
    /// </summary>
    readonly TextWriter stdout = System.Console.Out;

    public EconomyJobTests() => System.Console.SetOut(log);

    public override void Dispose()
    {
        System.Console.SetOut(stdout);
        // Clears any clock shift a Restart left behind, so the next test starts on the real time.
        TimeServer.Ahead = TimeSpan.Zero;
        base.Dispose();
    }

    /// <summary>The level's play button (past its video tutorial), then the start on the gameplay board.</summary>
    static void StartLevel(int levelID)
    {
        // The first start of a level may open its video tutorial before gameplay, so the wait
        // accepts either board.
        Do("click LevelManager.StartLevelButtonPressed " + levelID);
        Engine.RunUntil(() => Board == BoardManager.Board.videoTutorial || Board == BoardManager.Board.gameplay, 10);
        // Leaves the tutorial by its back button, which lands on the gameplay board.
        if (Board == BoardManager.Board.videoTutorial) Do("wait 2", "click VideoTutorialController.BackButton");
        PressStart();
    }

    static void PressStart()
    {
        // Fails the test unless loading has finished and the gameplay board is up within the limit
        // of 30.
        Assert.True(Engine.RunUntil(() => !LevelManager.IsBusy && Board == BoardManager.Board.gameplay, 30));
        Do("wait 1", "click GameManager.StartLevelGameplay", "wait 1");
    }

    /// <summary>
    /// Restarts from the pause menu; each replay starts the level again and so spends energy like a
    /// first start.
    /// </summary>
    static void Replay() { Do("click GameManager.SetPauseButton", "click GameManager.PauseButtonRestart"); PressStart(); }

    /// <summary>
    /// Moves along the level list from the current page. From the start, 4 pages reach level 4, and
    /// 4 more reach level 8.
    /// </summary>
    static void Pages(int n) { for (int i = 0; i < n; i++) Do("click LevelScrollRect.NextPage"); }

    [Fact]
    public void EnergyRunsOutOpensTheShopWithItsTimerRefusesThePackAndRefillsByVideo()
    {
        ToLevelList();
        StartLevel(0);
        // One start plus four replays makes five starts, which spends all 5 energy.
        for (int i = 1; i < 5; i++) Replay();
        // Leaving to the menu with no energy left lands on the currency shop, not the level list.
        Do("click GameManager.SetPauseButton", "click GameManager.PauseButtonMenu");

        Assert.True(WaitFor(BoardManager.Board.currencyShop, 5));
        Do("wait 1");
        Assert.Contains("energy: 0/5", Player.Screen());
        // The refill timer starts at ten minutes. A few seconds pass before this read, so 09:5x is
        // also accepted.
        Assert.Matches(@"timeToNextEnergy: (10:00|09:5\d)", Player.Screen());
        // Pack 0 has no payment behind it, so the purchase fails and energy stays at 0.
        Do("click EnergyManager.AddEnergyButton 0", "wait 1");
        Assert.Contains("[Popup] Purchase failed", log.ToString());
        Assert.Equal(0, EnergyManager.Instance.CurrentEnergy);

        Do("click EnergyManager.ShowVideoToRefillEnergy", "wait 6");
        Assert.Contains("energy: 5/5", Player.Screen());
        Assert.Contains("energyFull: FULL", Player.Screen());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RefillTimerGoesOnAcrossARestartAndRefillsOnceItsTimeHasPassed()
    {
        ToLevelList();
        // Empties all 5 energy directly, without playing.
        for (int i = 0; i < 5; i++) EnergyManager.Instance.DecreaseEnergy();
        Do("click CurrencyShopController.Show energy", "wait 1");
        Assert.Matches(@"timeToNextEnergy: (10:00|09:5\d)", Player.Screen());

        // Five minutes later the ten-minute timer reads 04:xx and energy is still 0. The wait kept
        // counting while the game was closed.
        Restart(TimeSpan.FromMinutes(5));
        Assert.Equal(0, EnergyManager.Instance.CurrentEnergy);
        Assert.StartsWith("04:", EnergyManager.Instance.timeToNextEnergyIncreaseTxt[0].text);

        // Past the ten-minute wait, energy is back to 5 both in memory and in the saved prefs.
        Restart(TimeSpan.FromMinutes(11));
        Assert.Equal(5, EnergyManager.Instance.CurrentEnergy);
        Assert.Equal(5, GameDataManager.GetInt(GameDataManager.PrefsType.currentEnergy));
    }

    [Fact]
    public void LivesRunOutAndTheAppClosesBeforeTheShopShowsTheWaitStillCountsAcrossTheRestart()
    {
        ToLevelList();
        // Energy is emptied on the list without opening the shop, yet the timer still began at
        // that moment.
        for (int i = 0; i < 5; i++) EnergyManager.Instance.DecreaseEnergy();

        Restart(TimeSpan.FromMinutes(5));
        Assert.StartsWith("04:", EnergyManager.Instance.timeToNextEnergyIncreaseTxt[0].text);
    }

    [Fact]
    public void InfiniteEnergyFor24hSpendsNothingAndEndsAfterADay()
    {
        ToLevelList();
        // Turns on the 24-hour pass. The shop then shows about a day left, read down to its tens
        // of seconds.
        Do("click EnergyManager.InfiniteEnergy24h", "click CurrencyShopController.Show energy", "wait 2");
        Assert.Contains("timeToInfiniteEnergyEnds: 23:59:5", Player.Screen());
        Do("click GameManager.BackButton");
        StartLevel(0);
        Assert.True(GameManager.Instance.IsPlaying);
        // Energy stays at 5 after starting a level under the pass.
        Assert.Equal(5, EnergyManager.Instance.CurrentEnergy);

        // Just past a day, the pass flag is 0 and its text is empty. Spending then counts again,
        // from 5 to 4.
        Restart(TimeSpan.FromHours(24.1));
        Assert.Equal(0, GameDataManager.GetInt(GameDataManager.PrefsType.energyInfinite24h));
        Assert.Equal("", EnergyManager.Instance.timeToInfiniteEnergyEndsTxt[0].text);
        EnergyManager.Instance.DecreaseEnergy();
        Assert.Equal(4, EnergyManager.Instance.CurrentEnergy);
    }

    [Fact]
    public void DiamondsComeFromCrownsPathAndVideoWhilePacksAreRefusedAsUnpaid()
    {
        ToLevelList();
        Assert.Contains("diamonds: 0", Player.Screen());
        StartLevel(0);
        TapEveryInputStep();
        Assert.True(WaitFor(BoardManager.Board.gameOver));
        Do("wait 5");
        // The completed run brings a fresh player from 0 to 58 diamonds, read after the end
        // board's wait.
        Assert.Contains("diamonds: 58", Player.Screen());

        // The video adds 10, so 58 becomes 68. The unpaid pack then leaves the count unchanged.
        Do("click GameManager.ShowDiamondShop", "click DiamondsManager.ButtonBuyForVideo", "wait 6");
        Assert.Contains("diamonds: 68", Player.Screen());
        Do("click DiamondsManager.BuySmallDiamondsPack", "wait 1");
        Assert.Contains("[Popup] Purchase failed", log.ToString());
        Assert.Equal(68, DiamondsManager.Instance.Diamonds);
    }

    [Fact]
    public void KeysUnlockALockedLevelTooFewOpenTheKeysShopAndVideosAddOne()
    {
        ToLevelList();
        // Sets 12 keys against the price of 10 shown for level 4, leaving 2 after the unlock.
        LevelKeysManager.Instance.Keys = 12;
        Pages(4);
        Assert.Contains("locked: LOCKED", Player.Screen());
        Assert.Contains("keysPriceTxt: 10", Player.Screen());

        Do("click LevelSelectBoardController.UnlockLevelForKeys");
        Assert.Contains("keys: 2", Player.Screen());
        Assert.Contains("play: PLAY", Player.Screen());
        Assert.True(GameDataManager.Instance.IsLevelUnlocked(4));

        Pages(4);
        // With 2 keys, trying level 8 opens the currency shop and the level stays locked. The
        // video then adds one key, from 2 to 3.
        Do("click LevelSelectBoardController.UnlockLevelForKeys", "wait 1");
        Assert.Equal(BoardManager.Board.currencyShop, Board);
        Assert.False(GameDataManager.Instance.IsLevelUnlocked(8));
        Do("click LevelKeysManager.ButtonBuyForVideo", "wait 6");
        Assert.Contains("keys: 3", Player.Screen());
    }

    [Fact]
    public void HeartsComeByVideoPacksAreRefusedAndANewDayReplacesTheUnusedDailyHearts()
    {
        ToLevelList();
        Assert.Contains("hearts: 5", Player.Screen());
        Do("click CurrencyShopController.Show hearts", "click ReviveManager.ButtonBuyForVideo", "wait 6");
        // A video adds one heart, from 5 to 6.
        Assert.Contains("hearts: 6", Player.Screen());
        Do("click ReviveManager.ButtonBuyIAPPack 0", "wait 1");
        Assert.Contains("[Popup] Purchase failed", log.ToString());

        // A day later the daily board offers 5 hearts. Hearts read 6 after accepting, not 11,
        // because the new daily hearts replace the unused ones.
        Restart(TimeSpan.FromDays(1));
        Assert.True(WaitFor(BoardManager.Board.dailyBonus));
        Assert.Contains("dailyBonusHearts: 5", Player.Screen());
        Do("click ReviveManager.ReviveDailyBonusButtonOk", "wait 1");
        Assert.Contains("hearts: 6", Player.Screen());
        Assert.Contains("keys: 2", Player.Screen());
    }

    [Fact]
    public void VideoUnlocksALockedLevelForItsRoundsThenItLocksAgain()
    {
        ToLevelList();
        Pages(4);
        // The video unlocks level 4 only temporarily.
        Do("click LevelSelectBoardController.ShowVideoToUnlockLevel", "wait 6");
        Assert.Contains("play: PLAY", Player.Screen());

        StartLevel(4);
        Replay();
        // After the first start and one replay, the unlock still holds. After the second replay it
        // has ended.
        Assert.True(GameDataManager.Instance.IsLevelUnlockedTemporary(4));
        Replay();
        Assert.False(GameDataManager.Instance.IsLevelUnlocked(4));
        Do("click GameManager.SetPauseButton", "click GameManager.PauseButtonMenu");
        Assert.True(WaitFor(BoardManager.Board.levelSelect));
        Assert.Contains("locked: LOCKED", Player.Screen());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void VideoOffersHideAtTheDailyLimitWhileTheShopStaysOpenAndAllComeBackOnANewDay()
    {
        ToLevelList();
        Do("click GameManager.ShowKeysShop");
        foreach (var offer in new[] { "DiamondsManager", "LevelKeysManager", "ReviveManager" })
            for (int i = 0; i < 5; i++) Do("click " + offer + ".ButtonBuyForVideo", "wait 6");
        Assert.DoesNotMatch("(diamonds|keys|hearts)Video", Player.Screen());

        Restart(TimeSpan.FromDays(1));
        // The new day first shows the daily bonus board, which is accepted before reopening the
        // shop.
        Do("click ReviveManager.ReviveDailyBonusButtonOk", "click GameManager.ShowKeysShop", "wait 1");
        Assert.Contains("diamondsVideo: +10", Player.Screen());
        Assert.Contains("keysVideo: FREE", Player.Screen());
        Assert.Contains("heartsVideo: +1", Player.Screen());
    }

    [Fact]
    public void WithNoDailyHeartsConfiguredTheHeartsVideoStillComesBackOnANewDay()
    {
        string config = Path.Combine(DataDir, "no-daily-hearts.xml");
        // Copies the shipped config with the daily hearts set to 0. The replace matches only the
        // exact text "<DAILY_FREE_HEARTS>5<", so any other form is left unchanged.
        File.WriteAllText(config, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "RemoteConfig", "config.xml"))
            .Replace("<DAILY_FREE_HEARTS>5<", "<DAILY_FREE_HEARTS>0<"));
        // Points the next start at the copied file, so the Restart that follows loads it.
        PlatformPluginManager.SetNewStartConfigForTest(false, "file://" + config);
        Restart();
        Assert.True(WaitFor(BoardManager.Board.levelSelect, 60));
        Do("click GameManager.ShowKeysShop");
        for (int i = 0; i < 5; i++) Do("click ReviveManager.ButtonBuyForVideo", "wait 6");
        Assert.DoesNotContain("heartsVideo", Player.Screen());

        Restart(TimeSpan.FromDays(1));
        // With 0 daily hearts, no daily bonus board is accepted before the shop, yet the hearts
        // video is back.
        Do("click GameManager.ShowKeysShop", "wait 1");
        Assert.Contains("heartsVideo: +1", Player.Screen());
    }
}
