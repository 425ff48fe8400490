// The game camera's rig: it follows the ball, with the camera itself held at a distance behind the rig.
using UnityEngine;

public class CameraMove : MonoBehaviour
{
	private static CameraMove instance = null;
	public static CameraMove Instance
	{
		get {
			if( instance == null )
			{
				// On first access, finds a CameraMove in the scene and caches it; if none is
				// found, returns null without caching.
				instance = FindObjectOfType(typeof(CameraMove)) as CameraMove;
				if( instance == null )
				{
					return null;
				}
			}
			return instance;
		}
	}

	public Camera gameCamera;
	public float followSpeed = 5f;

	[System.NonSerialized]
	public Transform trans;
	[System.NonSerialized]
	public Transform cameraTrans;

	Quaternion startRotation;

	void Awake()
	{
		trans = transform;
		// gameCamera must be set before Awake.
		cameraTrans = gameCamera.transform;
		startRotation = trans.rotation;
	}

	public void SetStartRotation()
	{
		trans.rotation = startRotation;
	}

	public float GetCameraDistance()
	{
		// The camera sits behind the rig on local z: a local z of -10 gives a distance of 10.
		return -cameraTrans.localPosition.z;
	}

	public void SetCameraDistance(float distance)
	{
		Vector3 p = cameraTrans.localPosition;
		p.z = -distance;
		cameraTrans.localPosition = p;
	}

	void LateUpdate()
	{
		// The step is followSpeed times deltaTime: 5 × 0.02 = 0.1 closes a tenth of the gap per
		// frame, and a value of 1 or more reaches the ball.
		trans.position = Vector3.Lerp(trans.position, PlayerMovingTowards.Instance.transform.position, followSpeed * Time.deltaTime);
	}
}
