// The level scenes: a plain placeholder path of bricks, one per step of the level's music, turning on
// every fourth brick (the steps that need a tap), some rising into place as the ball nears, with the
// level scene's own components: the animation the first brick starts, light blinks, equalizer bars, a
// sign facing the camera, scenery hidden in hard mode, water, a glow, editor guides hidden at start,
// the scene's materials converted to the shared one, and three diamonds on the path.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Each level's builder is registered under the scene name stored in the level list, so a level is
/// built when that name is loaded.
/// </summary>
public static class LevelScene
{
    public static void RegisterAll()
    {
        // The lambda captures sceneName, which is declared inside the loop, so each registration
        // builds its own level and not the last one in the list.
        foreach (var level in LevelInfoData.LoadLevelsInfoList())
        {
            string sceneName = level.LevelInfoDataRef.levelInfo.sceneName;
            Engine.RegisterScene(sceneName, () => Build(sceneName));
        }
    }

    public static void Build(string sceneName)
    {
        // Reloads the level list and picks the first level whose sceneName matches; First throws
        // if no level has that name.
        LevelInfo info = LevelInfoData.LoadLevelsInfoList().Select(l => l.LevelInfoDataRef.levelInfo).First(l => l.sceneName == sceneName);
        Transform root = SceneKit.Obj(sceneName).transform;
        root.gameObject.AddComponent<MaterialChanger>();
        Transform path = SceneKit.Obj("Path", root).transform;

        // The path starts at the origin heading forward, and each brick sits one unit past the
        // previous one.
        Vector3 position = Vector3.zero;
        Vector3 direction = Vector3.forward;
        Brick firstBrick = null;
        for (int i = 0; i < info.pathLength; i++)
        {
            var brick = SceneKit.Obj("Brick" + i, path).AddComponent<Brick>();
            brick.gameObject.AddComponent<MeshRenderer>();
            brick.transform.position = position;
            brick.arrayDepth = i;
            brick.OnBall = new UnityEvent();
            // Only bricks 10, 20, 30 and so on rise into place; brick 0 is excluded by the i >= 10
            // test.
            brick.animShowType = i >= 10 && i % 10 == 0 ? Brick.BrickAnimType.rise : Brick.BrickAnimType.nothing;
            // A turn brick switches the heading between forward and right, so the path zigzags and
            // never goes left or back. For pathLength 12, bricks 4 and 8 turn: brick 4 is at
            // (0,0,4), and brick 5 is at (1,0,4). The last two bricks never turn.
            if (i >= 4 && i <= info.pathLength - 3 && i % 4 == 0)
            {
                brick.myBehaviourType = Brick.BlockBehaviour.turn;
                direction = direction == Vector3.forward ? Vector3.right : Vector3.forward;
            }
            position += direction;
            // Brick 0 is kept so that its OnBall event can start the level animation below.
            if (i == 0) firstBrick = brick;
        }

        var levelAnim = SceneKit.Obj("LevelAnim", root);
        var animation = levelAnim.AddComponent<Animation>();
        animation.playAutomatically = false;
        animation.clip = new AnimationClip { name = "Anim", length = 120f };
        // Registers a persistent listener by method name, so OnBall on brick 0 calls Play on the
        // AnimationPlay component.
        firstBrick.OnBall.AddPersistentListener(levelAnim.AddComponent<AnimationPlay>(), "Play");

        var lights = SceneKit.Obj("Lights", root).AddComponent<LevelLightBlinkAnim>();
        var spotLight = SceneKit.Obj("SpotLight", lights.transform);
        spotLight.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("SpotLight"));
        lights.spotLightsObjects = new[] { spotLight };
        // The blink bounds are brick counts. For pathLength 13, the spot light blinks from brick 6
        // (integer halving) to brick 13.
        lights.ambientLightEndBlink = info.pathLength;
        lights.spotLightStartBlink = info.pathLength / 2;
        lights.spotLightEndBlink = info.pathLength;

        for (int i = 0; i < 4; i++)
        {
            var bar = SceneKit.Obj("EqualizerBar" + i, root).AddComponent<Star>();
            // The four bars read sample indices 0, 8, 16 and 24.
            bar.sampleIndex = i * 8;
        }
        SceneKit.Obj("Sign", root).AddComponent<LookAtCamera>();

        var scenery = SceneKit.Obj("Scenery", root).AddComponent<SceneElementBase>();
        scenery.disableAfterBecameInvisible = true;
        var rock = SceneKit.Obj("Rock", scenery.transform);
        rock.transform.localPosition = new Vector3(-1, 0, 6);
        rock.AddComponent<MeshRenderer>();
        rock.AddComponent<DisableOnInvivibleHelper>();
        rock.AddComponent<DisableInHardMode>();
        scenery.gameObject.AddComponent<ConvertMesh>();

        var water = SceneKit.Obj("Water", root).AddComponent<WaterUVAnim>();
        water.renderers = new Renderer[] { water.gameObject.AddComponent<MeshRenderer>() };
        water.speed = 0.05f;
        SceneKit.Obj("Glow", root).AddComponent<SpriteRenderer>().gameObject.AddComponent<SpriteColorAnim>();
        SceneKit.Obj("EditorGuides", root).AddComponent<DisableGameObjectAtStart>();

        // All three diamonds start with their trigger collider turned off.
        for (int i = 0; i < 3; i++)
        {
            var diamond = SceneKit.Obj("Diamond" + i, root);
            var trigger = diamond.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.enabled = false;
            diamond.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diamond"));
            diamond.AddComponent<Animation>().AddClip(new AnimationClip { name = "Idle", wrapMode = WrapMode.Loop }, "Idle");
            diamond.AddComponent<DiamondOnPath>();
        }
    }
}
