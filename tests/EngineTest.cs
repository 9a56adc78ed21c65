using System;
using System.IO;
using UnityEngine;

// The engine stand-in's state is global, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a cleared scene, a fixed random seed and its own saved-preferences file.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string prefsFile = Path.GetTempFileName();

	protected EngineTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
		Host.Clear(7);
	}

	/// <summary>What the engine printed while run ran; an exception it caught shows as "Exception: ...".</summary>
	protected static string Printed(Action run)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try { run(); }
		finally { Console.SetOut(console); }
		return printed.ToString();
	}

	public void Dispose()
	{
		Host.Clear();
		File.Delete(prefsFile);
	}
}
