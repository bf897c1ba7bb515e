using UnityEngine;

/// <summary>
/// Starts a race of one game mode from the menu: single race or time trial, as set in the scene.
/// </summary>
public class FFGameController : MonoBehaviour
{
	public Config.GameModes gameMode = Config.GameModes.SingleRace;
	public GameObject garage;

	public void StartGameRace()
	{
		OverallGameController game = GlobalManager<OverallGameController>.Instance;
		game.SetGameMode(gameMode);
		Messenger.Broadcast("RELEASE_MEMORY_GUI", MessengerMode.DONT_REQUIRE_LISTENER);
		SMGameEnvironment.Instance.SceneManager.LoadScreen(game.GetLevelSelected(), "Transitions/SMFadeTransition");
	}

	public void DisableGarage()
	{
		garage.SetActive(false);
	}
}
