// Stand-in for NGUI's UIWidget: the base of labels and sprites, with a colour whose alpha is the
// widget's alpha.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}
