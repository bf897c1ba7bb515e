// Stand-in for NGUI's UIPanel: the panel that holds widgets, with its own alpha.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
}
