using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts on a fresh engine: no objects, no saved progress, time at zero.
public abstract class EngineTest : IDisposable
{
	protected EngineTest()
	{
		EngineHost.Reset();
		System.IO.Directory.CreateDirectory(EngineHost.PersistentDataPath);
		PlayerPrefs.Save();
	}

	public void Dispose()
	{
		EngineHost.Reset();
	}
}
