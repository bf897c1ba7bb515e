/*
 * Runs once on Start. A coroutine logs managed-memory and heap figures, waits briefly, unloads
 * unused assets and logs again. It then asks the scene manager to load the scene in levelName,
 * with a transition picked by that name. Names without their own case fall back to a fade
 * transition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BlankScene : MonoBehaviour 
{
	public string levelName = "GUI";

	void Start() 
	{
		LoadNextScene ();
	}

	void Update()
	{
	}

	void Awake()
	{
	}

	/// <summary>
	/// The logs and the switch read the levelName field, so the scene loaded is the field's value
	/// after both waits, about 0.4 seconds of scaled time plus the unload.
	/// </summary>
	private IEnumerator LoadTheNextScene(string levelname)
	{
		Debug.Log ("Starting load next scene..." + levelName);
		
		// Neither reading forces a collection (false), and the two are taken back to back, so both
		// report the current managed heap size.
		long bytesBefore = GC.GetTotalMemory (false);
		long bytesAfter = GC.GetTotalMemory (false);
		Debug.Log ("Before :" + bytesBefore.ToString () + " After:" + bytesAfter.ToString ());

		uint heapSize = Profiler.usedHeapSize;
		Debug.Log ("HEAP SIZE = " + heapSize.ToString ());
		
		yield return new WaitForSeconds(0.15f);
		
		// Yielding the unload operation makes the coroutine resume only after
		// Resources.UnloadUnusedAssets has finished.
		yield return Resources.UnloadUnusedAssets();
		
		bytesBefore = GC.GetTotalMemory(false);
		bytesAfter = GC.GetTotalMemory(false);
		Debug.Log("Before :" + bytesBefore.ToString() + " After:" + bytesAfter.ToString());

		yield return new WaitForSeconds(0.25f);

		heapSize = Profiler.usedHeapSize;
		Debug.Log ("HEAP SIZE = " + heapSize.ToString ());
		
		switch (levelName) 
		{
		case "Korea_Stripped":
			SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/KoreaLoadingTransition");
			break;
		case "Abu_Dhabi":
			SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/AbuDhabiLoadingTransition");
			break;
		case "Russia_Stripped":
			SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/RussiaLoadingTransition");
			break;
		case "Florida_Short":
			SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/FloridaLoadingTransition");
			break;
		case "Bahrain":
			SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/BahrainLoadingTransition");
			break;
		case "Canada":
			SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/CanadaLoadingTransition");
			break;
		case "Japan":
			SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/JapanLoadingTransition");
			break;
		case "Hungary":
			SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/HungaryLoadingTransition");
			break;
		case "LasVegas":
			SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/LasVegasLoadingTransition");
			break;
		case "Salzburg":
			SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/SalzburgLoadingTransition");
			break;
		// Any unlisted name, including the default "GUI", loads with the generic fade transition.
		default:
			SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/SMFadeTransition");
			break;
		}
		
		Debug.Log ("Loading complete GUI");
	}

	/// <summary>
	/// The coroutine's code up to its first wait runs at once, inside this call.
	/// </summary>
	private void LoadNextScene()
	{
		StartCoroutine (LoadTheNextScene (levelName));
	}
}
