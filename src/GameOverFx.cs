/*
 * Plays an explosion at the player's position. Show flashes the white plane, tints the material
 * with the player colour, activates the object with a random orientation, replays the animation
 * and hides the object two seconds later. Instance is null until Start runs, and Start also hides
 * the object.
 */
using UnityEngine;

public class GameOverFx : MonoBehaviour
{
    public Animation fbxAnim;
    public Material explosionMaterial;

    private static GameOverFx instance = null;
    private Transform trans;
	public static GameOverFx Instance
	{
		get {
            return instance;
		}
	}
	
    private void Start()
    {
        instance = this;
        trans = transform;
        gameObject.SetActive( false );
    }
    
    public void Show( Transform playerFixedTrans )
    {
        SceneLookManager.Instance.ShowWhitePlane( 0.5f, 4 );
        explosionMaterial.color = GameColorManager.Instance.PlayerColor;
        gameObject.SetActive( true );
        trans.position = playerFixedTrans.position;
        trans.rotation = Quaternion.Euler( UnityEngine.Random.Range( 0f, 360f ), UnityEngine.Random.Range( 0f, 360f ), UnityEngine.Random.Range( 0f, 360f ) );
        
        fbxAnim.Rewind();
        fbxAnim.Play();
        
        // Invoke looks up the method by this string, so renaming DisableGameObject silently stops
        // the auto-hide.
        Invoke( "DisableGameObject", 2 );
    }
    
    private void DisableGameObject()
    {
        gameObject.SetActive( false );
    }
}
