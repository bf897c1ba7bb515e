// Stand-in for the scene manager plug-in's scene manager: LoadScreen loads the level of that name
// through the engine; the transition is art, so it is only logged.
using UnityEngine;

public class SMSceneManager
{
	public void LoadScreen(string screenId, string transitionPrefab)
	{
		Debug.Log("LoadScreen " + screenId + " (transition " + transitionPrefab + ")");
		Application.LoadLevel(screenId);
	}
}
