// Stand-in for the Unity 4 Image Effects' FastBloom (mobile bloom): a renderer effect, so only its
// settings are kept. The field is spelled `threshhold` as in the package.
using UnityEngine;

public class FastBloom : MonoBehaviour
{
	public float threshhold = 0.25f;
	public float intensity = 0.75f;
	public float blurSize = 1f;
}
