/*
 * Reparents a ball under ballParent at its local origin, then replays this object's Animation from
 * the start. Instance finds the first scene object on demand; OnDestroy clears the cache.
 */
using UnityEngine;

public class GameOverBallAnim : MonoBehaviour
{
    public Transform ballParent;

    private Animation anim;
	
    private static GameOverBallAnim instance = null;
	public static GameOverBallAnim Instance
	{
		get {
			if( instance == null )
			{
				instance = FindObjectOfType(typeof(GameOverBallAnim)) as GameOverBallAnim;
				if( instance == null )
				{
					return null;
				}
			}
			return instance;
		}
	}
	
	private void Start()
	{
        anim = GetComponent<Animation>();
	}
 
    private void OnDestroy()
    {
        instance = null;
    }
    
    public void StartAnim( Transform ballTransform )
    {
        ballTransform.parent = ballParent;
        ballTransform.localPosition = Vector3.zero;
        
        // Rewinding before Play restarts the clip from its first frame on a repeated call.
        anim.Rewind();
        anim.Play();
    }
}
