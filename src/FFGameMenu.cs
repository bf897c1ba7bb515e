using UnityEngine;

/// <summary>
/// The main menu's pop-ups.
/// </summary>
public class FFGameMenu : MonoBehaviour
{
	public GameObject unlockWindow;
	public UILabel unlockLabel;

	/// The menu scene has started: the game controller refreshes the menu for it.
	void Start()
	{
		Messenger.Broadcast("SceneLoaded", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	public void DisplayUnlockWindow(string text)
	{
		unlockLabel.text = text;
		NGUITools.SetActive(unlockWindow, true);
	}
}
