/*
 * Waits three seconds as a coroutine, then starts loading the next scene by build index and
 * destroys itself.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class Splash : MonoBehaviour
{
    public virtual IEnumerator Start()
    {
        Debug.Log("Pause Splash");
        yield return new WaitForSeconds(3f);
        Application.LoadLevelAsync(Application.loadedLevel + 1);
        Debug.Log("Loading new screen");
        // Runs without waiting for the asynchronous load to finish.
        UnityEngine.Object.Destroy(gameObject);
    }
}
