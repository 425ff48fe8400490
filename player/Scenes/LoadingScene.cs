// The "Loading" scene: the splash with its camera, logo, text and fill image.
using UnityEngine;

public static class LoadingScene
{
    public static void Build()
    {
        var camera = SceneKit.Obj("Splash Camera").AddComponent<Camera>();
        var splash = SceneKit.Place<SplashScene>("Splash");
        splash.splashScreenCamera = camera;
        SceneKit.FillAll(splash.gameObject);
        splash.txt.text = "Loading...";
    }
}
