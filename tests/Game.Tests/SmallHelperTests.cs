// J18, J53, J54: the PID controllers, the string helpers and the coroutine result holder.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SmallHelperTests : World
	{
		[Fact]
		public void PidControllerAddsProportionalIntegralAndDerivative()
		{
			PID_Controller pid = new GameObject("pid").AddComponent<PID_Controller>();
			pid.Record(2f, 0.1f);
			pid.Record(1f, 0.1f);
			// 5 x 1 + 0.1 x (2 x 0.1 + 1 x 0.1) + 0.05 x (1 - 2) / 0.1
			Assert.Equal(5f + 0.03f - 0.5f, pid.GetOutput(), 4);
			// A frame with no time passing (paused) has no rate of change.
			pid.Record(1f, 0f);
			Assert.Equal(5f + 0.03f, pid.GetOutput(), 4);
		}

		[Fact]
		public void PidIntegratesOverItsWindowOfFive()
		{
			Pid pid = new Pid();
			pid.Init();
			pid.m_I_Coefficient = 1f;
			for (int i = 1; i <= 6; i++)
				pid.Record(i, 1f);
			// The sixth sample pushes out the first: 2 + 3 + 4 + 5 + 6.
			Assert.Equal(20f, pid.GetErrorIntegral(), 4);
			Assert.Equal(2f * 6f + 20f, pid.GetOutput(), 4);
			pid.m_D_Coefficient = 1f;
			pid.Record(6f, 0f);
			Assert.Equal(0f, pid.GetErrorDerivative());
		}

		[Fact]
		public void UtilStringsTrimAndEscape()
		{
			Assert.Equal("", UtilStrings.TrimSpace(null));
			Assert.Equal("a b", UtilStrings.TrimSpace("  a b \t"));
			Assert.Equal("it&apos;s &quot;x&quot;", UtilStrings.ReplaceUnsafeChars("it's \"x\""));
		}

		[Fact]
		public void CoroutineOutputIsDoneOnlyOnceSet()
		{
			MyCustomIENumeratorOutput output = new MyCustomIENumeratorOutput();
			output.SetFailed();
			Assert.True(output.Failed());
			Assert.False(output.IsDone());
			Assert.Null(output.GetOutput());
			output.SetOutput(42);
			Assert.True(output.IsDone());
			Assert.Equal(42, output.GetOutput());
		}
	}
}
