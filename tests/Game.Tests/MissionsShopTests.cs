/*
 * Drives the mission set, its chest, the player level and the bought ball end to end. Each mission
 * test writes its set as JSON under the missionsData key before the game reads it, then plays or
 * waits and checks counters, rewards, experience and timers. StartGame boots the program and waits
 * for the level list. PlayLevel loads, starts and autoplays one level. The ball test builds only
 * Shop and GameColorManager, and resets the engine between two builds so only saved data carries
 * over.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Missions raised by the game's counters, their chest, the player level, the set's timer, and the shop's ball.</summary>
public class MissionsShopTests : EngineTest
{
    const int Desert = 0;

    static void StartGame()
    {
        Player.Start();
        // Sixty seconds cover the launch before the board becomes levelSelect, and the null check
        // covers the frames before BoardManager exists.
        Assert.True(Engine.RunUntil(() => BoardManager.Instance != null && BoardManager.Instance.currentBoard == BoardManager.Board.levelSelect, 60));
    }

    /// <summary>A saved set of missions (type: 0 finishPercent, 1 crowns, 2 winWithoutMusic; scope: 0 level, 1 any level).</summary>
    static void SaveSet(params string[] missions)
    {
        // The given objects are joined into one missions array, in the order given, so Missions[i]
        // is the i-th argument. Save flushes the key before the next start reads it.
        PlayerPrefs.SetString("missionsData", "{\"missions\":[" + string.Join(",", missions) + "]}");
        PlayerPrefs.Save();
    }

    static MissionsManager.ActiveMission[] Missions => MissionsManager.Instance.currentActiveMissions;

    /// <summary>Loads the level, starts it and taps each input step until the game ends.</summary>
    static void PlayLevel(int levelID)
    {
        LevelManager.Instance.LoadLevel(levelID);
        // Waits for the load to finish and the gameplay board to show; the extra second comes
        // before StartLevelGameplay, as the play tests also wait one second before starting.
        Assert.True(Engine.RunUntil(() => !LevelManager.IsBusy && BoardManager.Instance.currentBoard == BoardManager.Board.gameplay, 30));
        Engine.RunSeconds(1);
        GameManager.Instance.StartLevelGameplay();
        PlayerTest.TapEveryInputStep();
    }

    [Fact]
    public void WonGameWithMusicOffDoesTheWholeSetAndTheOpenedChestCreditsGemsAndExperience()
    {
        // Five missions: one perfect Desert run with music off can meet the first four (100% and 3
        // crowns on level 0, a win without music, 75% anywhere). The fifth is on level 3, so it
        // stays open.
        SaveSet("{\"type\":0,\"missionScope\":0,\"levelID\":0,\"target\":100}", "{\"type\":1,\"missionScope\":0,\"levelID\":0,\"target\":3}",
            "{\"type\":2,\"missionScope\":1,\"target\":1}", "{\"type\":0,\"missionScope\":1,\"target\":75}", "{\"type\":0,\"missionScope\":0,\"levelID\":3,\"target\":50}");
        StartGame();
        SoundManager.Instance.music_on = false;

        PlayLevel(Desert);

        Assert.True(GameManager.Instance.levelWin);
        // Four are done and one is open; the chest is not yet waiting, because it waits only once
        // the whole set is complete.
        Assert.Equal(4, MissionsManager.Instance.DoneMissionsCount);
        Assert.False(Missions[4].isDone);
        Assert.False(MissionsManager.Instance.WaitingForOpenChest);

        // The unlockMission video skips the fifth mission, which completes the set and arms the
        // chest.
        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.unlockMission);
        Assert.True(Engine.RunUntil(() => Missions[4].isSkipped, 15));
        Assert.True(MissionsManager.Instance.AllMissionsAreDone && MissionsManager.Instance.WaitingForOpenChest);

        Assert.True(Engine.RunUntil(() => BoardManager.Instance.currentBoard == BoardManager.Board.gameOver, 10));
        Engine.RunSeconds(5);
        GameManager.Instance.ShowMissionsPanel();
        Engine.RunSeconds(1.5f);
        int diamonds = DiamondsManager.Instance.Diamonds;
        MissionsBoardController.Instance.StartOpenChestAnim();
        Assert.True(Engine.RunUntil(() => !MissionsManager.Instance.WaitingForOpenChest, 10));

        // The chest adds exactly chestDiamonds to the count read just before its animation starts.
        Assert.Equal(diamonds + MissionsManager.Instance.chestDiamonds, DiamondsManager.Instance.Diamonds);
        // Four times expForMission means the skipped mission adds no experience.
        Assert.Equal(4 * MissionsManager.Instance.expForMission, GameDataManager.GetInt(GameDataManager.PrefsType.exp));
        Assert.Equal(0, MissionsManager.Instance.UncollectedMissionsCount);
    }

    [Fact]
    public void ExpiredSetGivesTheExperienceOfItsDoneMissionAndANewSetAndTheFullBarRaisesTheLevel()
    {
        StartGame();
        // The first StartGame brings up GameTimer and GameDataManager so these can be written. A
        // change time one second in the past makes the saved set already expired when the second
        // start reads it.
        GameDataManager.SetInt(GameDataManager.PrefsType.nextMissionsChangeTime, GameTimer.Instance.GetNowSeconds() - 1);
        GameDataManager.SetInt(GameDataManager.PrefsType.exp, 90);
        SaveSet("{\"type\":2,\"missionScope\":1,\"target\":1,\"counter\":1,\"isDone\":true}", "{\"type\":0,\"missionScope\":1,\"target\":75}",
            "{\"type\":1,\"missionScope\":1,\"target\":2}", "{\"type\":0,\"missionScope\":0,\"levelID\":0,\"target\":100}", "{\"type\":1,\"missionScope\":0,\"levelID\":0,\"target\":3}");
        StartGame();
        Assert.True(Missions[0].isDone);

        // Starting from 90 experience, the done mission's experience fills the bar and raises the
        // level to 2. The 10 asserted below is what is left over.
        Assert.True(Engine.RunUntil(() => !Missions[0].isDone && MissionsManager.Instance.PlayerLevel == 2, 30));

        Assert.Equal(0, MissionsManager.Instance.DoneMissionsCount);
        Assert.Equal(10, GameDataManager.GetInt(GameDataManager.PrefsType.exp));
        // The new set gets a change time in the future.
        Assert.True(GameDataManager.GetInt(GameDataManager.PrefsType.nextMissionsChangeTime) > GameTimer.Instance.GetNowSeconds());
    }

    [Fact]
    public void BoughtBallIsWornSavedAndItsColourIsThePlayerColour()
    {
        // The index of the worn ball picks the player colour: white, the first entry, before the
        // purchase, and black, the sixth, after it.
        var colours = new[] { Color.white, Color.red, Color.blue, Color.green, Color.yellow, Color.black };
        // Build runs twice, once before and once after Engine.Reset, so the second instance has
        // only PlayerPrefs to go on.
        void Build()
        {
            Make<Shop>("Shop");
            Make<GameColorManager>("GameColorManager", g => g.playerColors = colours);
        }
        Build();
        Assert.Equal(Color.white, GameColorManager.Instance.PlayerColor);
        Assert.False(Shop.Instance.BoooaaaallIsUnlocked());
        Shop.Instance.Hide();

        Shop.Instance.UnlockBoooaaaallBall();
        // Saving before the reset proves that the unlock and the worn ball were written to
        // PlayerPrefs and not only held in memory.
        PlayerPrefs.Save();
        Engine.Reset();
        Build();

        Assert.True(Shop.Instance.BoooaaaallIsUnlocked());
        Assert.Equal(Color.black, GameColorManager.Instance.PlayerColor);
        Assert.Equal(1, Shop.Instance.GetAvailableBallsCount());
    }
}
