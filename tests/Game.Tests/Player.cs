using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Game.Tests
{
	// Plays the game in the Player, a child process per run (so the game's static state starts fresh),
	// with its own data folder; runs with the same object share the data folder, as a restart does.
	public sealed class Player : IDisposable
	{
		public const string ClosedFeed = "DailyContentLoader.feedUrl=http://127.0.0.1:9/Gravitron/Game/Today";
		public readonly string Data = Directory.CreateTempSubdirectory("game-data-").FullName;
		public string WorkingDirectory = AppContext.BaseDirectory;

		// Starts the Player with the arguments, types the commands and returns everything it printed.
		// Unless a run names its own feed, the daily feed points at a closed local port.
		public string Run(string commands, params string[] args)
		{
			ProcessStartInfo start = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				WorkingDirectory = WorkingDirectory,
			};
			start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
			start.ArgumentList.Add("--data");
			start.ArgumentList.Add(Data);
			if (!args.Any(a => a.StartsWith("DailyContentLoader.feedUrl="))) start.ArgumentList.Add(ClosedFeed);
			foreach (string arg in args) start.ArgumentList.Add(arg);
			using Process process = Process.Start(start);
			var output = process.StandardOutput.ReadToEndAsync();
			var errors = process.StandardError.ReadToEndAsync();
			process.StandardInput.Write(commands + "\nquit\n");
			process.StandardInput.Close();
			if (!process.WaitForExit(180000))
			{
				process.Kill(true);
				throw new TimeoutException("Player did not finish: " + output.Result);
			}
			return output.Result + errors.Result;
		}

		// The screen centres, in `show` order, of the objects whose path ends with the given text.
		public static List<string> Centres(string output, string pathEnd)
		{
			List<string> centres = new List<string>();
			foreach (Match m in Regex.Matches(output, @"^(.*) \[(-?\d+) (-?\d+) (\d+) (\d+)\]\r?$", RegexOptions.Multiline))
			{
				if (!m.Groups[1].Value.EndsWith(pathEnd)) continue;
				float x = float.Parse(m.Groups[2].Value) + float.Parse(m.Groups[4].Value) / 2;
				float y = float.Parse(m.Groups[3].Value) + float.Parse(m.Groups[5].Value) / 2;
				centres.Add(string.Format(CultureInfo.InvariantCulture, "{0:0} {1:0}", x, y));
			}
			return centres;
		}

		public void Dispose()
		{
			Directory.Delete(Data, true);
		}
	}
}
