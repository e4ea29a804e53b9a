// Test helper: boots the example host on a fresh persistent folder and fails on any logged exception.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class World : IDisposable
{
	public readonly string folder = Path.Combine(Path.GetTempPath(), "world-" + Guid.NewGuid().ToString("N"));

	public World()
	{
		Directory.CreateDirectory(folder);
		Engine.echo = false;
	}

	// Starts the program as the README does; a second Boot on the same folder is a restart.
	public World Boot()
	{
		Host.Boot(folder);
		return this;
	}

	public string Run(params string[] commands)
	{
		string output = string.Empty;
		foreach (string c in commands) { output += Host.Run(c); Engine.Step(); }
		return output;
	}

	public void Frames(int n) { Engine.Step(n); }

	public void Dispose()
	{
		try { Assert.Empty(Engine.exceptions); }
		finally { try { Directory.Delete(folder, true); } catch (IOException) { } }
	}
}
