/*
 * Caches every Renderer on theObject and its active children at Start, then hides them all on
 * trigger enter and shows them again on trigger exit.
 */
using UnityEngine;

public class DisableObjects : MonoBehaviour 
{
	
	public GameObject theObject;
	private Renderer[] renders;
		
	void Start()
	{
		// Includes renderers on theObject itself.
		Component[] rendererComponents = theObject.transform.GetComponentsInChildren(typeof(Renderer));
		renders = new Renderer[rendererComponents.Length];
		
		for (int i = 0; i < rendererComponents.Length; i++){
			renders[i] = rendererComponents[i] as Renderer;
		}
		
		if (renders == null)
		{
			renders = new Renderer[0];
		}
	}
	
	void OnTriggerEnter()
	{
		foreach (Renderer r in renders)
		{
			r.enabled = false;
		}
	}
	
	void OnTriggerExit()
	{
		foreach (Renderer r in renders)
		{
			r.enabled = true;
		}
	}
}
