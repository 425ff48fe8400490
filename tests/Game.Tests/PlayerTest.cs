using System;
using System.Globalization;
using System.IO;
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
        ClearStaticEvents();
        Prime31.GoogleIAB.paid = false;
        Player.Start();
    }

    static void ClearStaticEvents()
    {
        foreach (var f in typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                     .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsLiteral && !f.IsInitOnly))
            f.SetValue(null, null);
        Prime31.GoogleIABManager.Clear();
    }

    /// <summary>The program quits and starts again on the same data, the server's clock moved on.</summary>
    protected static void Restart(TimeSpan ahead = default)
    {
        Do("quit");
        ClearStaticEvents();
        TimeServer.Ahead = ahead;
        Player.Start();
        Engine.RunSeconds(8);
    }

    protected static void Do(params string[] commands)
    {
        foreach (var c in commands) Player.Execute(c);
    }

    /// <summary>What the commands print.</summary>
    protected static string Logged(params string[] commands)
    {
        var log = new StringWriter();
        var console = System.Console.Out;
        System.Console.SetOut(log);
        try { Do(commands); } finally { System.Console.SetOut(console); }
        return log.ToString();
    }

    /// <summary>Taps near the middle of each input step but the skipped ones, timed from GameTimer, until the game ends.</summary>
    public static void TapEveryInputStep(params int[] skipped)
    {
        var timer = GameTimer.Instance;
        for (int step = 0; step < timer.currentInputTab.Length && GameManager.Instance.IsPlaying; step++)
            if (timer.currentInputTab[step] && !skipped.Contains(step))
                Do("wait " + ((step + 0.45f) * timer.currentStepInterval - timer.GameTime).ToString(CultureInfo.InvariantCulture), "tap");
        Assert.True(Engine.RunUntil(() => !GameManager.Instance.IsPlaying, 10));
    }

    /// <summary>The level's play button on the list, then past the tutorial pages.</summary>
    protected static void ChooseLevel(int levelID)
    {
        Do("click LevelManager.StartLevelButtonPressed " + levelID, "wait 1");
        while (Board == BoardManager.Board.videoTutorial) Do("click VideoTutorialController.ButtonClicked", "wait 1");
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
