// The play's part of the Main scene: the crowns of the end and continue boards (one per crown of
// PerfectTimeManager), the best-progress marker on the path with its text, and the game-over stand's
// fall animation that takes the ball when it falls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Board = BoardManager.Board;

public static partial class MainScene
{
    static partial void WirePlay(Dictionary<Board, Transform> panels, Transform managers)
    {
        var gameOver = Get<GameOverBoard>();
        gameOver.crownsDisabled = Crowns("crownDisabled", panels[Board.gameOver]);
        gameOver.crownsEnabled = Crowns("crownEnabled", panels[Board.gameOver]);
        var revive = Get<ContinueFromCheckpointController>();
        revive.crownFill = Crowns("crownFill", panels[Board.continueFromCheckpoint]);
        revive.crowns = revive.crownFill.Select(c => c.gameObject).ToArray();

        var marker = SceneKit.Obj("BestProgressMarker", managers, false);
        marker.AddComponent<MeshRenderer>();
        Get<GameplayProgressController>().bestProgressMarker = marker.transform;
        Get<GameplayProgressController>().bestProgressText = SceneKit.Obj("bestProgressText", marker.transform).AddComponent<TextMesh>();

        var stand = Get<GameOverBallAnim>().gameObject.AddComponent<Animation>();
        stand.playAutomatically = false;
        stand.clip = new AnimationClip { name = "Fall", length = 2f };
    }

    static Image[] Crowns(string name, Transform parent) =>
        Enumerable.Range(0, 3).Select(i => SceneKit.Obj(name + i, parent).AddComponent<Image>()).ToArray();
}
