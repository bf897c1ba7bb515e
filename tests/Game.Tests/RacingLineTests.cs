// J14: the racing line bake on a loop like the example track's, with tighter bends.
using System.Reflection;
using UnityEngine;
using Xunit;
using Track = Race.Track;

namespace Game.Tests
{
	public class RacingLineTests : World
	{
		const float Radius = 40f;

		[Fact]
		public void BakeSamplesTheLineWithSpeedsAndWidths()
		{
			new GameObject("StartEnd").transform.position = new Vector3(Radius, 0f, 0f);
			ValtaToSplineData data = new GameObject("line").AddComponent<ValtaToSplineData>();
			data.CreateSplineData(Track.Stadium("centre", Radius), Track.Stadium("left", Radius - Track.HalfWidth), Track.Stadium("right", Radius + Track.HalfWidth));

			// Two straights and a circle of points about a metre apart.
			int n = data.GetLength();
			Assert.InRange(n, 540, 560);
			Assert.Equal(n, data.m_racingLineOrientation.Count);
			Assert.Equal(n, data.m_racingLineCurvatureSpeedSmoothSpeed.Count);
			Assert.Equal(n, data.m_racingLineWidth.Count);
			Assert.True(Vector3.Distance(data.GetPosition(0), new Vector3(Radius, 0f, 0f)) < 0.5f);
			// About a metre apart, but where the sampling wraps past the spline's end.
			int seams = 0;
			for (int i = 1; i < n; i++)
			{
				float step = Vector3.Distance(data.GetPosition(i - 1), data.GetPosition(i));
				Assert.InRange(step, 0.9f, 2.1f);
				if (step > 1.1f)
					seams++;
			}
			Assert.True(seams <= 1);

			float slowest = float.MaxValue;
			for (int i = 0; i < n; i++)
			{
				Vector3 speeds = data.GetCurvatureSpeedAndSmoothSpeed(i);
				Assert.True(speeds.z <= speeds.y);
				slowest = Mathf.Min(slowest, speeds.y);
				Assert.InRange(data.GetWidth(i).x, Track.HalfWidth - 0.5f, Track.HalfWidth + 0.5f);
				Assert.InRange(data.GetWidth(i).y, Track.HalfWidth - 0.5f, Track.HalfWidth + 0.5f);
			}

			Vector3 straight = data.GetCurvatureSpeedAndSmoothSpeed(data.GetNearestIndex(new Vector3(Radius, 0f, 0f)));
			Vector3 bend = data.GetCurvatureSpeedAndSmoothSpeed(data.GetNearestIndex(new Vector3(0f, 0f, Track.Straight / 2 + Radius)));
			Vector3 beforeBend = data.GetCurvatureSpeedAndSmoothSpeed(data.GetNearestIndex(new Vector3(Radius, 0f, Track.Straight / 2 - 10f)));
			Assert.True(bend.y < straight.y / 10f);
			// The rule: on the bend the curvature is 1 / R and the target speed sqrt(g x grip x R).
			float grip = (float)typeof(ValtaToSplineData).GetField("grip_Coeff", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(data);
			Assert.InRange(Mathf.Abs(bend.x), 0.98f / Radius, 1.02f / Radius);
			Assert.InRange(bend.y, 0.99f * Mathf.Sqrt(9.81f * grip * Radius), 1.01f * Mathf.Sqrt(9.81f * grip * Radius));
			// Ten metres before the bend the car must already be slowing for it.
			Assert.True(beforeBend.z < beforeBend.y && beforeBend.z > slowest);
		}
	}
}
