// Stand-in for NGUI's UITweener: a tween in a group, moving its factor from 0 to 1 (forward) or
// back over its duration while enabled.
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public int tweenGroup;
	public float duration = 1f;
	public float tweenFactor;

	bool m_forward = true;

	public void Play(bool forward)
	{
		m_forward = forward;
		enabled = true;
	}

	public void Reset()
	{
		tweenFactor = m_forward ? 0f : 1f;
	}

	void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		tweenFactor = Mathf.Clamp01(tweenFactor + (m_forward ? step : -step));
		if (tweenFactor == (m_forward ? 1f : 0f))
			enabled = false;
	}
}
