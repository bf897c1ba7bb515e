using UnityEngine;

/// <summary>
/// The main menu's pop-ups.
/// </summary>
public class FFGameMenu : MonoBehaviour
{
	public GameObject unlockWindow;
	public UILabel unlockLabel;

	public void DisplayUnlockWindow(string text)
	{
		unlockLabel.text = text;
		NGUITools.SetActive(unlockWindow, true);
	}
}
