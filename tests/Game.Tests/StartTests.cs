// J1: the start, as the example's scenes hold it.
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests : World
	{
		/// <summary>
		/// Console output is captured into m_log so the tests can search the splash logs; the
		/// original writer is put back in Dispose.
		/// </summary>
		readonly StringWriter m_log = new StringWriter();
		readonly TextWriter m_out = Console.Out;

		public StartTests()
		{
			Console.SetOut(m_log);
			Race.Scenes.Register();
			Host.Start();
		}

		public override void Dispose()
		{
			Console.SetOut(m_out);
			base.Dispose();
		}

		[Fact]
		public void SplashLoadsTheMenuAfterThreeSeconds()
		{
			// At 2.9 s the splash scene is still loaded; the next 0.2 s crosses the three-second
			// mark.
			Host.Run(2.9f);
			Assert.Equal(0, Application.loadedLevel);
			Assert.Contains("Pause Splash", m_log.ToString());
			Assert.DoesNotContain("Loading new screen", m_log.ToString());

			Host.Run(0.2f);
			Assert.Equal(1, Application.loadedLevel);
			Assert.Equal("GUI", Application.loadedLevelName);
			Assert.Contains("Loading new screen", m_log.ToString());
			Assert.Null(GameObject.Find("Splash"));
		}

		[Fact]
		public void SplashWaitsOnScaledTime()
		{
			// At half time scale, 5.8 s of running is 2.9 s of game time and 6.2 s is 3.1 s. That
			// is why the menu appears only after the second run.
			Time.timeScale = 0.5f;
			Host.Run(5.8f);
			Assert.Equal(0, Application.loadedLevel);
			Host.Run(0.4f);
			Assert.Equal(1, Application.loadedLevel);
		}
	}
}
