namespace ValtaTo.Tools.Data
{
	/// <summary>
	/// Smooths a stream of samples: Average is taken over the samples added so far.
	/// </summary>
	public interface IMovingAverage
	{
		float Average { get; }

		void AddSample(float val);

		void ClearSamples();
	}
}
