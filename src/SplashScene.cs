/*
 * Runs the splash screen. It logs device details, starts the plugin manager and waits a number of
 * seconds that a remote parameter can change. It then loads the main scene additively and fades
 * the splash out before unloading the scene named Loading. Meanwhile Update turns spinners and
 * runs a back-and-forth fill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashScene : MonoBehaviour
{    
    #region Inspector Variables
    public Image img;
    public Text txt;
    public GameObject[] objToDisable;
    public Image fillImage;
    public Image[] animImages;
    public Transform[] rotateTrans;
    public float[] rotateSpeed;
    public SpriteRenderer bgSpriteRenderer;
    public Camera splashScreenCamera;
    public GameObject[] dontDestroyThisObjects;
    #endregion

    #region Private Variables
    Color c1;
    Color c0;
    public GameObject[] debugButtons;
    private float currentFilling;
    private float speed = 0.033f;
    private int waitInSplashSceneInSeconds = 6;
    #endregion

    #region Private Methods
    IEnumerator Start()
    {
        Debug.Log("[GalmeLor][device info] MODEL: " + SystemInfo.deviceModel + "\nGPU: " + SystemInfo.graphicsDeviceName + " " + SystemInfo.graphicsDeviceID + "\nRAM: " + SystemInfo.systemMemorySize + " MB");

        if (PluginManager.IsPluginManagerReady)
        {
            PMIsReady();
        }
        else
        {
            // When the plugin manager is not ready yet, PMIsReady runs later from its ready event.
            PluginManager.PluginManagerIsReadyEvent += PMIsReady;
        }

        for (int i = 0; i < dontDestroyThisObjects.Length; i++)
        {
            DontDestroyOnLoad(dontDestroyThisObjects[i]);
        }

        c1 = img.color;
        c0 = c1;
        c0.a = 0;

        float startTime = Time.time;

        yield return new WaitForSeconds(0.1f);
        PluginManager.StartPluginManager();

        // show logo initial
        int elapsedSeconds = 0;
        // Counts whole seconds, at least one. The bound is read on each pass, so a remote value
        // that arrives during the wait still applies.
        do
        {
            elapsedSeconds++;
            yield return new WaitForSeconds(1f);
        } while (elapsedSeconds < waitInSplashSceneInSeconds);
            
        StartCoroutine(LoadMenuScene());
    }

    IEnumerator LoadMenuScene()
    {
        // disable debug buttons
        for (int i = 0; i < debugButtons.Length; ++i)
        {
            debugButtons[i].SetActive(false);
        }

        LevelManager.mainSceneName = "Main";
        AsyncOperation async = SceneManager.LoadSceneAsync(LevelManager.mainSceneName, LoadSceneMode.Additive);

        while (!async.isDone)
        {
            yield return null;
        }

        // From here the splash camera clears only depth, so it draws over the colors already in
        // the frame instead of a cleared background.
        splashScreenCamera.clearFlags = CameraClearFlags.Depth;

        // fade out
        float speed = 5;
        float factor = 0;
        Color c1FillImage = fillImage.color;

        do
        {
            // Easing toward 1.1 rather than 1 lets factor pass 1 in finite time; with speed 5 at
            // 60 fps, the first frame moves it from 0 to about 0.09.
            factor = Mathf.Lerp(factor, 1.1f, Time.deltaTime * speed);
            img.color = Color.Lerp(c1, c0, factor);
            txt.color = Color.Lerp(c1, c0, factor);
            fillImage.color = Color.Lerp(c1FillImage, c0, factor);

            for (int i = 0; i < animImages.Length; i++)
            {
                animImages[i].color = Color.Lerp(c1, c0, factor);
            }

            yield return 0;
        } while (factor < 1);

        float colorFactor = 1;

        do
        {
            // Alpha drops by elapsed time, so the background fades out over about one second.
            colorFactor -= Time.deltaTime;
            bgSpriteRenderer.color = new Color(1, 1, 1, colorFactor);
            yield return null;
        } while (colorFactor > 0);
        
        SceneManager.UnloadSceneAsync("Loading");
    }

    void Update()
    {
        for (int i = 0; i < rotateTrans.Length; i++)
        {
            // rotateSpeed[i] pairs with rotateTrans[i] and is in degrees per frame.
            rotateTrans[i].Rotate(0, 0, rotateSpeed[i]);
        }

        // fillClockwise doubles as the direction: clockwise drains to 0, then flips and refills to
        // 1. At 0.033 per frame, a sweep takes about 31 frames.
        if(fillImage.fillClockwise)
        {
            currentFilling -= speed;
            if(currentFilling <= 0)
            {
                fillImage.fillClockwise = false;
            }
        }
        else
        {
            currentFilling += speed;
            if(currentFilling >= 1)
            {                
                fillImage.fillClockwise = true;
            }
        }

        fillImage.fillAmount = currentFilling;
    }

    void PMIsReady()
    {
        // A missing or unparsable value falls back to 6 seconds.
        if (!int.TryParse(PluginManager.GetRemoteParameter("_GAME_WAIT_IN_SPLASH_SCENE_IN_SECONDS"), out waitInSplashSceneInSeconds))
        {
            waitInSplashSceneInSeconds = 6;
        }
        AndroidSave.Synchronize();
    }
    #endregion
}
