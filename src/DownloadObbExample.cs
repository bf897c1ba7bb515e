/*
 * On Android, this component checks whether the main expansion (OBB) file is present and starts a
 * fetch if it is missing. It then runs loadLevel, which polls once a second until the main OBB
 * path appears and then loads the "GUI" screen through the scene manager, no earlier than four
 * seconds after Start. OnGUI draws a message for the current stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DownloadObbExample : MonoBehaviour
{
	/// <summary>
	/// The stage decides which message OnGUI draws; MainPathFound and None draw nothing.
	/// </summary>
	enum StageGIU 
	{
	    ExternalStorageNotAvailable,
        MainPathFound,
	    FetchingObb,
	    None
	}

    private bool loadingMainMenu = false;
	
	/// <summary>
	/// The earliest Time.time at which loadLevel may load the screen.
	/// </summary>
	private float startTime;
    private bool startScene = false;
	
    /// <summary>
    /// Makes loadLevel load the screen only once, even if the coroutine is started more than once.
    /// </summary>
    private bool downloadStarted = false;

	
	StageGIU stage;
	
	//Message UI
	void OnGUI()
	{
		GUI.contentColor = Color.black;
		switch (stage) 
		{
		case StageGIU.ExternalStorageNotAvailable:
			GUI.Label(new Rect(50, 25 , Screen.width, 60), "External storage is not available!");
			break;
        case StageGIU.MainPathFound:
			break;
        case StageGIU.FetchingObb:
			GUI.Label(new Rect(50, 25 , Screen.width, 60), "NOTE : The game needs to download over 300MB of game content. It's recommanded to use WIFI connection.");
            GUI.Label(new Rect((float)Screen.width / 2 - 40, (float) Screen.height - 50 , Screen.width, 60), "Downloading...");
            break;
		}
	}
	
	void Awake()
	{
		stage = StageGIU.None;
	}

    // Use this for initialization
    void Start () 
	{
		stage = StageGIU.None;
        // For example, Start at Time.time 2.5 gives 6.5, so the screen waits until then even when
        // the OBB is already present.
        startTime = Time.time + 4f;
        if (GooglePlayDownloader.RunningOnAndroid())
        {
	        string expPath = GooglePlayDownloader.GetExpansionFilePath();
	        // A null expansion path means external storage cannot be used, so only the message is
	        // shown and no load starts.
	        if (expPath == null) 
	        {
				stage = StageGIU.ExternalStorageNotAvailable;
	        }
	        else
	        {
                string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
                string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
                Debug.Log("Main = ..." + mainPath);
                Debug.Log("Patch = ..." + patchPath);

	            // A null main path means the main OBB is not on the device yet, so a fetch begins
	            // before polling starts.
	            if (mainPath == null) 
	            {
                    Debug.Log("Fetching obb....");
	                if(!loadingMainMenu)
	                {
	                    stage = StageGIU.FetchingObb;
                        loadingMainMenu = true;
                        GooglePlayDownloader.FetchOBB();
                        Debug.Log("Loading main menu...");
                        startScene = true;
                        StartCoroutine(loadLevel());
                    }
	            }
	            else
                {
                    if(!loadingMainMenu)
	                {
                        loadingMainMenu = true;
                        startScene = true;
                        stage = StageGIU.MainPathFound;
                        Debug.Log("Loading main menu as the obb is already downloaded...");
                        StartCoroutine(loadLevel());
                    }
	            }
	        }
        }
        else
        {
            Debug.Log("Use GooglePlayDownloader only on Android device!");
        }
    }


    protected IEnumerator loadLevel()
    {
        string expPath = GooglePlayDownloader.GetExpansionFilePath();
        string mainPath = null;
        // Checks once per second; if the file never appears, this loop never ends.
        while (mainPath == null)
        {
            yield return new WaitForSeconds(1f);
            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            Debug.Log("waiting mainPath " + mainPath);
        }
        if (!downloadStarted)
        {
            downloadStarted = true;
            // The do-while waits at least one second, even when startTime has already passed.
            do
                yield return new WaitForSeconds(1f);
            while (Time.time < startTime);

            SMGameEnvironment.Instance.SceneManager.LoadScreen("GUI", "Transitions/SMPlainTransition");
        }
    }
}
