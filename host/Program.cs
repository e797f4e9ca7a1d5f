// The host's start: `dotnet run --project host [-- --scene NAME]`. Typed commands come one a line
// on standard input; frames run at real time between them. End of input, `quit` or the game's
// Application.Quit ends it.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "Splash";
		for (int i = 0; i + 1 < args.Length; i++)
			if (args[i] == "--scene") scene = args[i + 1];
		Shell.Start(scene);

		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		Stopwatch clock = Stopwatch.StartNew();
		double next = 0;
		while (!Engine.QuitRequested)
		{
			if (!Shell.Waiting)
			{
				string line;
				if (lines.TryTake(out line)) Console.Write(Shell.Do(line));
				else if (lines.IsCompleted) break;
			}
			Shell.Frame();
			next += Shell.FrameTime * 1000;
			int sleep = (int)(next - clock.Elapsed.TotalMilliseconds);
			if (sleep > 0) Thread.Sleep(sleep);
		}
		Console.Out.Flush();
		return 0;
	}
}
