/*
 * Plays the game through the typed commands of PlayerTest, whose constructor has already started
 * the program. Each test reaches the level list, picks level 0, and then follows the board:
 * loading, gameplay, and then gameOver, continueFromCheckpoint, pause or levelSelect. Along the
 * way it checks energy, saved results and the text on screen. Every test ends by asserting that
 * Engine.Exceptions is empty, so an exception thrown inside any frame fails it.
 */
using System.Globalization;
using UnityEngine;
using Xunit;
using B = BoardManager.Board;

/// <summary>The play's jobs from the start on typed commands: start a level, play it, fall, revive, pause.</summary>
public class PlayJobTests : PlayerTest
{
    static GameplayBoardController GameplayBoard => GameplayBoardController.Instance;

    [Fact]
    public void ChosenLevelLoadsBehindTheFadeWaitsOnTheGameplayBoardAndItsStartSpendsOneEnergy()
    {
        ToLevelList();
        ChooseLevel(0);
        // Right after ChooseLevel the board is still loading, while the fade covers the load.
        Assert.Equal(B.loading, Board);

        Assert.True(WaitFor(B.gameplay));
        Do("wait 1");
        Assert.True(GameplayBoard.startGameplayButtonObject.activeSelf);
        Assert.False(GameManager.Instance.IsPlaying);
        // Energy is 5 until StartLevelGameplay. Only that click spends one, 5 to 4, and the screen
        // then shows "energy: 4/5".
        Assert.Equal(5, EnergyManager.Instance.CurrentEnergy);

        Do("click GameManager.StartLevelGameplay", "wait 1");
        Assert.True(GameManager.Instance.IsPlaying);
        Assert.False(GameplayBoard.startGameplayButtonObject.activeSelf);
        Assert.Equal(4, EnergyManager.Instance.CurrentEnergy);
        Assert.Contains("energy: 4/5", Player.Screen());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LevelTappedToItsEndIsWonWithCrownsSavedAndRewardedThenTheNextLevelIsShown()
    {
        ToLevelList();
        ChooseLevel(0);
        Assert.True(WaitFor(B.gameplay));
        Do("click GameManager.StartLevelGameplay");

        TapEveryInputStep();
        // The diamond count is read after the autoplay ends but before the game-over board grants
        // its rewards.
        int diamonds = DiamondsManager.Instance.Diamonds;
        Assert.True(WaitFor(B.gameOver));
        Do("wait 4");

        Assert.True(GameManager.Instance.levelWin);
        Assert.Equal(3, GameDataManager.Instance.GetLevelCrowns(0));
        Assert.Equal(100, GameDataManager.Instance.GetLevelProgress(0));
        Assert.Equal(49, GameDataManager.Instance.GetLevelMaxCombo(0));
        Assert.All(GameOverBoard.Instance.crownsEnabled, c => Assert.True(c.enabled));
        // The four amounts add 55 diamonds on top of the count read before the gameOver board.
        Assert.Equal(diamonds + 5 + 10 + 15 + 25, DiamondsManager.Instance.Diamonds);
        Assert.Contains("gameoverProgressTxt: 100%", Player.Screen());
        Assert.Contains("longestCombo: PERFECT COMBO x 49", Player.Screen());

        // Next level goes back to the level list with the following level, Cave, selected.
        Do("click GameManager.GamePlayNextLevel", "wait 3");
        Assert.Equal(B.levelSelect, Board);
        Assert.Contains("levelNameTxt: Cave", Player.Screen());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MissedStepFallsToTheCountdownThenAHeartContinuesFromTheCheckpointAndARunOutEndsTheGame()
    {
        ToLevelList();
        ChooseLevel(0);
        Assert.True(WaitFor(B.gameplay));
        Transform ball = PlayerMovingTowards.Instance.transform, ballHome = ball.parent;
        // No tap is given, so the first input step is missed and the ball falls within these 3.5
        // seconds.
        Do("click GameManager.StartLevelGameplay", "wait 3.5");

        Assert.Equal(B.continueFromCheckpoint, Board);
        Assert.Equal(GameManager.GameOverType.defaultFalling, GameManager.Instance.gameOverType);
        // The fall: the game-over stand takes the ball, the camera leaves the ball, the effect flashes.
        Assert.Same(GameOverBallAnim.Instance.ballParent, ball.parent);
        Assert.True(GameOverCameraAnim.Instance.enabled);
        Assert.False(CameraMove.Instance.enabled);
        Assert.True(GameOverFx.Instance.gameObject.activeSelf);
        Do("wait 2");
        // The range is wide so that frame timing cannot fail the check on the countdown clock.
        Assert.InRange(ContinueFromCheckpointController.Instance.clockFill.fillAmount, 0.3f, 0.6f);

        Do("click ContinueFromCheckpointController.OkButton");
        Assert.True(WaitFor(B.gameplay));
        Do("wait 1", "click GameManager.StartLevelGameplay");
        // The start after the continue spends no energy, which stays at 4. The ball resumes at
        // brick depth 4 under its original parent, with the game camera back on.
        Assert.Equal(4, EnergyManager.Instance.CurrentEnergy);
        Assert.Equal(4, ReviveManager.Instance.Revivals);
        Assert.Equal(4, PlayerMovingTowards.Instance.currentPlayerBrick.arrayDepth);
        Assert.Same(ballHome, ball.parent);
        Assert.True(CameraMove.Instance.enabled);
        Assert.False(GameOverCameraAnim.Instance.enabled);

        // The autoplayer passes the checkpoint's step; the next one is missed and the countdown runs out.
        Assert.True(WaitFor(B.continueFromCheckpoint));
        Assert.True(PlayerMovingTowards.Instance.currentPlayerBrick.arrayDepth > 4);
        // Seven seconds with no click let the countdown run out, which leads to gameOver.
        Assert.True(WaitFor(B.gameOver, 7));

        Do("wait 3", "click GameOverBoard.GameRestartButton");
        Assert.True(WaitFor(B.gameplay));
        Do("wait 1", "click GameplayBoardController.OnBackButton", "wait 2");
        Assert.Equal(B.levelSelect, Board);
        // Energy is still 4: the restart reached gameplay without StartLevelGameplay being
        // clicked, so it spent nothing.
        Assert.Equal(4, EnergyManager.Instance.CurrentEnergy);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PauseStopsTheMusicResumesAfterItsCountdownAndRestartsOrQuitsToTheMenu()
    {
        ToLevelList();
        ChooseLevel(0);
        Assert.True(WaitFor(B.gameplay));
        Do("click GameManager.StartLevelGameplay", "wait 1", "click GameManager.SetPauseButton");
        // GameTime is read right after the pause. Equal after two seconds means the game clock is
        // frozen while paused.
        float musicTime = GameTimer.Instance.GameTime;
        Do("wait 2");
        Assert.Equal(B.pause, Board);
        Assert.Equal(musicTime, GameTimer.Instance.GameTime);

        Do("click GameManager.PauseButtonResume", "wait 0.5");
        Assert.Contains("countdownTxt: 3", Player.Screen());
        Do("wait 3");
        Assert.Equal(B.gameplay, Board);
        Assert.True(GameTimer.Instance.GameTime > musicTime);
        // After the three-second countdown, play is back at normal time scale and the game clock
        // moves again.
        Assert.Equal(1f, Time.timeScale);

        Do("click GameManager.SetPauseButton", "click GameManager.PauseButtonRestart");
        Assert.True(WaitFor(B.gameplay));
        Do("wait 1");
        // Restarting from pause returns to an unstarted board with the time scale restored.
        Assert.False(GameManager.Instance.IsPlaying);
        Assert.Equal(1f, Time.timeScale);

        Do("click GameManager.StartLevelGameplay", "click GameManager.SetPauseButton", "click GameManager.PauseButtonMenu", "wait 2");
        Assert.Equal(B.levelSelect, Board);
        // Energy went 5 to 4 at the first start and 4 to 3 at the start after the restart.
        // Quitting to the menu spends none.
        Assert.Equal(3, EnergyManager.Instance.CurrentEnergy);
        Assert.Empty(Engine.Exceptions);
    }
}
