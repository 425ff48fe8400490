/*
 * Toggles a level between normal and dark views; while the lock image is active it only raises
 * OnSwitchWhenLocked.
 */
using System;
using UnityEngine;


public class DarkModeSwitch : MonoBehaviour
{
	[SerializeField] GameObject darkModeImage;
	[SerializeField] GameObject darkModeClosedImage;
	[SerializeField] GameObject normalModeImage;

	public Action<State> OnSwitch;
	public Action OnSwitchWhenLocked;

	public State state = State.normal;

	/// <summary>
	/// Set by Initialize; if it is unset, only the background gradient is refreshed.
	/// </summary>
	MenuLevelObject parentMenuLevelObject;

	public enum State
	{
		normal,
		dark,
	}

	public void Initialize(MenuLevelObject mlo)
	{
		parentMenuLevelObject = mlo;
	}

	public void SwitchImmediately()
	{
		if (darkModeClosedImage.activeSelf)
		{
			if (OnSwitchWhenLocked != null)
				OnSwitchWhenLocked();
			return;
		}

		// The visible image is the opposite of the new state: entering dark shows normalModeImage.
		switch (state)
		{
			case State.normal:
				state = State.dark;
				darkModeImage.SetActive(false);
				normalModeImage.SetActive(true);
				break;
			case State.dark:
				state = State.normal;
				darkModeImage.SetActive(true);
				normalModeImage.SetActive(false);
				break;
			default:
				break;
		}

		// Update the selected mlo
		if (parentMenuLevelObject)
			parentMenuLevelObject.UpdateLevelObject();

		LevelSelectBoardController.Instance.UpdateCurrentBgGradient();
	}

	public void Unlock()
	{
		darkModeClosedImage.SetActive(false);
	}
}
