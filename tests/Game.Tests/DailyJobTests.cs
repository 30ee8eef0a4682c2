/*
 * Tests drive the game through newline-separated command scripts passed to Player.Run and check
 * the text it returns, which After splits into one block per command at lines starting with "> ",
 * and Text reads an inspected "text" field from a block. FeedServer runs DailyServer.dll as a
 * child process on a loopback port and serves a day file written into its temp folder. It counts
 * requests from the "GET " lines the process prints. Successive runs of one Player share state
 * through PlayerPrefs.json in player.Data, which the tests read, seed, or edit with HourLater to
 * move the last daily check back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace Game.Tests
{
	// Jobs 13, 14, 17 and 18: the daily pack, its feed, restarts, and ads, sound, analytics and pause.
	public class DailyJobTests
	{
		// Screen points of a fresh run: today's pack is the first tile of the daily pack select, level 1 the first tile.
		const string DailyTile = "tap 765 1430";
		const string FirstLevel = "tap 192 1486";
		/// <summary>
		/// Opens the daily pack select, today's pack, then its first level, in that order, as one
		/// command block reused by Job17 and Job18.
		/// </summary>
		const string OpenDailyLevel = "tap Daily Button\n" + DailyTile + "\n" + FirstLevel;
		// The bundled 2013_02_01's first puzzle (perfect 5) solved: three drags, then a tap on the goal.
		const string SolveBundled = "drag 1331,1174 1331,893\ndrag 1331,1456 1331,1174\ndrag 486,1174 1049,1174\ntap 1331 893";
		// The feed's first puzzle, the shipped 03_634877068110023757: one drag, then a tap on the goal.
		const string SolveFeed = "drag 285,550 767,550\ntap 767 792";
		const string FeedPuzzle = "03_634877068110023757";

		[Fact]
		public void Job13_DailyPackSelectListsBundledTodayAndMonthPacksAndItPlays()
		{
			using Player player = new Player();
			string output = player.Run("alert No\ntap Daily Button\nshow\ninspect Current Date\ninspect Completion Info\n"
				+ DailyTile + "\n" + FirstLevel + "\ndrag 1331,1174 1331,893\ninspect Move Counter");
			// No feed argument is given, so the expected three pack tiles and two year titles come
			// without any server.
			Assert.Equal(3, Player.Centres(output, "Daily Pack Select/Scroll Area/Scroller/Content/Tile Area/Tile/Level Pack/Background").Count);
			Assert.Equal(2, Player.Centres(output, "Tile/Level Pack/Year Title").Count);
			// Label's day-then-year format: the bundled 2013_02_01 pack gives "1 2013".
			Assert.Equal("1 2013", Text(output, "inspect Current Date"));
			Assert.Equal("0 / 3", Text(output, "inspect Completion Info"));
			// One drag of SolveBundled's three moves gives 1 against the perfect count of 5.
			Assert.Equal("1/5", Text(output, "inspect Move Counter"));
			Assert.DoesNotContain("Exception", output);
		}

		[Fact]
		public void Job14_FeedIsFetchedAtMostHourlyAndANewDateReplacesThePack()
		{
			using FeedServer server = new FeedServer();
			using Player player = new Player();
			// Two shipped puzzles under today's date, so the completion count reads "0 / 2".
			server.Serve(DateTime.Today, FeedPuzzle, "04_634877108220047514");
			string look = "tap Daily Button\ninspect Current Date\ninspect Completion Info";

			string output = player.Run("alert No\n" + look, server.FeedArg);
			Assert.Equal(Label(DateTime.Today), Text(output, "inspect Current Date"));
			Assert.Equal("0 / 2", Text(output, "inspect Completion Info"));
			Assert.Equal(1, server.Requests);

			// A second run within the hour makes no new request, and the cached pack still shows
			// "0 / 2".
			output = player.Run(look, server.FeedArg);
			Assert.Equal("0 / 2", Text(output, "inspect Completion Info"));
			Assert.Equal(1, server.Requests);

			// With the check set two hours back, the next run fetches again, and yesterday's
			// one-puzzle file replaces the cached pack.
			HourLater(player);
			DateTime other = DateTime.Today.AddDays(-1);
			// ServeText names the file by today's date, so this overwrites today's file, and the
			// label must come from the date field inside it.
			server.Serve(other, "05_634877175070087109");
			output = player.Run(look, server.FeedArg);
			Assert.Equal(Label(other), Text(output, "inspect Current Date"));
			Assert.Equal("0 / 1", Text(output, "inspect Completion Info"));
			Assert.Equal(2, server.Requests);
		}

		[Theory]
		[InlineData("not json")]
		[InlineData("{\"date\":TODAY,\"names\":[],\"puzzles\":[]}")]
		[InlineData("{\"date\":\"TODAY\",\"puzzles\":[]}")]
		[InlineData("{\"date\":\"TODAY\",\"names\":[],\"puzzles\":\"[]\"}")]
		[InlineData(null)]
		public void Job14_BadOrFailedFeedLeavesTheBundledPack(string feed)
		{
			using FeedServer server = new FeedServer();
			using Player player = new Player();
			// Cases: non-JSON text, an unquoted date, missing names, puzzles as a string, and
			// null, which writes no day file at all.
			if (feed != null) server.ServeText(feed.Replace("TODAY", DateTime.Today.Ticks.ToString()));
			string output = player.Run("alert No\ntap Daily Button\ninspect Current Date\ninspect Completion Info", server.FeedArg);
			// The failed fetch is still one request; the bundled "1 2013" pack with three puzzles
			// stays in place.
			Assert.Equal(1, server.Requests);
			Assert.Equal("1 2013", Text(output, "inspect Current Date"));
			Assert.Equal("0 / 3", Text(output, "inspect Completion Info"));
			// Not counted as a check, so the next start asks again.
			Assert.DoesNotContain("LastDailyCheckTime", File.ReadAllText(Path.Combine(player.Data, "PlayerPrefs.json")));
		}

		[Theory]
		[InlineData("[\"03_a\",\"04_b\",\"05_c\"]", "[\"{}\",\"{}\"]", "0 / 2")]
		[InlineData("[]", "[]", "0 / 0")]
		public void Job14_DailyPackPairsNamesWithPuzzlesAndAnEmptyPackAlerts(string names, string puzzles, string count)
		{
			using FeedServer server = new FeedServer();
			using Player player = new Player();
			// Names and puzzles are raw JSON fragments: three names with two puzzles give "0 / 2",
			// so the count follows the puzzles.
			server.ServeText("{\"date\":\"" + DateTime.Today.Ticks + "\",\"names\":" + names + ",\"puzzles\":" + puzzles + "}");
			string output = player.Run("alert No\ntap Daily Button\ninspect Completion Info\n" + DailyTile, server.FeedArg);
			Assert.Equal(count, Text(output, "inspect Completion Info"));
			// The alert must appear after tapping the tile only in the empty "0 / 0" case, and
			// must be absent otherwise.
			Assert.Equal(count == "0 / 0", After(output, DailyTile).Contains("Alert: No Puzzles Available |"));
		}

		[Fact]
		public void Job17_RestartKeepsProgressTokensPromptAndDailyCache()
		{
			using Player player = new Player();
			// The inner using disposes the server, killing its process and deleting its folder,
			// before the second run.
			using (FeedServer server = new FeedServer())
			{
				server.Serve(DateTime.Today, FeedPuzzle, "04_634877108220047514");
				string first = player.Run("alert No\n" + OpenDailyLevel + "\ntap Hint Button\ntap Use Solver Button\n"
					+ SolveFeed + "\nwait 2\ninspect Move Counter", server.FeedArg);
				// The first run must show the tutorial prompt, which the second run must not show
				// again.
				Assert.Contains("Alert: Tutorial |", first);
				Assert.Equal("3/3", Text(first, "inspect Move Counter"));
			}

			// The server is gone: the cached feed, the daily progress with its puzzles, the tokens and the prompt remain.
			string output = player.Run("tap Daily Button\ninspect Current Date\ninspect Completion Info\n" + DailyTile + "\n"
				+ FirstLevel + "\nshow\ninspect Move Counter\ntap Next Button\ntap Hint Button\ninspect Solver Count");
			Assert.DoesNotContain("Alert: Tutorial", output);
			Assert.Equal(Label(DateTime.Today), Text(output, "inspect Current Date"));
			Assert.Equal("1 / 2", Text(output, "inspect Completion Info"));
			// With no server left, the four platforms on the board must come from the cached
			// puzzle data.
			Assert.Equal(4, Player.Centres(After(output, "show"), "Game/GameBoard/Platform").Count);
			// Replaying the solved puzzle starts its move counter again at 0.
			Assert.Equal("0/3", Text(output, "inspect Move Counter"));
			Assert.Equal("2", Text(output, "inspect Solver Count"));
			Assert.DoesNotContain("Exception", output);
		}

		[Fact]
		public void Job17_LegacySaveAndPurchaseKeyMoveToTheEncryptedSave()
		{
			using Player player = new Player();
			List<object> puzzles = new List<object>();
			// Builds a legacy save from Pack1's names, skipping blank lines; the number before the
			// first underscore is parsed as the perfect count.
			foreach (string name in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Pack1.txt")).Where(n => n.Length > 0))
			{
				int perfect = int.Parse(name.Split('_')[0]);
				// Only the first puzzle gets b equal to its perfect count; every later one gets
				// -1.
				puzzles.Add(new { n = name, b = puzzles.Count == 0 ? perfect : -1, p = perfect });
			}
			// The legacy save is itself a JSON string stored inside the prefs JSON, so it is
			// serialized twice.
			string saved = JsonSerializer.Serialize(new { packs = new[] { new { n = "Pack1", d = puzzles, l = false, i = 0 } } });
			string prefs = Path.Combine(player.Data, "PlayerPrefs.json");
			File.WriteAllText(prefs, JsonSerializer.Serialize(new Dictionary<string, object> { ["savedData"] = saved, ["thlum_iap_ep2"] = 1 }));

			// Pack1's first puzzle is perfect; Pack4 (third tile) was bought, so it opens and no banner is made.
			string commands = "alert No\ntap Play Button\ntap 765 1134\ninspect Status Rune\nback\ntap 765 838\nshow";
			// The first run migrates the legacy keys; the second proves the game still reads
			// progress and the purchase without them.
			for (int run = 0; run < 2; run++)
			{
				string output = player.Run(commands);
				Assert.Contains("m_Index: 2", After(output, "inspect Status Rune"));
				Assert.DoesNotContain("Alert:", After(output, "tap 765 838"));
				Assert.Contains("Level Select/Scroll Area/Scroller/Content/Title [", output);
				Assert.DoesNotContain("MoPub: createBanner", output);
				string text = File.ReadAllText(prefs);
				// After each run, both legacy keys must be gone from the prefs file.
				Assert.DoesNotContain("savedData", text);
				Assert.DoesNotContain("thlum_iap_ep2", text);
			}
		}

		[Fact]
		public void Job18_BannerNoticeSoundsAnalyticsAndPause()
		{
			using Player player = new Player();
			string output = player.Run("alert No\nshow\npause\nresume\n" + OpenDailyLevel + "\ninspect Victory\n"
				+ SolveBundled + "\ninspect Victory\nshow");
			// The empty command matches the first split block, the text printed before any
			// command.
			string start = After(output, "");
			Assert.Contains("MoPub: createBanner", start);
			Assert.Contains("Flurry: onStartSession", start);
			// Without a FeedArg, startup must print exactly one "Connection refused", and resume
			// must print another.
			Assert.Single(Regex.Matches(start, "Connection refused"));
			Assert.Contains("Banner Area [0 0 1536 189]", After(output, "show"));
			// Before any level is won, the first show has the banner but no Remove Ads Notice.
			Assert.DoesNotContain("Remove Ads Notice", After(output, "show"));

			string pause = After(output, "pause");
			Assert.Contains("IAB: stopBillingService", pause);
			Assert.Contains("Flurry: onEndSession", pause);
			string resume = After(output, "resume");
			Assert.Contains("IAB: init", resume);
			Assert.Contains("Flurry: onStartSession", resume);
			Assert.Contains("Connection refused", resume);

			Assert.Contains("Flurry: logEvent m_Main_DailyPuzzles", output);
			// The first Victory inspection comes before SolveBundled, and n = 1 picks the one
			// after it.
			Assert.Contains("isPlaying: False", After(output, "inspect Victory"));
			Assert.Contains("isPlaying: True", After(output, "inspect Victory", 1));
			string end = After(output, "show", 1);
			Assert.Contains("Game/Completion Window/Completion Container/Title [", end);
			Assert.Contains("Remove Ads Notice [", end);
			// The board tile starts at y 189, the bottom edge of the banner area checked above.
			Assert.Contains("Game/GameBoard/Tile [64 189 ", end);
		}

		// What the n-th command starting with the text printed (the empty text's first block is the start).
		static string After(string output, string command, int n = 0)
		{
			// Matching is by prefix; blocks keep their command text at the start, and ElementAt
			// throws if fewer than n + 1 blocks match.
			return Regex.Split(output, @"^> ", RegexOptions.Multiline).Where(b => b.StartsWith(command)).ElementAt(n);
		}

		// The text an `inspect` command shows.
		static string Text(string output, string inspect)
		{
			// Takes the first four-space-indented text line in the block; with no match, the group
			// value is an empty string.
			return Regex.Match(After(output, inspect), "^    text: \"(.*)\"", RegexOptions.Multiline).Groups[1].Value;
		}

		static string Label(DateTime day)
		{
			return day.Day + " " + day.Year;
		}

		// Two hours pass: the last daily check is set back, as the clock would.
		static void HourLater(Player player)
		{
			string prefs = Path.Combine(player.Data, "PlayerPrefs.json");
			JsonObject json = JsonNode.Parse(File.ReadAllText(prefs)).AsObject();
			// The check time is stored as a ticks string; two hours back is past the hourly limit.
			json["LastDailyCheckTime"] = DateTime.Now.AddHours(-2).Ticks.ToString();
			File.WriteAllText(prefs, json.ToJsonString());
		}
	}

	// The replacement daily server (DailyServer.dll) on a free local port, serving today's day file from a temp folder.
	sealed class FeedServer : IDisposable
	{
		readonly string folder = Directory.CreateTempSubdirectory("daily-feed-").FullName;
		readonly Process process;
		readonly Task reader;
		readonly List<string> lines = new List<string>();
		public readonly string FeedArg;

		public FeedServer()
		{
			// Port 0 lets the system pick a free port; the probe is stopped so the child process
			// can bind that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			FeedArg = "DailyContentLoader.feedUrl=http://127.0.0.1:" + port + "/Gravitron/Game/Today";
			ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
			start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "DailyServer.dll"));
			start.ArgumentList.Add(port.ToString());
			start.ArgumentList.Add(folder);
			process = Process.Start(start);
			// Waits up to 30 seconds for a first output line containing "listening"; a null line
			// means the process closed its output.
			Task<string> listening = process.StandardOutput.ReadLineAsync();
			if (!listening.Wait(30000) || listening.Result == null || !listening.Result.Contains("listening"))
			{
				// Kills the process and deletes the folder before the constructor throws.
				Dispose();
				throw new TimeoutException("DailyServer did not start");
			}
			// Drains the remaining output in the background, under the same lock Requests uses.
			reader = Task.Run(() =>
			{
				string line;
				while ((line = process.StandardOutput.ReadLine()) != null)
					lock (lines) lines.Add(line);
			});
		}

		// The requests answered so far.
		public int Requests { get { lock (lines) return lines.Count(l => l.StartsWith("GET ")); } }

		public void ServeText(string text)
		{
			// Each call overwrites the file named by today's local date in yyyy_MM_dd, whatever
			// date the text holds.
			File.WriteAllText(Path.Combine(folder, DateTime.Now.ToString("yyyy_MM_dd", CultureInfo.InvariantCulture) + ".txt"), text);
		}

		// A day file as DailyBundler writes it, holding shipped puzzles under new names (no resource has them).
		public void Serve(DateTime date, params string[] shipped)
		{
			// Keeps each shipped prefix and appends the date's ticks plus the index: e.g. "03_" +
			// ticks, then "04_" + (ticks + 1).
			string[] names = shipped.Select((n, i) => n.Split('_')[0] + "_" + (date.Ticks + i)).ToArray();
			string[] puzzles = shipped.Select(n => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", n + ".txt"))).ToArray();
			// The date is serialized as a quoted ticks string, the form the bad-feed cases test
			// against.
			ServeText(JsonSerializer.Serialize(new { date = date.Ticks.ToString(), names, puzzles }));
		}

		public void Dispose()
		{
			// Waits up to 10 seconds for the exit, then deletes the folder and everything in it.
			if (!process.HasExited) process.Kill();
			process.WaitForExit(10000);
			Directory.Delete(folder, true);
		}
	}
}
