using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>A level loaded by LevelManager, played with taps and ended through GameManager.</summary>
public class GameplayTests : EngineTest
{
    const int Desert = 0;

    /// <summary>Starts the game as at launch, loads the level and presses its start button.</summary>
    static void StartLevel(int levelID)
    {
        Player.Start();
        // The first launch of a day offers the daily hearts on the level list: take them.
        Assert.True(Engine.RunUntil(() => BoardManager.Instance != null && BoardManager.Instance.currentBoard == BoardManager.Board.dailyBonus, 60));
        ReviveManager.Instance.ReviveDailyBonusButtonOk();
        Assert.True(Engine.RunUntil(() => BoardManager.Instance.currentBoard == BoardManager.Board.levelSelect, 5));
        LevelManager.Instance.LoadLevel(levelID);
        PressStartWhenLoaded();
    }

    static void PressStartWhenLoaded()
    {
        Assert.True(Engine.RunUntil(() => !LevelManager.IsBusy && BoardManager.Instance.currentBoard == BoardManager.Board.gameplay, 30));
        Engine.RunSeconds(1);
        GameManager.Instance.StartLevelGameplay();
        Assert.True(GameManager.Instance.IsPlaying);
    }

    /// <summary>Taps in the middle of each input step but those listed, until the game ends.</summary>
    static void Play(params int[] skippedSteps)
    {
        var timer = GameTimer.Instance;
        var tapped = new HashSet<int>(skippedSteps);
        Assert.True(Engine.RunUntil(() =>
        {
            float steps = timer.GameTime / timer.currentStepInterval;
            int step = (int)steps;
            if (step < timer.currentInputTab.Length && timer.currentInputTab[step] && steps - step >= 0.4f && tapped.Add(step))
                Engine.Tap();
            return !GameManager.Instance.IsPlaying;
        }, 200));
    }

    [Fact]
    public void LevelPlayedWithTapsOnItsInputStepsEndsInWinWithFullProgressSaved()
    {
        StartLevel(Desert);

        Play();

        Assert.True(GameManager.Instance.levelWin);
        Assert.Equal(100, GameDataManager.Instance.GetLevelProgress(Desert));
        Assert.Equal(3, GameDataManager.Instance.GetLevelCrowns(Desert));
        Assert.True(GameDataManager.Instance.IsLevelPerfectCombo(Desert));
    }

    [Fact]
    public void MissedInputStepEndsTheGameFallingWithTheProgressReached()
    {
        StartLevel(Desert);

        Play(8);

        Assert.False(GameManager.Instance.levelWin);
        Assert.Equal(GameManager.GameOverType.defaultFalling, GameManager.Instance.gameOverType);
        Assert.Equal(8, PlayerMovingTowards.Instance.currentPlayerBrick.arrayDepth);
        Assert.Equal((int)(8 * 100f / 199), GameDataManager.Instance.GetLevelProgress(Desert));
    }

    [Fact]
    public void TapWhereNoInputIsDueEndsTheGameAsMissclick()
    {
        StartLevel(Desert);
        Engine.RunUntil(() => GameTimer.Instance.GameTime > 2.5f * GameTimer.Instance.currentStepInterval, 5);

        Engine.Tap();
        Engine.RunFrames(2);

        Assert.False(GameManager.Instance.IsPlaying);
        Assert.Equal(GameManager.GameOverType.missclickFalling, GameManager.Instance.gameOverType);
    }

    [Fact]
    public void ContinueFromCheckpointResumesOnTheBrickReachedWithoutTakingEnergy()
    {
        StartLevel(Desert);
        Play(8);
        int energy = EnergyManager.Instance.CurrentEnergy;
        ReviveManager.Instance.Revivals = 1;
        Assert.True(Engine.RunUntil(() => BoardManager.Instance.currentBoard == BoardManager.Board.continueFromCheckpoint, 5));

        ContinueFromCheckpointController.Instance.OkButton();
        PressStartWhenLoaded();

        Assert.Equal(8, GameManager.Instance.continueGameFromBrick);
        Assert.Equal(8, PlayerMovingTowards.Instance.currentPlayerBrick.arrayDepth);
        Assert.Equal(energy, EnergyManager.Instance.CurrentEnergy);
        // The autoplayer taps the missed step for the player.
        Engine.RunSeconds(2 * GameTimer.Instance.currentStepInterval);
        Assert.True(GameManager.Instance.IsPlaying);
        Assert.True(PlayerMovingTowards.Instance.currentPlayerBrick.arrayDepth > 8);
    }
}
