// The program's start: `dotnet run --project example [-- --data DIR]`, then one command a line on
// standard input (Host.Usage); a frame runs between commands and the program stops at end of input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		int i = Array.IndexOf(args, "--data");
		string dir = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("GAME_DATA") ?? "save";
		Directory.CreateDirectory(dir);
		Host.Boot(Path.GetFullPath(dir));
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			string output = Host.Run(line);
			if (output.Length > 0) Console.WriteLine(output);
			Engine.Step();
		}
		Engine.Quit();
	}
}
