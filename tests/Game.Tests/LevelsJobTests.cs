/*
 * Plays levels from the running game: hard mode saved per level and restored after relaunch, the
 * video tutorial's pages, dots and remembered clips, and the level scene's colours, animations and
 * scenery. Each test starts at the level list and checks screen text, saved prefs, and objects
 * found in the scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The levels' jobs from the start: hard mode, video tutorials, the scene components.</summary>
public class LevelsJobTests : PlayerTest
{
    /// <summary>
    /// After a relaunch, the first board may be the daily bonus or the list. The bonus is accepted
    /// so the list follows.
    /// </summary>
    static void ToLevelListAgain()
    {
        Assert.True(Engine.RunUntil(() => BoardManager.Instance != null && (Board == BoardManager.Board.dailyBonus || Board == BoardManager.Board.levelSelect), 60));
        if (Board == BoardManager.Board.dailyBonus) Do("click ReviveManager.ReviveDailyBonusButtonOk");
        Assert.True(WaitFor(BoardManager.Board.levelSelect, 5));
    }

    [Fact]
    public void HardModeSwitchedOnALevelIsSavedPlayedInHardModeAndRestoredAfterARestart()
    {
        ToLevelList();
        Do("click MenuLevelObject.DarkModeSwitchButton", "click LevelManager.StartLevelButtonPressed 0", "wait 2");
        // Read with a default of 0, so a 1 proves the switch wrote level 0's hard-mode pref.
        Assert.Equal(1, GameDataManager.PlayerPrefsGetInt("extremeModeEnabled0", 0));
        Assert.Contains("text: Dark mode is the extreme version of a level.", Player.Screen());

        Do("click VideoTutorialController.ButtonClicked");
        Assert.True(WaitFor(BoardManager.Board.gameplay, 10));
        // The hard-mode scene has no object named Rock.
        Assert.Null(GameObject.Find("Rock"));
        // The run is started with no taps, so it ends on the game-over board.
        Do("wait 1", "click LevelManager.StartLevelGameplay");
        Assert.True(WaitFor(BoardManager.Board.gameOver, 60));
        Assert.Contains("extremeTxt: EXTREME", Player.Screen());
        // Hard-mode progress is kept apart from normal progress, which stays 0.
        Assert.True(GameDataManager.Instance.GetLevelProgress(0, true) > 0);
        Assert.Equal(0, GameDataManager.Instance.GetLevelProgress(0));
        Assert.Empty(Engine.Exceptions);

        Do("quit");
        Player.Start();
        ToLevelListAgain();
        Assert.True(GameManager.Instance.UseHardMode);
        // After relaunch, the list still shows level 0's hard-mode progress.
        Assert.Contains("progressTxt: " + GameDataManager.Instance.GetLevelProgress(0, true) + "%", Player.Screen());
        Do("click MenuLevelObject.DarkModeSwitchButton");
        Assert.Contains("progressTxt: 0%", Player.Screen());
        // Read with a default of 1, so the 0 proves switching off was written.
        Assert.Equal(0, GameDataManager.PlayerPrefsGetInt("extremeModeEnabled0", 1));
    }

    [Fact]
    public void VideoTutorialPagesGoOnAndBackByButtonAndDotsAndTheSeenClipsAreRemembered()
    {
        ToLevelList();
        Do("click LevelManager.StartLevelButtonPressed 0", "wait 2");
        Assert.Equal(BoardManager.Board.videoTutorial, Board);
        Assert.Contains("text: Tap to turn the ball.", Player.Screen());
        // Page dots are the buttons whose names start with "Dot". An alpha of 1 marks the current
        // page and 0.5 marks the others.
        var dots = Object.FindObjectsOfType<UnityEngine.UI.Button>().Where(b => b.name.StartsWith("Dot")).Select(b => b.GetComponent<UnityEngine.UI.Image>()).ToList();
        Assert.Equal(3, dots.Count);
        Assert.Equal(new[] { 1f, 0.5f, 0.5f }, dots.Select(d => d.color.a));

        Do("click VideoTutorialController.ButtonClicked", "wait 2");
        Assert.Contains("text: Don't tap on these turns.", Player.Screen());
        Assert.Equal(new[] { 0.5f, 1f, 0.5f }, dots.Select(d => d.color.a));
        Do("click VideoTutorialController.DotClicked 0", "wait 2");
        Assert.Contains("text: Tap to turn the ball.", Player.Screen());
        Do("click VideoTutorialController.DotClicked 2", "wait 2");
        Assert.Contains("text: Tap in time with the music.", Player.Screen());

        Do("click VideoTutorialController.ButtonClicked");
        Assert.True(WaitFor(BoardManager.Board.gameplay, 10));
        // The three shown clips are stored as bit flags, 1 | 2 | 8 = 11.
        Assert.Equal(1 | 2 | 8, GameDataManager.GetInt(GameDataManager.PrefsType.shownVideoClips));
        // The clips have been seen, so starting level 0 again skips the tutorial and shows the
        // loading board.
        Do("wait 1", "click GameplayBoardController.OnBackButton", "wait 2", "click LevelManager.StartLevelButtonPressed 0", "wait 1");
        Assert.Equal(BoardManager.Board.loading, Board);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SceneComponentsRunInTheirScenesWithTheLevelsColours()
    {
        ToLevelList();
        Assert.Contains("GalmeLorFps: FPS: 30.0", Player.Screen());
        // A level played before, then back to the list: the next level gets its own colours.
        Do("click LevelManager.StartLevelButtonPressed 3", "wait 2", "click VideoTutorialController.ButtonClicked");
        Assert.True(WaitFor(BoardManager.Board.gameplay, 10));
        Do("wait 1", "click GameplayBoardController.OnBackButton");
        Assert.True(WaitFor(BoardManager.Board.levelSelect, 10));
        Do("wait 1", "click LevelManager.StartLevelButtonPressed 2");
        Assert.True(WaitFor(BoardManager.Board.gameplay, 10));
        Do("wait 1");

        // Level 2 is checked after level 3 was opened and left, so its colours must replace level
        // 3's.
        var colors = LevelManager.Instance.levelsInfoList[2].LevelInfoDataRef.levelColorInfo;
        Assert.Equal(colors.fogColor, RenderSettings.fogColor);
        Assert.Equal(colors.bgColors[0], BgControler.CurrentInstance.bgMaterials[0].color);
        // The sixth mesh under the background takes the third background colour.
        Assert.Equal(colors.bgColors[2], BgControler.CurrentInstance.GetComponentsInChildren<MeshRenderer>()[5].material.color);
        Assert.Null(GameObject.Find("EditorGuides"));
        // Records the water texture offset before play, for comparison once the ball has moved.
        var water = Object.FindObjectOfType<WaterUVAnim>().renderers[0].material.mainTextureOffset;

        Do("click LevelManager.StartLevelGameplay", "wait 1");
        Assert.True(Object.FindObjectOfType<AnimationPlay>().GetComponent<Animation>().isPlaying);
        Assert.True(Engine.RunUntil(() => RenderSettings.ambientLight == Color.white, 5));
        // Played with taps on its input steps until the ball passes the scenery, which goes off once out of sight.
        var timer = GameTimer.Instance;
        // Index of the last step tapped. Starting at -1 means none, and it keeps each step to one
        // tap.
        int tapped = -1;
        Assert.True(Engine.RunUntil(() =>
        {
            // The whole part is the current step, and the fraction is how far into it the game is.
            // At a time of 2.3 with an interval of 0.5, steps is 4.6, so step 4 is tapped if it is
            // due, since 0.6 ≥ 0.4.
            float steps = timer.GameTime / timer.currentStepInterval;
            if (timer.currentInputTab[(int)steps] && steps % 1 >= 0.4f && tapped < (int)steps) { tapped = (int)steps; Engine.Tap(); }
            return GameObject.Find("Scenery") == null;
        }, 20));
        Assert.True(GameManager.Instance.IsPlaying);
        // The water offset has grown along y while playing.
        Assert.True(Object.FindObjectOfType<WaterUVAnim>().renderers[0].material.mainTextureOffset.y > water.y);
        Assert.Empty(Engine.Exceptions);
    }
}
