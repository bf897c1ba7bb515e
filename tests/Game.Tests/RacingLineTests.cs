// J14: the racing line bake on a stadium-shaped loop.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RacingLineTests : World
	{
		const float Radius = 30f, Straight = 100f, HalfWidth = 5f;

		/// A closed spline round a stadium: up the +x straight, round the far bend, down the -x side.
		static Spline Stadium(float radius)
		{
			Spline spline = new GameObject("spline").AddComponent<Spline>();
			spline.closed = true;
			List<Vector3> nodes = new List<Vector3>();
			for (float z = -Straight / 2; z < Straight / 2; z += 10f)
				nodes.Add(new Vector3(radius, 0f, z));
			for (float a = 0f; a < 180f; a += 15f)
				nodes.Add(new Vector3(radius * Mathf.Cos(a * Mathf.Deg2Rad), 0f, Straight / 2 + radius * Mathf.Sin(a * Mathf.Deg2Rad)));
			for (float z = Straight / 2; z > -Straight / 2; z -= 10f)
				nodes.Add(new Vector3(-radius, 0f, z));
			for (float a = 180f; a < 360f; a += 15f)
				nodes.Add(new Vector3(radius * Mathf.Cos(a * Mathf.Deg2Rad), 0f, -Straight / 2 + radius * Mathf.Sin(a * Mathf.Deg2Rad)));
			foreach (Vector3 p in nodes)
			{
				Transform node = new GameObject("node").transform;
				node.parent = spline.transform;
				node.position = p;
			}
			return spline;
		}

		[Fact]
		public void BakeSamplesTheLineWithSpeedsAndWidths()
		{
			new GameObject("StartEnd").transform.position = new Vector3(Radius, 0f, 0f);
			ValtaToSplineData data = new GameObject("line").AddComponent<ValtaToSplineData>();
			data.CreateSplineData(Stadium(Radius), Stadium(Radius - HalfWidth), Stadium(Radius + HalfWidth));

			int n = data.GetLength();
			Assert.InRange(n, 370, 390);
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

			for (int i = 0; i < n; i++)
			{
				Vector3 speeds = data.GetCurvatureSpeedAndSmoothSpeed(i);
				Assert.True(speeds.z <= speeds.y);
				Assert.InRange(data.GetWidth(i).x, HalfWidth - 0.5f, HalfWidth + 0.5f);
				Assert.InRange(data.GetWidth(i).y, HalfWidth - 0.5f, HalfWidth + 0.5f);
			}

			Vector3 straight = data.GetCurvatureSpeedAndSmoothSpeed(data.GetNearestIndex(new Vector3(Radius, 0f, 0f)));
			Vector3 bend = data.GetCurvatureSpeedAndSmoothSpeed(data.GetNearestIndex(new Vector3(0f, 0f, Straight / 2 + Radius)));
			Vector3 beforeBend = data.GetCurvatureSpeedAndSmoothSpeed(data.GetNearestIndex(new Vector3(Radius, 0f, Straight / 2 - 10f)));
			Assert.True(bend.y < straight.y / 10f);
			// Ten metres before the bend the car must already be slowing for it.
			Assert.True(beforeBend.z < beforeBend.y && beforeBend.z > bend.z);
		}
	}
}
