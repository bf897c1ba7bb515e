// Each test starts from an empty world on the stand-in host, one test at a time (the engine is static).
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public abstract class World : IDisposable
	{
		protected readonly string m_dataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

		protected World()
		{
			Host.Reset();
			Host.PersistentDataPath = m_dataFolder;
		}

		public virtual void Dispose()
		{
			Host.Reset();
			if (Directory.Exists(m_dataFolder))
				Directory.Delete(m_dataFolder, true);
		}
	}
}
