// The "Main" scene: the managers, the camera, and the boards canvas with one BoardAnim per Board value
// (a sliding panel that holds the board's texts and controls), each board's controller on it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Board = BoardManager.Board;

public static partial class MainScene
{
    /// <summary>
    /// The managers are placed in this order under Managers, and each is recorded in
    /// SceneKit.Placed so that Get&lt;T&gt; can find it.
    /// </summary>
    static readonly Type[] managers =
    {
        typeof(GameDataManager), typeof(PluginsBinding), typeof(GameManager), typeof(LevelManager), typeof(LevelKeysManager),
        typeof(GameColorManager), typeof(MissionsManager), typeof(SoundManager), typeof(ParticlesManager), typeof(MaterialManager),
        typeof(SafeAreaController), typeof(ExponeaManager), typeof(GameTimer), typeof(CameraMove), typeof(PlayerMovingTowards),
        typeof(PerfectTimeManager), typeof(GameplayProgressController), typeof(SceneLookManager), typeof(SceneDiamondsRewardManager),
        typeof(GameOverBallAnim), typeof(GameOverCameraAnim), typeof(GameOverFx), typeof(GalmeLorFps), typeof(BgControler),
    };

    /// <summary>
    /// Each controller is added to the root object of its board. Boards with no entry here, such as
    /// dailyBonus and registerLocalNotifications, get a panel but no controller.
    /// </summary>
    static readonly Dictionary<Board, Type> controllers = new Dictionary<Board, Type>
    {
        { Board.levelSelect, typeof(LevelSelectBoardController) }, { Board.gameplay, typeof(GameplayBoardController) },
        { Board.gameOver, typeof(GameOverBoard) }, { Board.settings, typeof(Settings) }, { Board.shop, typeof(Shop) },
        { Board.pause, typeof(PauseBoardController) }, { Board.energy, typeof(EnergyManager) }, { Board.rateMe, typeof(RateMeController) },
        { Board.loading, typeof(FadePlaneAndLoadingInfoControler) }, { Board.tutorial, typeof(TutorialManager) },
        { Board.missions, typeof(MissionsBoardController) }, { Board.diamondShop, typeof(DiamondsManager) },
        { Board.shopTutorial, typeof(ShopTutorialController) }, { Board.energyTutorial, typeof(EnergyTutorialController) },
        { Board.videoTutorial, typeof(VideoTutorialController) }, { Board.redeemCode, typeof(RedeemCodePanel) },
        { Board.continueFromCheckpoint, typeof(ContinueFromCheckpointController) }, { Board.share, typeof(ScreenshotController) },
        { Board.wellcomeOffer, typeof(WellcomeOfferController) }, { Board.skipsShop, typeof(SkipsShopBoardContoller) },
        { Board.reviveShop, typeof(ReviveManager) }, { Board.about, typeof(AboutBoardController) },
        { Board.currencyShop, typeof(CurrencyShopController) },
    };

    public static void Build()
    {
        // Clears the components placed by any earlier build, so that Get<T> only returns ones from
        // this scene.
        SceneKit.Placed.Clear();
        var root = SceneKit.Obj("Main").transform;
        var managersRoot = SceneKit.Obj("Managers", root).transform;
        foreach (var t in managers) SceneKit.Place(t, managersRoot);
        var camera = SceneKit.Obj("Main Camera", Get<CameraMove>().transform);
        // The MainCamera tag is what Camera.main looks up.
        camera.tag = "MainCamera";
        Get<CameraMove>().gameCamera = camera.AddComponent<Camera>();
        var ball = Get<PlayerMovingTowards>().gameObject;
        ball.AddComponent<BoxCollider>();
        ball.AddComponent<Rigidbody>();
        Get<PerfectTimeManager>().lightMesh = SceneKit.Obj("lightMesh", ball.transform);
        Get<PerfectTimeManager>().crownFill = Enumerable.Range(0, 3).Select(i => SceneKit.Obj("crownFill" + i, managersRoot).AddComponent<Image>()).ToArray();

        var canvas = SceneKit.Obj("Canvas", root);
        canvas.AddComponent<Canvas>();
        var boardManager = SceneKit.Place<BoardManager>(canvas);
        // Board.none is skipped. Every other board goes into the array slot of its own enum value.
        var boards = Enum.GetValues(typeof(Board)).Cast<Board>().Where(b => b != Board.none).ToList();
        boardManager.boards = new BoardAnim[boards.Count];
        var panels = new Dictionary<Board, Transform>();
        foreach (var b in boards)
        {
            var board = SceneKit.Obj(b.ToString(), canvas.transform);
            var anim = board.AddComponent<BoardAnim>();
            var panel = SceneKit.Obj(b + "Panel", board.transform).AddComponent<GuiRectAnim>();
            // Each panel starts hidden and slides 1920 units down when it hides.
            panel.hideAtAwake = true;
            panel.hideDeltaPos = new Vector2(0, -1920);
            anim.guiRectAnims = new[] { panel };
            boardManager.boards[(int)b] = anim;
            panels[b] = panel.transform;
            // Recording the controller under its type is what lets Get<T> and the Wire methods
            // reach it.
            if (controllers.TryGetValue(b, out var type)) SceneKit.Placed[type] = board.AddComponent(type);
        }

        Get<Settings>().autoplayerObject = SceneKit.Obj("Autoplayer", managersRoot, false);
        var levels = LevelInfoData.LoadLevelsInfoList();
        Get<LevelManager>().levelsInfoList = levels;

        // The level list: one MenuLevelObject per level, child i being level i, paged by the scroll rect.
        var levelSelect = Get<LevelSelectBoardController>();
        // Child i of this list is level i, so the pages line up with levelsInfoList.
        levelSelect.menuLevelObjectsParent = SceneKit.Obj("LevelList", panels[Board.levelSelect]).transform;
        levelSelect.levelScrollRect = SceneKit.Obj("LevelScrollRect", panels[Board.levelSelect]).AddComponent<LevelScrollRect>();
        levelSelect.levelScrollRect.content = levelSelect.menuLevelObjectsParent;
        levelSelect.shopNotificationTxt = SceneKit.Obj("shopNotificationTxt", SceneKit.Obj("ShopNotification", panels[Board.levelSelect]).transform).AddComponent<Text>();
        levelSelect.previewBallAnim = SceneKit.Obj("PreviewBall", panels[Board.levelSelect]).AddComponent<GuiAnim>();
        levelSelect.previewBallAnim.gameObject.AddComponent<PlayerPreviewObject>();
        for (int i = 0; i < levels.Count; i++)
            SceneKit.Obj("Level" + i, levelSelect.menuLevelObjectsParent).AddComponent<MenuLevelObject>();

        // The missions board clones its first mission frame for each slot.
        var missions = Get<MissionsBoardController>();
        missions.buttonsParent = SceneKit.Obj("MissionFrames", panels[Board.missions]).transform;
        // Only this one frame is created. WireMeta reads it back as child 0 and fills in its
        // labels.
        SceneKit.Obj("MissionFrame", missions.buttonsParent).AddComponent<MissionFrame>();

        // The particles' template: inactive, one child per SpriteParticleAnim.SpriteType.
        var particle = SceneKit.Obj("SpriteParticle", managersRoot, false).AddComponent<SpriteParticleAnim>();
        foreach (var name in Enum.GetNames(typeof(SpriteParticleAnim.SpriteType))) SceneKit.Obj(name, particle.transform);
        Get<ParticlesManager>().spriteParticlePrefab = particle;

        // The balances on top of every board, and the labels the managers write on their boards.
        var hud = SceneKit.Obj("Hud", canvas.transform).transform;
        Label("diamonds", SceneKit.Obj("TopCoinsBar", hud).transform).gameObject.AddComponent<DiamondsTextHandler>();
        // These arrays each hold one label. WireEconomy later moves the two timer labels into the
        // currency shop.
        Get<EnergyManager>().energyCountTxt = new[] { Label("energy", hud) };
        Get<EnergyManager>().timeToNextEnergyIncreaseTxt = new[] { Label("timeToNextEnergy", panels[Board.energy]) };
        Get<EnergyManager>().timeToInfiniteEnergyEndsTxt = new[] { Label("timeToInfiniteEnergyEnds", panels[Board.energy]) };
        Get<LevelKeysManager>().keysTxt = new[] { Label("keys", hud) };
        Get<ReviveManager>().revivalsTxt = new[] { Label("hearts", hud) };
        Get<ReviveManager>().dailyBonusRevivalsTxt = new[] { Label("dailyBonusHearts", panels[Board.dailyBonus]) };
        // Product name i gets its price label on board priceBoards[i]. The first three products go
        // on energy, the next three on diamondShop, then three on reviveShop, one on shop, one on
        // settings and three on currencyShop.
        var priceBoards = new[] { Board.energy, Board.energy, Board.energy, Board.diamondShop, Board.diamondShop, Board.diamondShop,
            Board.reviveShop, Board.reviveShop, Board.reviveShop, Board.shop, Board.settings, Board.currencyShop, Board.currencyShop, Board.currencyShop };
        // The welcome offer's packs, last, show their prices through WellcomeOfferController.
        var products = Enum.GetNames(typeof(PluginsBinding.ProductName)).Take(priceBoards.Length);
        Get<PluginsBinding>().priceTexts = products.Select((p, i) => Label(p + "Price", panels[priceBoards[i]])).ToArray();
        // Every one of those products also gets a second price label on the currency shop.
        Get<PluginsBinding>().priceTexts2 = products.Select(p => Label(p + "Price", panels[Board.currencyShop])).ToArray();
        Get<GameColorManager>().playerColors = new[] { Color.white, new Color(1, 0.5f, 0), new Color(0.4f, 0.8f, 1), new Color(1, 0, 1), new Color(1, 0.84f, 0), Color.green };
        // One object per GameOverType, created with false and named after its value.
        Get<TutorialManager>().gameOverCauseObjects = Enum.GetNames(typeof(GameManager.GameOverType)).Select(n => SceneKit.Obj(n, panels[Board.tutorial], false)).ToArray();
        Get<GameManager>().pauseButton = new[] { SceneKit.Obj("PauseButton", panels[Board.gameplay]).AddComponent<GuiRectAnim>() };
        missions.openChestAnims = new[] { SceneKit.Obj("OpenChestButton", panels[Board.missions]).AddComponent<GuiRectAnim>() };
        missions.gameplayMissionNotificationAnim = SceneKit.Obj("MissionNotification", panels[Board.gameplay]).AddComponent<GuiRectAnim>();
        missions.gameplayMissionNotificationAnim.gameObject.AddComponent<MissionFrame>();
        missions.missionsButtons = new[] { SceneKit.Obj("MissionsButton", panels[Board.levelSelect]).AddComponent<MissionsIcon>() };
        // One state image a count of done missions, 0 to all of them.
        missions.missionsButtons[0].images = Enumerable.Range(0, MissionsManager.constMissionsCount + 1)
            .Select(i => SceneKit.Obj("MissionsDone" + i, missions.missionsButtons[0].transform).AddComponent<Image>()).ToArray();

        // The video tutorials: one clip per TutorialClip, two sliding sub-panels and a page dot template.
        var tutorials = Get<VideoTutorialController>();
        // Set writes by reflection, which also reaches non-public fields that cannot be assigned
        // directly.
        Set(tutorials, "clipsData", Enum.GetValues(typeof(VideoTutorialController.TutorialClip)).Cast<VideoTutorialController.TutorialClip>()
            .Select(c => new VideoTutorialController.TutorialClipData { identifier = c, translatorKey = "Tutorial" + c, clip = new UnityEngine.Video.VideoClip { name = c.ToString() }, staticImage = new Sprite() }).ToList());
        Set(tutorials, "subPanels", Enumerable.Range(0, 2).Select(i =>
        {
            var sub = SceneKit.Obj("SubPanel" + i, panels[Board.videoTutorial]).AddComponent<VideoTutorialSubPanel>();
            SceneKit.Obj("VideoImage", sub.transform).AddComponent<RawImage>();
            return sub;
        }).ToArray());
        var dot = SceneKit.Obj("Dot", panels[Board.videoTutorial], false);
        dot.AddComponent<Image>();
        dot.AddComponent<Button>();
        Set(tutorials, "dot", dot.transform);

        // The Wire calls read objects built above, such as the level pages, the mission frame, the
        // hud labels and the DiamondsTextHandler, so they must come after them.
        WirePlay(panels, managersRoot);
        WireLevels(panels, managersRoot);
        WireEconomy(panels, managersRoot);
        WireShops(panels, managersRoot);
        WireMeta(panels, managersRoot);

        // Once all explicit wiring is done, each component on a board is passed its own panel
        // through SceneKit.Fill, and then the whole tree is passed through FillAll.
        foreach (var b in boards)
            foreach (var c in boardManager.boards[(int)b].GetComponents<MonoBehaviour>())
                SceneKit.Fill(c, panels[b]);
        SceneKit.FillAll(root.gameObject);
    }

    // What each area of the game adds to the scene (MainScene.<Area>.cs).
    static partial void WirePlay(Dictionary<Board, Transform> panels, Transform managers);
    static partial void WireLevels(Dictionary<Board, Transform> panels, Transform managers);
    static partial void WireEconomy(Dictionary<Board, Transform> panels, Transform managers);
    static partial void WireShops(Dictionary<Board, Transform> panels, Transform managers);
    static partial void WireMeta(Dictionary<Board, Transform> panels, Transform managers);

    /// <summary>
    /// GetField finds public or non-public instance fields on the runtime type. If none matches, it
    /// returns null and SetValue throws a NullReferenceException.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);

    /// <summary>
    /// Creates a new child object named name under parent and gives it a Text.
    /// </summary>
    static Text Label(string name, Transform parent) => SceneKit.Obj(name, parent).AddComponent<Text>();

    static T Get<T>() where T : Component => (T)SceneKit.Placed[typeof(T)];
}
