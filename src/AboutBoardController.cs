/*
 * Runs the About board: Start hides every tab panel and subscribes to the board manager, so the
 * first page opens only when the about board is shown. Buttons play a click sound, then either
 * open an external page or switch tabs. The data-management tab leads to a confirmation tab, and
 * its Yes button turns off ad stay-informed consent.
 */
using UnityEngine;


public class AboutBoardController : MonoBehaviour 
{
	static AboutBoardController instance;
	/// <summary>
	/// Searches the scene on each access until an instance is found, then caches it; returns null
	/// while none exists.
	/// </summary>
	public static AboutBoardController Instance 
	{
		get 
		{
			if (instance == null) 
			{
				instance = GameObject.FindObjectOfType (typeof(AboutBoardController)) as AboutBoardController;
				if (instance == null)
					return null;
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Indexed by the Tab values, so the inspector order must be first page, data management,
	/// confirmation popup.
	/// </summary>
	public GuiRectAnim[] tabs;
	enum Tab
	{
		firstPage=0,
		dontCollectMyData=1,
		dontCollectMyDataPopup=2
	}

	private UnityEngine.UI.Button[] btns;

    
    
    void Start () 
	{
        BoardManager.Instance.OnBoardShow += HandleOnBoardShow;//所有页面加载完成，确保showboard能被调到
        // Hidden only when both checks fail, for example in a release build outside an enforced
        // country.
        if (!CMPGDPRUtils.Instance.checkIsGDPREnforcedCountry ()&& !PluginsBinding.Instance.galmelorDebug) {
			dataManagementButtonObject.SetActive (false);
		}

        for (int i = 0; i < tabs.Length; i++) 
		{
			tabs[i].HideImmediately();
		}
		btns = GetComponentsInChildren<UnityEngine.UI.Button>();
	}

	void HandleOnBoardShow (BoardManager.Board board)
	{
		if (board == BoardManager.Board.about) 
		{
			Show ();
		}
	}
	
	public void Show()
	{
		// deactivate all tabs
		for (int i = 0; i < tabs.Length; i++) 
		{
			tabs[i].HideImmediately();
		}

		SetTab ((int)Tab.firstPage);
	}
	
	public void Hide()
	{
	}

	/// <summary>
	/// Shows only tabID and hides every other tab, instantly when hard is set; an ID outside the
	/// array hides all tabs.
	/// </summary>
	private void SetTab(int tabID, bool hard=false) 
	{
		for (int i = 0; i < tabs.Length; i++) 
		{
			if(i==tabID){
				tabs[i].Show();
			}else{
				if(hard)
				{
					tabs[i].HideImmediately();
				}
				else
				{
					tabs[i].Hide();
				}
				
			}
		}
	}
	
	public void ButtonDown_TermsOfService () 
	{
		SoundManager.Instance.Play (SoundManager.Sound.buttonDown, false);
		
		Application.OpenURL ("http://www.publisher.example/protocol/site/tos.html");
	}
	
	public void ButtonDown_PrivacyPolicy () 
	{
		SoundManager.Instance.Play (SoundManager.Sound.buttonDown, false);

        Application.OpenURL("http://www.publisher.example/protocol/site/privacy.html");
	}
	
	public void ButtonDown_AdChoices () 
	{
		SoundManager.Instance.Play (SoundManager.Sound.buttonDown, false);

        Application.OpenURL("http://www.publisher.example/protocol/site/ad-choice.html");
	}
    public GameObject dataManagementButtonObject;
	public void ButtonDown_DataManagment () 
	{
		SoundManager.Instance.Play (SoundManager.Sound.buttonDown, false);
		SetTab ((int)Tab.dontCollectMyData);
	}
	
	public void ButtonDown_DeleteMyData () 
	{
		SoundManager.Instance.Play (SoundManager.Sound.buttonDown, false);

        Application.OpenURL("http://");
	}

	public void ButtonDown_DontCollectMyData () 
	{
		SoundManager.Instance.Play (SoundManager.Sound.buttonDown, false);
		SetTab ((int)Tab.dontCollectMyDataPopup);
	}


	public void ButtonDown_Yes () 
	{
		SoundManager.Instance.Play (SoundManager.Sound.buttonDown, false);

        // Records that the player declines; Cancel returns to the same tab without changing
        // consent.
        CMPGDPRUtils.Instance.setGDPRAgreedAdStayInformed(false);
        SetTab ((int)Tab.dontCollectMyData);
	}

	public void ButtonDown_Cancel () 
	{
		SoundManager.Instance.Play (SoundManager.Sound.buttonDown, false);
		SetTab ((int)Tab.dontCollectMyData);
	}

	//处理按钮事件
	private void LockInput(bool lockInput)
	{
		// btns is filled in Start, so calling this earlier would throw on a null array.
		for(int i=0;i<btns.Length;i++)
		{
			btns[i].interactable = !lockInput;
		}
	}

	
}
