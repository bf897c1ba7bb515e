// Stand-in for NGUI's UISlider: a 0..1 value; sliderValue is the older name of the same value.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	float m_value = 1f;

	public float value
	{
		get { return m_value; }
		set { m_value = Mathf.Clamp01(value); }
	}

	public float sliderValue
	{
		get { return value; }
		set { this.value = value; }
	}
}
