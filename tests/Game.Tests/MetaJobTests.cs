// The meta jobs through the start's commands: missions, settings and about, rate me, redeem codes,
// leaderboards and achievements, remote config and review mode.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using B = BoardManager.Board;

/// <summary>
/// Each test seeds saved data or a config, reaches the level list and drives boards with Do
/// commands. It then checks screen text, output collected by Logged, and manager state.
/// </summary>
public class MetaJobTests : PlayerTest
{
    [Fact]
    public void AGameCountsForAMissionASkippedOneOpensTheChestWhoseRewardRaisesTheLevelThenANewSetComesOnTheTimer()
    {
        // Four missions done and one open; 80 experience, so the chest's 4 x 20 fill the bar.
        PlayerPrefs.SetString("missionsData", "{\"missions\":[" + string.Join(",", Enumerable.Repeat("{\"type\":2,\"missionScope\":1,\"target\":1,\"counter\":1,\"isDone\":true}", 4))
            + ",{\"type\":0,\"missionScope\":1,\"target\":75}]}");
        GameDataManager.SetInt(GameDataManager.PrefsType.exp, 80);
        // Stores the next mission change as seconds from the epoch built here, plus 120, so the
        // later 120-second wait reaches it.
        GameDataManager.SetInt(GameDataManager.PrefsType.nextMissionsChangeTime, (int)(DateTime.UtcNow - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds + 120);
        ToLevelList();
        int diamonds = DiamondsManager.Instance.Diamonds;
        Assert.True(MissionsBoardController.Instance.missionsButtons[0].images[4].enabled);

        // A lost game raises the open mission's counter; the end board's frame offers the skip.
        Do("click LevelManager.StartLevelButtonPressed 0");
        Assert.True(WaitFor(B.videoTutorial));
        // Escape leaves the video tutorial after a second.
        Do("wait 1", "key escape");
        Assert.True(WaitFor(B.gameplay));
        Do("click GameManager.StartLevelGameplay");
        Assert.True(WaitFor(B.gameOver, 30));
        // The lost run raised the open mission's counter to a one- or two-digit number, out of a
        // target of 75.
        Assert.Matches(@"descriptionTxt: Finish 75% of any level [1-9]\d?/75", Player.Screen());
        Assert.Contains("skipButton: SKIP (video)", Player.Screen());
        // Skipping finishes the fifth mission after the four done ones, so the chest becomes ready
        // to open.
        Do("click MissionFrame.SkipButton", "wait 5");
        Assert.Contains("skipped: SKIPPED", Player.Screen());
        Assert.True(MissionsManager.Instance.WaitingForOpenChest);

        Do("click GameManager.ShowMissionsPanel", "wait 2");
        Assert.Contains("openChest: OPEN CHEST", Player.Screen());
        // Logged returns the output of its commands. The two calls are joined so both can be
        // searched.
        string log = Logged("click MissionsBoardController.StartOpenChestAnim", "wait 5");
        // Opening the chest first shows the notification request. Its YES returns to missions and
        // logs RegisterPush.
        Assert.Equal(B.registerLocalNotifications, Board);
        log += Logged("click MissionsBoardController.RegisterLocalNotificationYES", "wait 1");
        Assert.Equal(B.missions, Board);
        Assert.Contains("RegisterPush", log);
        // The chest's 4 x 20 experience on top of 80 lifts the player to level 2, which is
        // reported to the leaderboard.
        Assert.Contains("[Leaderboard] score 2 to HighestLevelPlayers", log);
        Assert.Equal(diamonds + MissionsManager.Instance.chestDiamonds, DiamondsManager.Instance.Diamonds);
        Assert.Contains("levelTxt: LEVEL <color=#ffff00ff>2</color>", Player.Screen());
        Assert.Contains("toNewMissionsTime: New missions in", Player.Screen());

        // When the stored change time is reached, a fresh set replaces the done missions.
        Do("wait 120");
        Assert.Equal(0, MissionsManager.Instance.DoneMissionsCount);
        Assert.Contains("missionsTime: Time left", Player.Screen());
        Assert.DoesNotContain("COLLECTED", Player.Screen());

        // Back on the end board, its mission buttons, moved off to the right for the chest, slide all the way back.
        Do("click GameManager.BackButton", "wait 30");
        Assert.Equal(B.gameOver, Board);
        // The 30-second wait lets the buttons slide back to x = 0.
        Assert.Equal(0f, GameOverBoard.Instance.missionsButtonsParent.localPosition.x);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MusicSwitchedOffInTheSettingsMutesTheLevelAndItsWinCountsForTheWinWithoutMusicMission()
    {
        // Only the first mission, type 2 with a target of 1, can count a level 0 win. The other
        // four are tied to level 3.
        PlayerPrefs.SetString("missionsData", "{\"missions\":[{\"type\":2,\"missionScope\":1,\"target\":1}" + string.Concat(Enumerable.Repeat(",{\"type\":0,\"missionScope\":0,\"levelID\":3,\"target\":50}", 4)) + "]}");
        ToLevelList();
        Do("click GameManager.ShowSettings", "wait 1", "click Settings.MusicButton");
        Assert.False(SoundManager.Instance.music_on);
        Assert.True(Settings.Instance.musicOffMark.activeSelf);

        Do("click GameManager.BackButton", "wait 1");
        ChooseLevel(0);
        Assert.True(WaitFor(B.gameplay));
        Do("wait 1", "click GameManager.StartLevelGameplay");
        // With music off in the settings, the level's music source is muted.
        Assert.True(GameTimer.Instance.music.mute);
        TapEveryInputStep();
        Assert.True(GameManager.Instance.levelWin);
        Assert.True(MissionsManager.Instance.currentActiveMissions[0].isDone);
    }

    [Fact]
    public void AboutBoardPrintsItsLinksAndItsDataTabStopsAdConsent()
    {
        ToLevelList();
        Do("click GameManager.ShowSettings", "wait 1");
        Assert.Contains("redeemCodeButton: REDEEM CODE", Player.Screen());

        Do("click BoardManager.SwitchBoard about", "wait 1");
        Assert.Equal(B.about, Board);
        Assert.Contains("title: About", Player.Screen());
        // The three link buttons are clicked in one call so their opened links are collected
        // together.
        string links = Logged("click AboutBoardController.ButtonDown_TermsOfService", "click AboutBoardController.ButtonDown_PrivacyPolicy",
            "click AboutBoardController.ButtonDown_AdChoices");
        Assert.Contains("OpenURL: http://www.publisher.example/protocol/site/tos.html", links);
        Assert.Contains("privacy.html", links);
        Assert.Contains("ad-choice.html", links);

        Do("click AboutBoardController.ButtonDown_DataManagment", "wait 1", "click AboutBoardController.ButtonDown_DontCollectMyData", "wait 1");
        Assert.Contains("title: Stop collecting", Player.Screen());
        Do("click AboutBoardController.ButtonDown_Yes", "wait 1");
        // Read with a default of 1, so the 0 proves that confirming wrote the ad-consent pref.
        Assert.Equal(0, PlayerPrefs.GetInt("GDPRAgreedAdStayInformed", 1));
        Assert.Contains("title: Data management", Player.Screen());
        Assert.DoesNotContain("title: About", Player.Screen());

        // Escape from data management goes back to settings.
        Do("wait 1", "key escape");
        Assert.True(WaitFor(B.settings));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RateMeComesAfterTheSecondCompletedLevelItsYesOpensTheStorePageAndItsNoGoesBack()
    {
        ToLevelList();
        // Level 1 is already at 100, so winning level 0 makes the second completed level.
        GameDataManager.Instance.SetIntPerLevelPrefs(GameDataManager.PrefsType.progress, 1, 100);
        ChooseLevel(0);
        Assert.True(WaitFor(B.gameplay));
        Do("click GameManager.StartLevelGameplay");
        TapEveryInputStep();

        Assert.True(WaitFor(B.rateMe, 20));
        // Yes opens the store page and returns to the end board.
        Assert.Contains("OpenURL: market://details?id=com.example.game", Logged("click RateMeController.YesButton", "wait 1"));
        Assert.Equal(B.gameOver, Board);

        // The popup is shown again to test No, which also returns to the end board and leaves the
        // shown flag at 1.
        Do("click RateMeController.Show", "wait 1", "click RateMeController.NoButton", "wait 1");
        Assert.Equal(B.gameOver, Board);
        Assert.Equal(1, GameDataManager.GetInt(GameDataManager.PrefsType.ShowRateMePopupWasShown));
    }

    [Fact]
    public void RedeemCodeTypedOnItsBoardIsAppliedOnceThenRefusedAndAnEmptyOneIsRefused()
    {
        ToLevelList();
        Do("click GameManager.ShowSettings", "click RedeemCodePanel.Show", "wait 1");
        Assert.Equal(B.redeemCode, Board);
        int diamonds = DiamondsManager.Instance.Diamonds;

        // OK with nothing typed is refused as an invalid code.
        Do("click RedeemCodePanel.OkButtonClicked", "wait 1");
        Assert.Contains("infoMessage: " + Translator.GetString("redeemInvalidCode"), Player.Screen());
        // OK pressed twice in one frame, before the server answers: the code counts once.
        Do("type TRANSFER-2002");
        // A direct call and a click with no wait between them press OK twice in one frame. The
        // code still adds 1200 diamonds once and sets player level 15.
        RedeemCodePanel.Instance.OkButtonClicked();
        Do("click RedeemCodePanel.OkButtonClicked", "wait 1");
        Assert.Contains("infoMessage: " + Translator.GetString("redeemSuccess"), Player.Screen());
        Assert.Equal(diamonds + 1200, DiamondsManager.Instance.Diamonds);
        Assert.Equal(15, MissionsManager.Instance.PlayerLevel);
        Assert.Equal("LVL <color=#ffff00ff>15</color>", MissionsBoardController.Instance.missionsButtons[0].levelTxt.text);
        // The same code sent again is refused as already read, and diamonds stay the same.
        Do("click RedeemCodePanel.OkButtonClicked", "wait 1");
        Assert.Contains("infoMessage: " + Translator.GetString("redeemAlreadyRead"), Player.Screen());
        Assert.Equal(diamonds + 1200, DiamondsManager.Instance.Diamonds);
    }

    [Fact]
    public void LeaderboardsAndAchievementsGoThroughTheSignInStandIn()
    {
        ToLevelList();
        // Sign-in, leaderboards and achievements are clicked in one call, and each leaves its line
        // in the output.
        string log = Logged("click PluginsBinding.GameCenterLogIn", "click GameManager.ShowLeaderboards", "click GameManager.GpgsButtonDown");
        Assert.Contains("[Sign-in] no sign-in service", log);
        Assert.Contains("[Leaderboard] show HighestLevelPlayers AllTime", log);
        Assert.Contains("[Achievements] show", log);
    }

    [Fact]
    public void ReviewConfigHidesTheReviewGatedObjectsAndItsValuesReachTheGame()
    {
        ToLevelList();
        Assert.Contains("keyShopButton: KEYS SHOP", Player.Screen());
        Assert.False(PluginManager.IsInReview());

        PlatformPluginManager.SetNewStartConfigForTest(true, "file://RemoteConfig/review.xml");
        // Saves prefs before the relaunch that reads the review config.
        PlayerPrefs.Save();
        Player.Start();
        Assert.True(WaitFor(B.levelSelect, 60));

        Assert.True(PluginManager.IsInReview());
        // In review, neither the diamonds counter nor any SHOP text is on screen.
        Assert.DoesNotMatch("diamonds:|SHOP", Player.Screen());
        // Rate me cannot show in review.
        Assert.False(GameManager.Instance.rateMeController.CanShow());
        Do("click GameManager.ShowSettings", "wait 1");
        Assert.DoesNotContain("REDEEM CODE", Player.Screen());
    }
}
