// Stand-in for the SuperSplines Spline component: a smooth (Catmull-Rom) curve through the
// object's child transforms in order, closed back to the first when `closed` is set, and
// parameterised by arc length from 0 to 1.
using System.Collections.Generic;
using UnityEngine;

public class Spline : MonoBehaviour
{
	public bool closed;

	const int Samples = 32;

	List<Vector3> m_nodes;
	float[] m_lengths;

	/// Reads the child transforms again and rebuilds the arc-length table.
	public void UpdateSpline()
	{
		m_nodes = new List<Vector3>();
		foreach (Transform child in transform)
			m_nodes.Add(child.position);
		int count = SegmentCount() * Samples;
		m_lengths = new float[count + 1];
		Vector3 last = Point(0f);
		for (int i = 1; i <= count; i++)
		{
			Vector3 p = Point((float)i / Samples);
			m_lengths[i] = m_lengths[i - 1] + Vector3.Distance(last, p);
			last = p;
		}
	}

	public Vector3 GetPositionOnSpline(float param)
	{
		return Point(SegmentParam(param));
	}

	public Quaternion GetOrientationOnSpline(float param)
	{
		return Quaternion.LookRotation(Tangent(SegmentParam(param)), Vector3.up);
	}

	public float ConvertDistanceToNormalizedParameter(float param)
	{
		Built();
		return param / m_lengths[m_lengths.Length - 1];
	}

	/// Scans start..end in steps of `step` for the parameter nearest `point`, then halves the step
	/// `iterations` times around the best one.
	public float GetClosestPointParam(Vector3 point, int iterations, float start = 0f, float end = 1f, float step = 0.01f)
	{
		float best = start;
		float bestDist = float.MaxValue;
		for (float t = start; t <= end; t += step)
		{
			float d = (GetPositionOnSpline(t) - point).sqrMagnitude;
			if (d < bestDist)
			{
				bestDist = d;
				best = t;
			}
		}
		for (int i = 0; i < iterations; i++)
		{
			step *= 0.5f;
			float centre = best;
			for (int side = -1; side <= 1; side += 2)
			{
				float t = Mathf.Clamp(centre + side * step, start, end);
				float d = (GetPositionOnSpline(t) - point).sqrMagnitude;
				if (d < bestDist)
				{
					bestDist = d;
					best = t;
				}
			}
		}
		return best;
	}

	void Built()
	{
		if (m_lengths == null)
			UpdateSpline();
	}

	int SegmentCount()
	{
		return closed ? m_nodes.Count : m_nodes.Count - 1;
	}

	// From the arc-length parameter to segment index plus the fraction along that segment.
	float SegmentParam(float param)
	{
		Built();
		param = closed ? Mathf.Repeat(param, 1f) : Mathf.Clamp01(param);
		float dist = param * m_lengths[m_lengths.Length - 1];
		int lo = 0, hi = m_lengths.Length - 1;
		while (hi - lo > 1)
		{
			int mid = (lo + hi) / 2;
			if (m_lengths[mid] <= dist)
				lo = mid;
			else
				hi = mid;
		}
		float span = m_lengths[hi] - m_lengths[lo];
		float f = span > 0f ? (dist - m_lengths[lo]) / span : 0f;
		return (lo + f) / Samples;
	}

	Vector3 Node(int i)
	{
		int n = m_nodes.Count;
		return closed ? m_nodes[((i % n) + n) % n] : m_nodes[Mathf.Clamp(i, 0, n - 1)];
	}

	void Controls(float s, out Vector3 p0, out Vector3 p1, out Vector3 p2, out Vector3 p3, out float u)
	{
		int seg = Mathf.Min(Mathf.FloorToInt(s), SegmentCount() - 1);
		u = s - seg;
		p0 = Node(seg - 1);
		p1 = Node(seg);
		p2 = Node(seg + 1);
		p3 = Node(seg + 2);
	}

	Vector3 Point(float s)
	{
		Vector3 p0, p1, p2, p3;
		float u;
		Controls(s, out p0, out p1, out p2, out p3, out u);
		return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
	}

	Vector3 Tangent(float s)
	{
		Vector3 p0, p1, p2, p3;
		float u;
		Controls(s, out p0, out p1, out p2, out p3, out u);
		return 0.5f * ((p2 - p0) + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (2f * u) + (3f * p1 - p0 - 3f * p2 + p3) * (3f * u * u));
	}
}
