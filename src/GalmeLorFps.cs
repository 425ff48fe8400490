/*
 * Shows frame-rate figures on a TextMesh: the current fps, plus the average, minimum and maximum
 * of samples from roughly the last second, and the longest frame time among the last 200 frames.
 */
using UnityEngine;

public class GalmeLorFps : MonoBehaviour
{
	private const int BUFOR_LENGTH = 200;

	/// <summary>
	/// Pool of fps samples, each valid for one second after it is written; an expired slot is
	/// either reused or zeroed.
	/// </summary>
	float[] fpsVals = new float[BUFOR_LENGTH];
	float[] fpsValsValidityTime = new float[BUFOR_LENGTH];

	/// <summary>
	/// Ring buffer of the last 200 frame times in milliseconds, written at updateTimesIndex.
	/// </summary>
	float[] updateTimes = new float[BUFOR_LENGTH];
	int updateTimesIndex;
	float maxUpdateTime;

	float fps;
	float minFps;
	float maxFps;
	float averageFps;
	int averageFpsCounter;
	string parseParam = "F1";

	bool enterFps;

	int targetFps;
	int targetFpsIndex;
	int[] targetFpsValues = new int[] { 15, 20, 25, 30, 45, 60 };

	public TextMesh txt;

	void Start ()
	{
		// Sets the frame-rate cap to 60, and marks every sample slot as expired with -1 so the
		// first frames can fill them.
		Application.targetFrameRate = 60;
		targetFps = Application.targetFrameRate;
		targetFpsIndex = 0;
		for (int i = 0; i < BUFOR_LENGTH; i++)
		{
			fpsValsValidityTime[i] = -1f;
		}
	}
	
	void Update ()
	{
		enterFps = true;
		fps = 1f / Time.deltaTime;
		minFps = float.MaxValue;
		maxFps = float.MinValue;
		averageFps = 0;
		averageFpsCounter = 0;

		updateTimes[updateTimesIndex] = Time.deltaTime * 1000f;
		updateTimesIndex++;
		if (updateTimesIndex >= updateTimes.Length)
			updateTimesIndex = 0;
		maxUpdateTime = 0f;

		// Each frame's fps goes into the first expired slot only; later expired slots are zeroed,
		// and zeros are left out of the average, min and max. With more than 200 frames in one
		// second no slot is free and the new sample is dropped.
		for (int i = 0; i < BUFOR_LENGTH; i++)
		{
			if (enterFps)
			{
				if (fpsValsValidityTime[i] < Time.time)
				{
					fpsValsValidityTime[i] = Time.time + 1f; // 1sek validity
					fpsVals[i] = fps;
					enterFps = false;
				}
			}
			else
			{
				if (fpsValsValidityTime[i] < Time.time)
				{
					fpsVals[i] = 0;
				}
			}

			if (fpsVals[i] != 0)
			{
				averageFps += fpsVals[i];
				averageFpsCounter++;
				if (minFps > fpsVals[i])
					minFps = fpsVals[i];
				if (maxFps < fpsVals[i])
					maxFps = fpsVals[i];
			}
			
			if (maxUpdateTime < updateTimes[i]) maxUpdateTime = updateTimes[i];
		}

		txt.text = "FPS: " + fps.ToString (parseParam) + "\nCOUNTED FPS: " + averageFpsCounter + "\nAVERAGE FPS: " + (averageFps/averageFpsCounter).ToString (parseParam) 
					+ "\nMIN FPS: " + minFps.ToString(parseParam) 
					+ "\nMAX FPS: " + maxFps.ToString (parseParam)
                    + "\nmaxUpdTime = " + maxUpdateTime.ToString(parseParam);
											
	}
}
