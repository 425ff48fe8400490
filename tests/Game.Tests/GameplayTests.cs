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

    [Fact]
    public void MissedInputStepEndsTheGameFallingWithTheProgressReached()
    {
        StartLevel(Desert);

        PlayerTest.TapEveryInputStep(8);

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

}
