// Stand-in for the Unity Car Tutorial's Skidmarks script: AddSkidMark keeps each mark (position just
// above the ground, normal, intensity, the mark it continues) in a ring of maxMarks and returns the
// new mark's index, or -1 for a negative intensity. No mesh is built.
using UnityEngine;

public class Skidmarks : MonoBehaviour
{
	internal struct Mark
	{
		public Vector3 pos;
		public Vector3 normal;
		public float intensity;
		public int lastIndex;
	}

	public int maxMarks = 1024;
	public float groundOffset = 0.02f;

	Mark[] m_marks;
	/// How many marks have been added.
	internal int m_count;

	public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex)
	{
		if (intensity < 0f)
			return -1;
		if (m_marks == null)
			m_marks = new Mark[maxMarks];
		Mark mark;
		mark.pos = pos + normal * groundOffset;
		mark.normal = normal;
		mark.intensity = Mathf.Min(intensity, 1f);
		mark.lastIndex = lastIndex;
		m_marks[m_count % maxMarks] = mark;
		m_count++;
		return m_count - 1;
	}

	/// The mark of that index, while the ring still holds it.
	internal Mark GetMark(int index)
	{
		return m_marks[index % maxMarks];
	}
}
