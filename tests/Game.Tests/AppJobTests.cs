/*
 * Drives the running game through the player's command script (waits, key presses, named button
 * clicks, app pause and resume) and checks which board shows, what is logged and what is saved.
 * Back and ToGameplay are the shared steps: Back presses escape and waits for a given board, and
 * ToGameplay starts level 0, dismissing the video tutorial on the first start. One test runs the
 * player as a separate process to see it exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using B = BoardManager.Board;

public class AppJobTests : PlayerTest
{
    static void Back(B expected)
    {
        Do("wait 1", "key escape");
        Assert.True(WaitFor(expected), "back landed on " + Board + ", expected " + expected);
    }

    static void ToGameplay(bool firstTime)
    {
        Do("click LevelManager.StartLevelButtonPressed 0");
        if (firstTime) { Assert.True(WaitFor(B.videoTutorial)); Back(B.gameplay); }
        Assert.True(WaitFor(B.gameplay));
    }

    [Fact]
    public void PausingTheAppSchedulesTheMissionsNotificationAndResumingClearsIt()
    {
        ToLevelList();
        // The pattern accepts any delay from 1700 to 1899 seconds for the missions notification.
        Assert.Matches(@"\[Notifications\] scheduled in 1[78]\d\d s: New missions available!", Logged("pause"));
        string resumed = Logged("resume");
        Assert.Contains("[Notifications] scheduled notifications cleared", resumed);
        Assert.DoesNotContain("scheduled in", resumed);
    }

    [Fact]
    public void ANewNotificationReplacesTheEarlierOneAndOneDueWithinASecondLeavesNone()
    {
        ToLevelList();
        PluginsBinding.Instance.SetLocalNotification(600, "Come back");
        string paused = Logged("pause", "resume");
        // Accepting 590 to 600 seconds leaves room for the time that passes between scheduling and
        // the pause.
        Assert.Matches(@"scheduled in (59\d|600) s: Come back", paused);
        Assert.DoesNotContain("New missions", paused);
        PluginsBinding.Instance.SetLocalNotification(1, "Now");
        // A notification due within a second is dropped on pause rather than scheduled.
        Assert.DoesNotContain("scheduled in", Logged("pause"));
    }

    [Fact]
    public void SessionsAndRetentionAreCountedAndPausingTheAppPausesPlay()
    {
        // Whole UTC days since the fixed epoch; setting the first launch three days back should
        // make the retention day sent equal 3.
        int today = (int)((DateTime.UtcNow - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds / 86400);
        GameDataManager.SetInt(GameDataManager.PrefsType.FirstLaunchDay, today - 3);
        ToLevelList();
        Assert.Equal(3, GameDataManager.GetInt(GameDataManager.PrefsType.LastRetentionSendDay, -1));
        int sessions = GameDataManager.GetInt(GameDataManager.PrefsType.SessionNumber);
        Do("pause", "wait 100", "resume");
        Assert.Equal(sessions, GameDataManager.GetInt(GameDataManager.PrefsType.SessionNumber));
        Do("pause", "wait 200", "resume");
        // A 100 second pause keeps the session count and a 200 second one adds one, so the
        // new-session threshold lies between the two.
        Assert.Equal(sessions + 1, GameDataManager.GetInt(GameDataManager.PrefsType.SessionNumber));

        ToGameplay(true);
        Do("click GameManager.StartLevelGameplay", "wait 1", "pause", "wait 5", "resume");
        Assert.Equal(B.pause, Board);
        Assert.True(GameManager.Instance.paused);
        Assert.Equal(0f, Time.timeScale);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EscapeOnTheLevelListOpensTheExitBoardAndYesEndsThePlayer()
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "player.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.Environment["GAME_DATA_DIR"] = Path.Combine(DataDir, "player");
        using var player = Process.Start(start);
        // Each line is one player command, and screen prints the board, so a single "board: " line
        // means the player ended on ExitGameYes before the second screen ran.
        player.StandardInput.Write("wait 8\nclick ReviveManager.ReviveDailyBonusButtonOk\nwait 2\nkey escape\nscreen\nclick GameManager.ExitGameYes\nscreen\n");
        player.StandardInput.Close();
        string output = player.StandardOutput.ReadToEnd();
        player.WaitForExit();
        Assert.Contains("board: exit", output);
        Assert.Single(Regex.Matches(output, "^board: ", RegexOptions.Multiline));
        Assert.NotEqual(0, player.ExitCode);
    }

    [Fact]
    public void BackOnEachBoardLandsWhereBoardManagerMapsIt()
    {
        Assert.True(WaitFor(B.dailyBonus, 60));
        Back(B.levelSelect);
        // Leaving the daily bonus board is expected to leave five revivals.
        Assert.Equal(5, ReviveManager.Instance.Revivals);
        Back(B.exit);
        Back(B.levelSelect);
        // Boards that GameManager.BackButton takes back: the ones a menu handler opens, then the rest as a button switches to them.
        foreach (var open in new[] { "GameManager.ShowSettings", "GameManager.ShowShop", "GameManager.ShowMissionsPanel", "GameManager.ShowCurrencyShpp" }
                     .Concat(new[] { "energy", "diamondShop", "reviveShop", "about", "rateMe", "tutorial", "registerLocalNotifications", "languages", "share" }
                     .Select(b => "BoardManager.SwitchBoard " + b)))
        {
            Do("click " + open, "wait 2");
            Assert.True(Board != B.levelSelect, open);
            Back(B.levelSelect);
        }
        // Escape does not leave redeemCode; its own BackBoard button closes it.
        Do("click BoardManager.SwitchBoard redeemCode", "wait 2", "key escape", "wait 2");
        Assert.Equal(B.redeemCode, Board);
        Do("click BoardManager.BackBoard", "wait 2");

        ToGameplay(true);
        Back(B.levelSelect);
        ToGameplay(false);
        Do("click GameManager.StartLevelGameplay", "wait 1");
        Back(B.pause);
        Back(B.gameplay);
        Assert.True(WaitFor(B.continueFromCheckpoint, 60));
        Back(B.gameOver);
        // Back is ignored on game over until blockBackButton clears, which is waited for here for
        // up to 30 seconds.
        Assert.True(Engine.RunUntil(() => !BoardManager.Instance.blockBackButton, 30));
        Back(B.levelSelect);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SigningOutWipesTheSavedDataAndTheManagersReloadIt()
    {
        ToLevelList();
        ToGameplay(true);
        Do("click GameManager.StartLevelGameplay", "wait 1", "click GameManager.SetPauseButton", "click GameManager.PauseButtonMenu");
        Assert.True(WaitFor(B.levelSelect));
        // After one started level is left through the pause menu, the screen shows 4 of 5 energy
        // and one key.
        Assert.Contains("energy: 4/5", Player.Screen());
        Assert.Contains("keys: 1", Player.Screen());
        Do("click PluginsBinding.GameCenterLogOut", "wait 1");
        string screen = Player.Screen();
        Assert.Contains("energy: 5/5", screen);
        Assert.Contains("keys: 0", screen);
        Assert.Contains("hearts: 0", screen);
        // Signing out also removes the daily bonus date key and stores GPGS_ENABLED as 0.
        Assert.False(PlayerPrefs.HasKey("lastReviveDailyBonusDateString"));
        Assert.Equal(0, PlayerPrefs.GetInt("GPGS_ENABLED", -1));
        Assert.Empty(Engine.Exceptions);
    }
}
