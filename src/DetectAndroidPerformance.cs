/*
 * Lazily creates one shared instance that reads the device model, GPU name and ID, and memory size
 * once at construction, then sets the app's target frame rate to 30 on slow devices and 60
 * otherwise.
 */
using UnityEngine;

public class DetectAndroidPerformance
{
    #region FIELDS

    private static DetectAndroidPerformance instance;

    #endregion

    #region CONSTRUCTORS

    private DetectAndroidPerformance()
    {
        setAllParameters();
    }

    #endregion

    #region PROPERTIES

    public static DetectAndroidPerformance Instance
    {
        get
        {
            if (instance == null)
                instance = new DetectAndroidPerformance();
            return instance;
        }
    }

    public string Model { get; private set; }

    public string GPU { get; private set; }

    public int RAM { get; private set; }

    #endregion

    #region METHODS

    public void PrintDetails()
    {
        Debug.Log("[ANDROID PERFORMANCE] | MODEL | : "+ Model + " | GPU | : " + GPU + " | RAM | : " + RAM);
    }

    public void AdjustFramerate()
    {
        if (IsDeviceSlow())
            Application.targetFrameRate = 30;
        else
            Application.targetFrameRate = 60;
    }

    #endregion

    #region PRIVATE METHODS

    private void setAllParameters()
    {
        Model = SystemInfo.deviceModel;
        GPU = SystemInfo.graphicsDeviceName + " " + SystemInfo.graphicsDeviceID;
        RAM = SystemInfo.systemMemorySize;
    }

    private bool IsDeviceSlow()
    {
        // RAM is SystemInfo's memory size in megabytes, so a 1024 MB device gets 30 fps; because
        // || short-circuits, the SDK query runs only when RAM is at least 1536.
        return RAM < 1536 || GetSDKLevel() < 18;
    }

    private int GetSDKLevel()
    {
        // Reads android.os.Build.VERSION.SDK_INT through JNI, so this works only when running on
        // Android.
        var clazz = AndroidJNI.FindClass("android/os/Build$VERSION");
        var fieldID = AndroidJNI.GetStaticFieldID(clazz, "SDK_INT", "I");
        return AndroidJNI.GetStaticIntField(clazz, fieldID);
    }

    #endregion

}
