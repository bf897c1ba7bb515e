// Stand-in for NGUI's NGUITools: SetActive sets an object and all its children active or inactive.
using UnityEngine;

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
		foreach (Transform child in go.transform)
			SetActive(child.gameObject, state);
	}
}
