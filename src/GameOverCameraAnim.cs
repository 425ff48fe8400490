/*
 * Moves the camera held by CameraMove toward targetPosition, targetCameraDistance and, if
 * animRotation is set, targetRotation. Start disables this component, so LateUpdate runs only
 * after StartAnim disables CameraMove and enables it. Callers set the public targets, speed and
 * acceleration first. Each frame the speed ramps toward moveForwardSpeed but eases down in two
 * distance bands near the target, and position, distance and rotation all advance by that speed.
 */
using UnityEngine;
using System;

public class GameOverCameraAnim : MonoBehaviour
{
    /// <summary>
    /// These are distances to the target, not factors: inside slowDownFactor1 the speed is eased
    /// down to a floor of 3, and inside slowDownFactor2 to a floor of 0.5.
    /// </summary>
    public float slowDownFactor1 = 100;
    public float slowDownFactor2 = 5;
    
    [NonSerialized]
    public Vector3 targetPosition;
    [NonSerialized]
    public bool animRotation;
    [NonSerialized]
    public Vector3 targetRotation;
    [NonSerialized]
    public float targetCameraDistance;
    [NonSerialized]
    public float moveForwardSpeed;
    [NonSerialized]
    public float moveForwardAcceleration;

    private static GameOverCameraAnim instance = null;
    private float currentSpeed;
    private float currentCameraDistance;
    private float lastCameraDistance;
	public static GameOverCameraAnim Instance
	{
		get {
			if( instance == null )
			{
				instance = FindObjectOfType(typeof(GameOverCameraAnim)) as GameOverCameraAnim;
				if( instance == null )
				{
					return null;
				}
			}
			return instance;
		}
	}
	
	private void OnDestroy()
    {
        instance = null;
    }

    private void Start()
    {
        this.enabled = false;
    }
    
    public void StartAnim()
    {
        CameraMove.Instance.enabled = false;
        currentSpeed = 0;
        currentCameraDistance = CameraMove.Instance.GetCameraDistance();
        // Unless the current distance is exactly -1, the first LateUpdate sees a change and calls
        // SetCameraDistance.
        lastCameraDistance = -1;
        this.enabled = true;
    }

    private void LateUpdate()
    {
        // With speed 10, acceleration 20 and deltaTime 0.1, each frame within range drops speed by
        // 2 (10, 8, 6, 4, 3). At exactly 3 this test fails, so outside slowDownFactor2 the else
        // branch speeds up again and the speed hovers near 3.
        if( currentSpeed > 3 && Vector3.Distance( CameraMove.Instance.trans.position, targetPosition ) < slowDownFactor1 )
        {
            currentSpeed = Mathf.MoveTowards( currentSpeed, 0, moveForwardAcceleration * Time.deltaTime );
            if( currentSpeed < 3 )
            {
                currentSpeed = 3;
            }
        }
        else if( currentSpeed > 0.5f && Vector3.Distance( CameraMove.Instance.trans.position, targetPosition ) < slowDownFactor2 )
        {
            currentSpeed = Mathf.MoveTowards( currentSpeed, 0, moveForwardAcceleration * Time.deltaTime );
            if( currentSpeed < 0.5f )
            {
                currentSpeed = 0.5f;
            }
        }
        else
        {
            currentSpeed = Mathf.MoveTowards( currentSpeed, moveForwardSpeed, moveForwardAcceleration * Time.deltaTime );
        }
        if( animRotation )
        {
            // The Lerp fraction grows with speed (speed 4, deltaTime 0.02 gives 0.02), so the
            // rotation eases toward the target rather than arriving in fixed steps.
            CameraMove.Instance.trans.rotation = Quaternion.Lerp( CameraMove.Instance.trans.rotation, Quaternion.Euler( targetRotation ),
                                                                  currentSpeed * 0.25f * Time.deltaTime );
        }
        CameraMove.Instance.trans.position = Vector3.MoveTowards( CameraMove.Instance.trans.position, targetPosition, currentSpeed * Time.deltaTime );
        currentCameraDistance = Mathf.MoveTowards( currentCameraDistance, targetCameraDistance, currentSpeed * Time.deltaTime );
        // Once the target distance is reached the value stops changing and SetCameraDistance is no
        // longer called.
        if( lastCameraDistance != currentCameraDistance )
        {
            CameraMove.Instance.SetCameraDistance( currentCameraDistance );
        }
        lastCameraDistance = currentCameraDistance;
    }
}
