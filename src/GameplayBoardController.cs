/*
 * Switches the gameplay board's UI between a waiting-for-input layout and a gameplay layout. Start
 * subscribes to BoardManager.OnBoardShow, and when the gameplay board is shown,
 * GameManager.IsPlaying picks the layout. Each layout shows one group of GuiRectAnims, hides the
 * other and toggles the hand animation and start button together, while Hide turns them all off.
 * The menu button handlers do nothing during play.
 */
using UnityEngine;

public class GameplayBoardController : MonoBehaviour
{
	public enum State
	{
		waitForInput = 0,
		gameplay = 1,
	}
	
    public GuiRectAnim[] waitForInputAnims;
    public GuiRectAnim[] gameplayAnims;
    public GameObject startGameplayButtonObject;
    public HandAnim handAnim;
	
	private static GameplayBoardController instance = null;
	public static GameplayBoardController Instance
	{
		get {
			if( instance == null )
			{
				instance = FindObjectOfType(typeof(GameplayBoardController)) as GameplayBoardController;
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
        BoardManager.Instance.OnBoardShow += HandleOnBoardShow;
        handAnim.Init();
        // The start button stays hidden until the waitForInput layout is shown.
        startGameplayButtonObject.SetActive( false );
	}
	
	public void Show()
	{
        if( GameManager.Instance.IsPlaying )
        {
            Show( State.gameplay );       
        }
        else
        {
            Show( State.waitForInput );	   
        }
	}
	
    private void HandleOnBoardShow(BoardManager.Board board)
    {
        // Other boards are ignored here, so their appearance leaves this UI as it was.
        if( board == BoardManager.Board.gameplay )
        {
            Show();
        }
    }
    
	public void Show( State state )
	{
        // The two cases mirror each other, so a new UI element must be added to both cases and to
        // Hide to stay consistent.
        switch( state )
        {
            case State.waitForInput:
                for( int i = 0; i < gameplayAnims.Length; i++ )
                {
                    gameplayAnims[i].Hide();
                }
                for( int i = 0; i < waitForInputAnims.Length; i++ )
                {
                    waitForInputAnims[i].Show();
                }
                handAnim.Show();
                startGameplayButtonObject.SetActive( true );
                break;
            case State.gameplay:
                for( int i = 0; i < gameplayAnims.Length; i++ )
                {
                    gameplayAnims[i].Show();
                }
                for( int i = 0; i < waitForInputAnims.Length; i++ )
                {
                    waitForInputAnims[i].Hide();
                }
                handAnim.Hide();
                startGameplayButtonObject.SetActive( false );
                break;
        }
	}
    
    public void Hide()
    {
        for( int i = 0; i < gameplayAnims.Length; i++ )
        {
            gameplayAnims[i].Hide();
        }
        for( int i = 0; i < waitForInputAnims.Length; i++ )
        {
            waitForInputAnims[i].Hide();
        }
        handAnim.Hide();
        startGameplayButtonObject.SetActive( false );
    }

	/// <summary>
	/// Like the other button handlers, this returns early during play, so these panels open only
	/// from the waiting layout.
	/// </summary>
	public void OnMissionsButton()
	{
        if( GameManager.Instance.IsPlaying )
        {
            return;
        }
		GameManager.Instance.ShowMissionsPanel();
	}

    public void OnBackButton()
    {
        if( GameManager.Instance.IsPlaying )
        {
            return;
        }
        // Checkpoint end handling runs before the levels board is shown.
        ContinueFromCheckpointController.Instance.HandleGameEnd();
        GameManager.Instance.ShowLevelsBoard();
    }

	public void OnTutorialButton()
	{
        if( GameManager.Instance.IsPlaying )
        {
            return;
        }
        VideoTutorialController.Instance.ShowExplicit(false);
	}
    
	public void OnEnergyButton()
	{
        if( GameManager.Instance.IsPlaying )
        {
            return;
        }
		GameManager.Instance.ShowEnergyPanel( false );
	}
}
