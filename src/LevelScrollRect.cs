/*
 * The paged list of levels: one page (MenuLevelObject) per level under content, and only the
 * current page is open. The scene's previous/next buttons turn the page and report it to
 * LevelSelectBoardController.
 */
using UnityEngine;

public class LevelScrollRect : MonoBehaviour
{
	public Transform content;

	private int currentPage;

	public void Initialize()
	{
		InstantSnapToPage(0);
	}

	public void ForceCloseAll()
	{
		for (int i = 0; i < content.childCount; i++)
		{
			content.GetChild(i).gameObject.SetActive(false);
		}
	}

	public void InstantSnapToPage(int page)
	{
		currentPage = page;
		for (int i = 0; i < content.childCount; i++)
		{
			content.GetChild(i).gameObject.SetActive(i == page);
		}
	}

	public void NextPage()
	{
		GoToPage(currentPage + 1);
	}

	public void PreviousPage()
	{
		GoToPage(currentPage - 1);
	}

	void GoToPage(int page)
	{
		if (page < 0 || page >= content.childCount) return;
		InstantSnapToPage(page);
		LevelSelectBoardController.Instance.ScrollListFeedbackForCurrentLevel(page);
	}
}
