using UnityEngine;

public class LookAtCamera : MonoBehaviour 
{
    Transform targetTrans;
    Transform trans;

	// Use this for initialization
	void Start()
    {
        // Turns this object every frame so it faces the camera.
        trans = transform;
        targetTrans = CameraMove.Instance.cameraTrans;
	}
	
	// Update is called once per frame
	void Update () 
    {
        trans.LookAt(targetTrans);
    }
}
