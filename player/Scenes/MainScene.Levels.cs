// The levels' part of the Main scene: each level page's hard-mode switch (open: only its saved state
// unlocks it in code), crowns and combo, the end board's hard-mode label, and Main's scene components:
// background themes, the menu ambient colour, the game-over explosion clip, an animated text with its
// glow, the fps text, a stretched background and the particles' camera.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Board = BoardManager.Board;

public static partial class MainScene
{
    static partial void WireLevels(Dictionary<Board, Transform> panels, Transform managers)
    {
        foreach (Transform page in Get<LevelSelectBoardController>().menuLevelObjectsParent)
        {
            var darkSwitch = SceneKit.Obj("DarkModeSwitch", page).AddComponent<DarkModeSwitch>();
            Set(darkSwitch, "darkModeImage", SceneKit.Obj("darkModeImage", darkSwitch.transform));
            Set(darkSwitch, "normalModeImage", SceneKit.Obj("normalModeImage", darkSwitch.transform, false));
            Set(darkSwitch, "darkModeClosedImage", SceneKit.Obj("darkModeClosedImage", darkSwitch.transform, false));
            var level = page.GetComponent<MenuLevelObject>();
            level.darkModeSwitch = darkSwitch;
            level.crowns = Crowns("crown", page).Select(c => c.gameObject).ToArray();
            level.comboObject = SceneKit.Obj("comboObject", page);
            level.comboTxt = Label("comboTxt", level.comboObject.transform);
        }
        var extreme = Label("extremeTxt", panels[Board.gameOver]);
        extreme.text = "EXTREME";
        Get<GameOverBoard>().extremeTxt = extreme.gameObject;

        // Backgrounds: a theme per colour of a level's bgColors, two layers each.
        for (int i = 0; i < 3; i++)
        {
            var theme = SceneKit.Obj("BgTheme" + i, Get<BgControler>().transform).transform;
            for (int j = 0; j < 2; j++)
                SceneKit.Obj("Layer" + j, theme).AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Background"));
        }
        Get<GameColorManager>().menuAmbientColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        var explosion = SceneKit.Obj("Explosion", Get<GameOverFx>().transform).AddComponent<Animation>();
        explosion.playAutomatically = false;
        explosion.clip = new AnimationClip { name = "Explosion", length = 2f };
        Get<GameOverFx>().fbxAnim = explosion;
        var animatedText = Label("animatedTxt", panels[Board.gameplay]).gameObject.AddComponent<AnimatedText>();
        var glow = SceneKit.Obj("animatedTxtGlow", panels[Board.gameplay]);
        glow.AddComponent<Image>();
        animatedText.relatedAnim = glow.AddComponent<GuiImageAnim>();
        Get<GalmeLorFps>().txt = Get<GalmeLorFps>().gameObject.AddComponent<TextMesh>();
        SceneKit.Obj("Background", panels[Board.levelSelect]).AddComponent<StretchForIphoneX>();
        // The particles' camera draws the UI layer alone, the bricks and scenery being the main camera's.
        Get<ParticlesManager>().particlesCamera = SceneKit.Obj("particlesCamera", Get<ParticlesManager>().transform).AddComponent<Camera>();
        Get<ParticlesManager>().particlesCamera.cullingMask = 1 << 5;
    }
}
