// The meta part of the Main scene: the mission frames' marks and the timers of the missions and end
// boards, the notifications prompt, the about board's tabs, the redeem code button on the settings
// board, and the top coins bar and shop buttons that review mode hides.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Board = BoardManager.Board;

public static partial class MainScene
{
    static partial void WireMeta(Dictionary<Board, Transform> panels, Transform managers)
    {
        // The first frame is the template the board clones for every slot and for the end board.
        var missions = Get<MissionsBoardController>();
        var frame = missions.buttonsParent.GetChild(0).GetComponent<MissionFrame>();
        frame.indexTxt = Label("indexTxt", frame.transform);
        frame.descriptionTxt = Label("descriptionTxt", frame.transform);
        frame.doneObject = Caption("done", frame.transform, "DONE");
        frame.skippedObject = Caption("skipped", frame.transform, "SKIPPED");
        frame.collectedMark = Caption("collected", frame.transform, "COLLECTED").AddComponent<ScaleAnim>();
        frame.skipButton = Caption("skipButton", frame.transform, "SKIP (video)");

        missions.missionsTimeAnim = SubAnim("MissionsTime", panels[Board.missions]);
        missions.missionsTime = Label("missionsTime", missions.missionsTimeAnim.transform);
        missions.toNewMissionsTimeAnim = SubAnim("NewMissionsTime", panels[Board.missions]);
        missions.toNewMissionsTime = Label("toNewMissionsTime", missions.toNewMissionsTimeAnim.transform);
        Caption("openChest", missions.openChestAnims[0].transform, "OPEN CHEST");
        missions.openChestAnims[0].disableObjectOnHide = true;

        var gameOver = Get<GameOverBoard>();
        if (!gameOver.missionsButtonsParent) gameOver.missionsButtonsParent = SceneKit.Obj("MissionsButtons", panels[Board.gameOver]).transform;
        missions.gameOverBoardButtonsParent = gameOver.missionsButtonsParent;
        missions.gameOverBoard_missionsObject = gameOver.missionsButtonsParent.gameObject;
        missions.gameOverBoard_toNewMissionsTimeObject = SceneKit.Obj("NewMissionsTime", panels[Board.gameOver]);
        missions.toNewMissionsTimeGameOver = Label("toNewMissionsTimeGameOver", missions.gameOverBoard_toNewMissionsTimeObject.transform);

        Caption("registerNotificationsTxt", panels[Board.registerLocalNotifications], "Get a notification when new missions arrive?");

        // The about board's tabs in AboutBoardController.Tab order; the data management button is on the first.
        var about = Get<AboutBoardController>();
        about.tabs = new[] { "About", "Data management", "Stop collecting data for personalised ads?" }.Select((title, i) =>
        {
            var tab = SubAnim("Tab" + i, panels[Board.about]);
            Caption("title", tab.transform, title);
            return tab;
        }).ToArray();
        about.dataManagementButtonObject = Caption("dataManagementButton", about.tabs[0].transform, "DATA MANAGEMENT");

        Set(Get<RedeemCodePanel>(), "settingsButton", Caption("redeemCodeButton", panels[Board.settings], "REDEEM CODE"));
        // Review mode hides the online in-app parts: the top coins bar, the shop button and the keys shop button.
        Get<PluginsBinding>().objectToDisableInReview = new[] { Object.FindObjectOfType<DiamondsTextHandler>().transform.parent.gameObject,
            Caption("shopButton", panels[Board.levelSelect], "SHOP"), Caption("keyShopButton", panels[Board.levelSelect], "KEYS SHOP") };
    }

    /// <summary>A part of a board that slides out of sight and turns off when hidden.</summary>
    static GuiRectAnim SubAnim(string name, Transform parent)
    {
        var anim = SceneKit.Obj(name, parent).AddComponent<GuiRectAnim>();
        anim.disableObjectOnHide = true;
        return anim;
    }
}
