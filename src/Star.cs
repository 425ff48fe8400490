/*
 * Sets a bar's height from one entry of GameTimer's samples while GameTimer is enabled; the bar
 * rises at once and falls smoothly.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
    #region Public Variables

    public int sampleIndex;
    
    #endregion

    #region Private Variables

    Transform trans;
    private float currentVal;
    private float newVal;
    private float lastVal;
    private float maxSampleVal = float.MinValue;
    private float minSampleVal = float.MaxValue;
    
    #endregion

    #region Unity Methods

    void Start ()
    {
        trans = transform;
        // Starts with zero height.
        trans.localScale = new Vector3(1, 0, 1);
	}
	
	void Update ()
    {
        if (!GameTimer.Instance.enabled) return;

        newVal = GameTimer.Instance.Samples[sampleIndex];

        if (maxSampleVal < newVal)
        {
            maxSampleVal = newVal;
        }

        if (minSampleVal > newVal)
        {
            minSampleVal = newVal;
        }

        // lastVal holds the previous shown value, so a higher sample shows at once. A lower one
        // closes deltaTime × 5 of the gap each frame.
        if(newVal > lastVal)
        {
            currentVal = newVal;
        }
        else
        {
            currentVal = Mathf.Lerp(currentVal, newVal, Time.deltaTime * 5);
        }

        lastVal = currentVal;
        trans.localScale = new Vector3(1, currentVal * 10, 1);
    }
    #endregion
}
