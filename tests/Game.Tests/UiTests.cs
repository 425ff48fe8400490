/*
 * Each test builds its objects inside Engine.Build, drives time through Engine.RunSeconds or
 * Engine.RunFrames, then asserts on the resulting component state. The first test hides and then
 * shows a board with Time.timeScale at 0 and checks the panel position, active flags and dimmer
 * alpha. The second test uses a level list built from the loaded levels info, with player prefs
 * carrying the hard-mode flag from one build to a rebuilt one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>UI controls and boards.</summary>
public class UiTests : EngineTest
{
    [Fact]
    public void BoardSlidesAndFadesItsPanelsOutAndInOnRealTimeTurningThemOffWhileHidden()
    {
        // These are declared outside the lambda so the assertions can reach the components created
        // inside Engine.Build.
        BoardAnim board = null; GuiRectAnim panel = null; GuiImageAnim dimmer = null;
        Engine.Build(() =>
        {
            panel = new GameObject("panel").AddComponent<GuiRectAnim>();
            panel.hideDeltaPos = new Vector2(0, -800);
            dimmer = new GameObject("dimmer", typeof(Image)).AddComponent<GuiImageAnim>();
            dimmer.GetComponent<Image>().color = new Color(0, 0, 0, 0.6f);
            board = new GameObject("board").AddComponent<BoardAnim>();
            // Only the panel and the dimmer are animated, so the other animation groups get empty
            // arrays.
            board.guiAnims = new GuiAnim[0];
            board.guiRectAnims = new[] { panel };
            board.guiImageAnims = new[] { dimmer };
            board.controllsAnims = new GuiRectAnim[0];
        });
        var rect = (RectTransform)panel.transform;
        // With scaled time stopped, any movement asserted below has to come from unscaled time.
        Time.timeScale = 0f;

        board.Hide();
        Engine.RunSeconds(1f);
        Assert.False(panel.gameObject.activeSelf);
        Assert.False(dimmer.gameObject.activeSelf);
        // When hidden, the panel sits at its hide offset of (0, -800).
        Assert.Equal(new Vector2(0, -800), rect.anchoredPosition);

        board.Show();
        Engine.RunFrames(1);
        // After one frame the panel has left -800 but has not passed -700, so the show has started
        // but is not finished.
        Assert.InRange(rect.anchoredPosition.y, -790f, -700f);
        Engine.RunSeconds(1f);
        // Once shown, the panel object stays active while its animation component is turned off.
        Assert.True(panel.gameObject.activeSelf && !panel.enabled);
        Assert.Equal(Vector2.zero, rect.anchoredPosition);
        Assert.Equal(0.6f, dimmer.GetComponent<Image>().color.a, 3);
    }

    /// <summary>The level list as the Main scene holds it: one MenuLevelObject per level, with the managers it reads.</summary>
    static LevelSelectBoardController BuildLevelList()
    {
        LevelSelectBoardController board = null;
        Engine.Build(() =>
        {
            // Clearing Placed keeps components from an earlier build out of the FillAll pass at
            // the end.
            SceneKit.Placed.Clear();
            var canvas = SceneKit.Obj("Canvas");
            canvas.AddComponent<Canvas>();
            SceneKit.Place<BoardManager>(canvas);
            SceneKit.Place<LevelManager>().levelsInfoList = LevelInfoData.LoadLevelsInfoList();
            SceneKit.Place<GameDataManager>(); SceneKit.Place<SoundManager>(); SceneKit.Place<GameColorManager>();
            SceneKit.Place<LevelKeysManager>(); SceneKit.Place<PluginsBinding>();
            board = SceneKit.Place<LevelSelectBoardController>("Levels", canvas.transform);
            board.levelScrollRect = SceneKit.Place<LevelScrollRect>("List", board.transform);
            board.levelScrollRect.content = board.menuLevelObjectsParent = SceneKit.Obj("Pages", board.levelScrollRect.transform).transform;
            for (int i = 0; i < LevelManager.Instance.levelsInfoList.Count; i++)
                SceneKit.Obj("Level" + i, board.menuLevelObjectsParent).AddComponent<MenuLevelObject>();
            // FillAll runs only after every object exists.
            foreach (var c in SceneKit.Placed.Values.ToList()) SceneKit.FillAll(c.gameObject);
        });
        return board;
    }

    [Fact]
    public void LockedHardModeSwitchOnlyNotifiesAndASavedHardModeUnlocksItOnTheRebuiltList()
    {
        var board = BuildLevelList();
        var level = board.menuLevelObjectsParent.GetChild(0).GetComponent<MenuLevelObject>();
        level.DarkModeSwitchButton();
        Assert.False(board.CurrentLevelHardMode);
        Assert.True(board.extremeModeNotification.show);
        Assert.Equal(0, GameDataManager.PlayerPrefsGetInt("extremeModeEnabled0", 0));

        GameDataManager.PlayerPrefsSetInt("extremeModeEnabled0", 1);
        PlayerPrefs.Save();
        // The value is saved before Engine.Reset, so the rebuilt list can read 1 for level 0.
        Engine.Reset();
        board = BuildLevelList();
        Assert.True(board.CurrentLevelHardMode);
        Assert.Empty(Engine.Exceptions);
    }
}
