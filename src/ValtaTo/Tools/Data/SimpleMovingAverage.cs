using System.Collections.Generic;

namespace ValtaTo.Tools.Data
{
	/// <summary>
	/// The plain mean of the last numSamples samples; before that many have come, the mean of
	/// those there are, and 0 with none.
	/// </summary>
	public class SimpleMovingAverage : IMovingAverage
	{
		private readonly int m_numSamples;
		private readonly Queue<float> m_samples = new Queue<float>();

		public SimpleMovingAverage(int numSamples)
		{
			m_numSamples = numSamples;
		}

		public float Average
		{
			get
			{
				if (m_samples.Count == 0)
				{
					return 0f;
				}
				float sum = 0f;
				foreach (float sample in m_samples)
				{
					sum += sample;
				}
				return sum / m_samples.Count;
			}
		}

		public void AddSample(float val)
		{
			m_samples.Enqueue(val);
			if (m_samples.Count > m_numSamples)
			{
				m_samples.Dequeue();
			}
		}

		public void ClearSamples()
		{
			m_samples.Clear();
		}
	}
}
