using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// A test through the start as the program joins it: the same scene builders, typed commands.
/// Static events of the game outlive a scene (as in Unity without a domain reload), so each test
/// clears them before the start.
/// </summary>
public abstract class PlayerTest : EngineTest
{
    protected PlayerTest()
    {
        foreach (var f in typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                     .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsLiteral && !f.IsInitOnly))
            f.SetValue(null, null);
        Prime31.GoogleIABManager.Clear();
        Player.Start();
    }

    protected static void Do(params string[] commands)
    {
        foreach (var c in commands) Player.Execute(c);
    }

    protected static BoardManager.Board Board => BoardManager.Instance.currentBoard;

    protected static bool WaitFor(BoardManager.Board board, float seconds = 10) =>
        Engine.RunUntil(() => BoardManager.Instance != null && BoardManager.Instance.currentBoard == board, seconds);

    /// <summary>From the launch to the level list, taking the first day's daily hearts.</summary>
    protected static void ToLevelList()
    {
        Assert.True(WaitFor(BoardManager.Board.dailyBonus, 60));
        Do("click ReviveManager.ReviveDailyBonusButtonOk");
        Assert.True(WaitFor(BoardManager.Board.levelSelect, 5));
    }
}
