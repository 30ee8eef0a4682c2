/*
 * Checks the designer tools (cleaner, sorter, separator, daily bundler, session report) by running
 * each as a scene in a Player child process, with a project folder under the Player's data folder
 * as the working directory. Each test puts puzzles copied from the game's Resources into an
 * Assets/ tree, runs the tool, then reads the moved or written files and the printed log.
 * AssertSolvesInItsMoveCount replays a puzzle's stored solution move by move, and the generator
 * test and the shipped-puzzle test share it. The generator test runs the game inside the test
 * process instead, so it saves and restores the static state it changes.
 */
using System;
using System.IO;
using System.Linq;
using Engines.Gravitron;
using Xunit;

namespace Game.Tests
{
	// The designer tools, each a scene run in a project folder that holds an Assets/ tree.
	public class ToolJobTests
	{
		/// <summary>
		/// Relative root of the generator's folders; each tool test creates only the subfolders its
		/// tool reads or writes.
		/// </summary>
		const string Generated = "Assets/GeneratedPuzzles/";
		/// <summary>
		/// Source of the shipped puzzle files that Put copies into a project.
		/// </summary>
		static readonly string GameResources = Path.Combine(AppContext.BaseDirectory, "Resources");

		// A fresh project folder for the player's runs, with the given folders under Assets/.
		static string Project(Player player, params string[] folders)
		{
			// Setting the working directory here makes every later Run of this player resolve the
			// tools' Assets/ paths inside this folder, which is deleted with Data when the player
			// is disposed.
			player.WorkingDirectory = Path.Combine(player.Data, "Project");
			foreach (string folder in folders) Directory.CreateDirectory(Path.Combine(player.WorkingDirectory, folder));
			return player.WorkingDirectory;
		}

		// Copies a puzzle of the game's Resources into the project folder, under its own or another name.
		static void Put(string project, string folder, string puzzle, string name = null)
		{
			// File.Copy throws if the target exists, so each puzzle name can be put only once per
			// folder.
			File.Copy(Path.Combine(GameResources, puzzle + ".txt"), Path.Combine(project, folder, (name ?? puzzle) + ".txt"));
		}

		/// <summary>
		/// Sorted names without extensions, so tests can compare folder contents as ordered arrays
		/// and a ".txt.meta" file shows up as "name.txt".
		/// </summary>
		internal static string[] Names(string project, string folder)
		{
			return Directory.GetFiles(Path.Combine(project, folder)).Select(Path.GetFileNameWithoutExtension).OrderBy(n => n).ToArray();
		}

		/// <summary>
		/// Lines sorted, so the asserts do not depend on the order the tool wrote them in.
		/// </summary>
		static string[] Lines(string project, string file)
		{
			return File.ReadAllLines(Path.Combine(project, file)).OrderBy(n => n).ToArray();
		}

		// The puzzle file's stored solution has as many moves as its name says, each one legal, and wins.
		internal static void AssertSolvesInItsMoveCount(string file)
		{
			AssertSolvesInItsMoveCount(File.ReadAllText(file), Path.GetFileName(file));
		}

		/// <summary>
		/// The move count comes from the name's prefix before the first underscore, e.g.
		/// "09_634877362250197975" must store 9 moves.
		/// </summary>
		internal static void AssertSolvesInItsMoveCount(string json, string file)
		{
			EngineBoard board = new EngineBoard();
			board.Load(json, false);
			Assert.Equal(int.Parse(file.Split('_')[0]), board.solution.Count);
			// Loops over an array copy of the solution while each move is applied to the same
			// board.
			foreach (EngineMove move in board.solution.ToArray())
			{
				EnginePawnMove step = move as EnginePawnMove;
				EnginePlatformMove slide = move as EnginePlatformMove;
				if (step != null)
				{
					// A pawn step is legal only onto a platform one row or one column away,
					// checked against where the pawn stands before the move.
					EnginePlatform from = board.PlayersPlatform, to = board.platforms[step.toIndex];
					Assert.Equal(1, Math.Abs(from.row - to.row) + Math.Abs(from.column - to.column));
				}
				else
				{
					EnginePlatform p = board.platforms[slide.index];
					// range holds the platform's slide limits: [0] and [1] bound the column when
					// it stays in its row, [2] and [3] bound the row when it stays in its column;
					// any other target fails with the move in the message.
					Assert.True(p.row == slide.toRow ? slide.toColumn >= p.range[0] && slide.toColumn <= p.range[1]
						: p.column == slide.toColumn && slide.toRow >= p.range[2] && slide.toRow <= p.range[3], file + ": illegal " + slide);
				}
				move.ExecuteMove(board);
			}
			// After the last move the pawn must be on the goal's platform, or the solution does
			// not win.
			Assert.Equal(board.goal.platformIndex, board.player.platformIndex);
		}

		[Fact]
		public void Job25_CleanerCleansEachOriginalWithoutCleanCopyAndItsSolutionReplays()
		{
			using Player player = new Player();
			// Originals go in Original; the cleaner writes results into SmartClean under the same
			// name.
			string project = Project(player, Generated + "Original", Generated + "SmartClean");
			// Cleaning removes a platform of both, so their old solutions point at the wrong platforms.
			Put(project, Generated + "Original", "09_634877362250197975");
			Put(project, Generated + "Original", "09_634877402360221732");
			Put(project, Generated + "Original", "05_634877175070087109");
			// A puzzle that already has a clean copy must be left alone, so its placeholder text
			// must survive the run.
			File.WriteAllText(Path.Combine(project, Generated + "SmartClean/05_634877175070087109.txt"), "kept");
			File.WriteAllText(Path.Combine(project, Generated + "Original/09_634877362250197975.txt.meta"), ""); // Unity's metadata file is no puzzle

			// No commands: the scene does its work on start, and Run then types only quit.
			string output = player.Run("", "PuzzleCleaner");

			Assert.Contains("Completed Cleaning Process", output);
			Assert.Equal("kept", File.ReadAllText(Path.Combine(project, Generated + "SmartClean/05_634877175070087109.txt")));
			foreach (string name in new[] { "09_634877362250197975", "09_634877402360221732" })
			{
				string clean = Path.Combine(project, Generated + "SmartClean", name + ".txt");
				EngineBoard original = new EngineBoard(), cleaned = new EngineBoard();
				original.Load(File.ReadAllText(Path.Combine(project, Generated + "Original", name + ".txt")), false);
				cleaned.Load(File.ReadAllText(clean), false);
				// Cleaning must drop at least one platform, and the cleaned file's rewritten
				// solution must still replay legally in its named count.
				Assert.True(cleaned.platforms.Length < original.platforms.Length);
				AssertSolvesInItsMoveCount(clean);
			}
		}

		[Fact]
		public void Job26_SorterMovesListedPuzzlesToKeepAndKillAndSkipsMissingFiles()
		{
			using Player player = new Player();
			// Each of the three puzzles lives in two places, Original and SmartClean/Resources,
			// and the sorter moves both copies to the Keep or Kill mirror of that folder.
			string project = Project(player, Generated + "Original", Generated + "SmartClean/Resources", Generated + "Keep/Original",
				Generated + "Keep/SmartClean/Resources", Generated + "Kill/Original", Generated + "Kill/SmartClean", "Assets/Lists/Resources");
			foreach (string name in new[] { "05_634877175070087109", "06_634877228550118785", "07_634877268660142542" })
			{
				Put(project, Generated + "Original", name);
				Put(project, Generated + "SmartClean/Resources", name);
			}
			// With this original gone, 06 can move to Keep only from SmartClean, which checks that
			// one failed copy does not stop the other.
			File.Delete(Path.Combine(project, Generated + "Original/06_634877228550118785.txt"));
			// The keep list ends its first line as Windows does.
			File.WriteAllText(Path.Combine(project, "Assets/Lists/Resources/KeepList.txt"), "05_634877175070087109\r\n06_634877228550118785\n09_1");
			File.WriteAllText(Path.Combine(project, "Assets/Lists/Resources/KillList.txt"), "07_634877268660142542");

			string output = player.Run("", "PuzzleSorter", "PuzzleSorter.keepList=KeepList", "PuzzleSorter.killList=KillList");

			// 05 must be found despite its "\r\n" line end, and 06 appears only in the SmartClean
			// half because its original was deleted.
			Assert.Equal(new[] { "05_634877175070087109" }, Names(project, Generated + "Keep/Original"));
			Assert.Equal(new[] { "05_634877175070087109", "06_634877228550118785" }, Names(project, Generated + "Keep/SmartClean/Resources"));
			Assert.Equal(new[] { "07_634877268660142542" }, Names(project, Generated + "Kill/Original"));
			Assert.Equal(new[] { "07_634877268660142542" }, Names(project, Generated + "Kill/SmartClean"));
			Assert.Empty(Names(project, Generated + "Original"));
			Assert.Empty(Names(project, Generated + "SmartClean/Resources"));
			// The missing original and both copies of the unknown name are logged; the rest still moved.
			Assert.Single(output.Split('\n'), l => l.Trim() == "Error moving: 06_634877228550118785");
			// 09_1 has no file in either folder, so its error is printed once per folder.
			Assert.Equal(2, output.Split('\n').Count(l => l.Trim() == "Error moving: 09_1"));
			Assert.Contains("Moved Kills Successfully", output);
		}

		[Fact]
		public void Job27_SeparatorWritesApprovedListAndPackListsByMoveCount()
		{
			using Player player = new Player();
			// SmartClean/Resources feeds the per-move-count test lists, Keep/SmartClean/Resources
			// feeds Approved.txt.
			string project = Project(player, Generated + "SmartClean/Resources", Generated + "Keep/SmartClean/Resources", "Assets/LevelPacks/Resources");
			string[] puzzles = { "04_634877108220047514", "05_634877175070087109", "06_634877228550118785", "07_634877268660142542",
				"08_634877322140174218", "09_634877362250197975", "10_634877388990213813", "12_634877482580269246" };
			foreach (string name in puzzles) Put(project, Generated + "SmartClean/Resources", name);
			// A puzzle copy named "notes" has no move-count prefix, so the separator must log it
			// and go on.
			Put(project, Generated + "SmartClean/Resources", "05_634877175070087109", "notes");
			Put(project, Generated + "Keep/SmartClean/Resources", "05_634877201810102947");
			Put(project, Generated + "Keep/SmartClean/Resources", "11_634877442470245489");
			// Unity's metadata files beside puzzles are no puzzles.
			File.WriteAllText(Path.Combine(project, Generated + "SmartClean/Resources/05_634877175070087109.txt.meta"), "");
			File.WriteAllText(Path.Combine(project, Generated + "Keep/SmartClean/Resources/11_634877442470245489.txt.meta"), "");

			string output = player.Run("", "PackSeparator");

			// Only the kept puzzles are approved, and the kept 11-move puzzle stays out of
			// Test_10_Plus.
			Assert.Equal(new[] { "05_634877201810102947", "11_634877442470245489" }, Lines(project, "Assets/LevelPacks/Resources/Approved.txt"));
			// puzzles[moves - 4] is the one puzzle with that count, e.g. moves 5 -> index 1,
			// "05_634877175070087109"; the 4-move puzzle is not checked.
			for (int moves = 5; moves <= 9; moves++)
				Assert.Equal(new[] { puzzles[moves - 4] }, Lines(project, "Assets/LevelPacks/Resources/Test_" + moves + ".txt"));
			Assert.Equal(new[] { "10_634877388990213813", "12_634877482580269246" }, Lines(project, "Assets/LevelPacks/Resources/Test_10_Plus.txt"));
			Assert.Contains("Couldn't obtain moves: notes", output);
		}

		// Keep folders with `count` puzzles of each move count 5 to 10 (copies under new names), as DailyBundler takes them.
		static string KeptPuzzles(Player player, int count)
		{
			string project = Project(player, Generated + "Keep/Original", Generated + "Keep/SmartClean/Resources");
			string[] puzzles = { "05_634877175070087109", "06_634877228550118785", "07_634877268660142542",
				"08_634877322140174218", "09_634877362250197975", "10_634877388990213813" };
			foreach (string puzzle in puzzles)
				for (int i = 0; i < count; i++)
				{
					// A name keeps the three-character move prefix and gets a new number, e.g. i =
					// 2 of 06 gives "06_630000000000000002", so count copies per prefix never
					// clash.
					string name = puzzle.Substring(0, 3) + (630000000000000000 + i);
					Put(project, Generated + "Keep/Original", puzzle, name);
					Put(project, Generated + "Keep/SmartClean/Resources", puzzle, name);
				}
			return project;
		}

		[Fact]
		public void Job28_BundlerWritesADayFileForEveryDayAndTheMonthList()
		{
			using Player player = new Player();
			// February 2015 has 28 days of three puzzles each: 84 puzzles, exactly the 14 per move
			// count that 6 x 14 copies supply.
			string project = KeptPuzzles(player, 14);
			string month = Path.Combine(project, "Assets/LevelPacks/Daily/2015_02");

			player.Run("", "DailyBundler", "DailyBundler.year=2015", "DailyBundler.month=2");

			// Every kept puzzle is used, so both halves of the Keep folder are moved into the
			// month folder and Keep/SmartClean/Resources is left empty.
			Assert.Equal(84, Directory.GetFiles(Path.Combine(month, "Original")).Length);
			Assert.Equal(84, Directory.GetFiles(Path.Combine(month, "SmartClean/Resources")).Length);
			Assert.Empty(Directory.GetFiles(Path.Combine(project, Generated + "Keep/SmartClean/Resources")));
			string[] monthList = File.ReadAllLines(Path.Combine(month, "Resources/2015_02.txt"));
			// No puzzle may be used on two days.
			Assert.Equal(84, monthList.Distinct().Count());
			for (int day = 1; day <= 28; day++)
			{
				var daily = System.Text.Json.JsonDocument.Parse(File.ReadAllText(Path.Combine(month, string.Format("Resources/2015_02_{0:00}.txt", day)))).RootElement;
				Assert.Equal(new DateTime(2015, 2, day).Ticks.ToString(), daily.GetProperty("date").GetString());
				string[] names = daily.GetProperty("names").EnumerateArray().Select(n => n.GetString()).ToArray();
				// Odd days take 5, 7 and 9 moves, even days 6, 8 and 10; with 14 odd and 14 even
				// days each count is needed 14 times.
				int first = day % 2 == 1 ? 5 : 6;
				Assert.Equal(new[] { first, first + 2, first + 4 }, names.Select(n => int.Parse(n.Split('_')[0])));
				Assert.Equal(monthList.Skip(3 * day - 3).Take(3), names);
				string[] puzzles = daily.GetProperty("puzzles").EnumerateArray().Select(p => p.GetString()).ToArray();
				for (int i = 0; i < 3; i++)
					Assert.Equal(File.ReadAllText(Path.Combine(month, "SmartClean/Resources", names[i] + ".txt")), puzzles[i]);
			}
		}

		[Fact]
		public void DailyBundlerRefusesAnExistingMonthAndSaysWhichMoveCountIsShort()
		{
			using Player player = new Player();
			// 15 copies per count, 90 files, enough for February, so only the existing folder can
			// make this run fail.
			string project = KeptPuzzles(player, 15);
			string daily = Path.Combine(project, "Assets/LevelPacks/Daily");
			// An empty month folder counts as pre-existing for the bundler.
			Directory.CreateDirectory(Path.Combine(daily, "2015_02"));

			string output = player.Run("", "DailyBundler", "DailyBundler.year=2015", "DailyBundler.month=2");
			Assert.Contains("Daily directory pre-exists.  Aborting", output);
			Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(daily, "2015_02")));
			// The aborted run must move nothing out of Keep.
			Assert.Equal(90, Directory.GetFiles(Path.Combine(project, Generated + "Keep/SmartClean/Resources")).Length);

			// March needs 16 puzzles of 5, 7 and 9 moves and 15 of 6, 8 and 10; April 15 of each. Unity's metadata files count for none.
			foreach (string file in Directory.GetFiles(Path.Combine(project, Generated + "Keep/SmartClean/Resources"))) File.WriteAllText(file + ".meta", "");
			// March has 31 days, 16 of them odd, so 16 puzzles of 5, 7 and 9 are needed and 15
			// fall short; the .meta files would double the count if they were taken for puzzles.
			output = player.Run("", "DailyBundler", "DailyBundler.year=2015", "DailyBundler.month=3");
			Assert.Contains("Need more 5 move puzzles!", output);
			// April has 15 odd and 15 even days, so 15 of each count suffices until this file
			// leaves 14 puzzles of 8 moves.
			File.Delete(Path.Combine(project, Generated + "Keep/SmartClean/Resources/08_630000000000000000.txt"));
			output = player.Run("", "DailyBundler", "DailyBundler.year=2015", "DailyBundler.month=4");
			Assert.Contains("Need more 8 move puzzles!", output);
			// Neither short run may leave a month folder behind.
			Assert.Equal(new[] { Path.Combine(daily, "2015_02") }, Directory.GetDirectories(daily));
		}

		[Fact]
		public void Job29_SessionReportWritesOneCsvPerRecordedSession()
		{
			using Player player = new Player();
			string project = Project(player, "Assets/SessionReports");
			// The session file sits in the Player's data folder, where the game writes it; keys
			// are session ids, and each value maps puzzle names to their move counts and rating.
			File.WriteAllText(Path.Combine(player.Data, "SessionInfo.txt"), "{\"keys\":[\"635000000000000000\",\"635000000000000001\"],\"values\":["
				+ "{\"keys\":[\"03_example\",\"12_b\"],\"values\":[{\"moveCounts\":[4,3],\"rating\":1},{\"moveCounts\":[],\"rating\":-1}]},"
				+ "{\"keys\":[\"05_x\"],\"values\":[{\"moveCounts\":[5],\"rating\":0}]}]}");

			player.Run("", "SessionReport");

			Assert.Equal(new[] { "635000000000000000", "635000000000000001" }, Names(project, "Assets/SessionReports"));
			// Each row is name, the count from the name's prefix, least and most moves, plays and
			// rating, e.g. [4,3] gives 3, 4, 2; an empty list prints the int extremes and 0 plays.
			Assert.Equal(new[] { "03_example, 3, 3, 4, 2, 1", "12_b, 12, 2147483647, -2147483648, 0, -1" },
				Lines(project, "Assets/SessionReports/635000000000000000.csv"));
			Assert.Equal(new[] { "05_x, 5, 5, 5, 1, 0" }, Lines(project, "Assets/SessionReports/635000000000000001.csv"));
		}
	}
}

namespace Game.Tests
{
	// The generator runs in this process: the test bounds it with the generator's own limits (a 5-move
	// target on boards of at most 6 x 6), which the scene leaves at 9+ moves on up to 10 x 10, minutes a puzzle.
	[Collection("In-process game")]
	public class GeneratorJobTest
	{
		[Fact]
		public void Job24_GeneratorWritesEachPuzzleRawAndCleanAndTheCleanOneSolvesInItsMoveCount()
		{
			string project = Directory.CreateTempSubdirectory("game-project-").FullName;
			// The directory, console writer and generator limits are process-wide, so each is
			// saved here and restored in finally for later tests in this process.
			string folder = Directory.GetCurrentDirectory();
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			int minimum = EngineBoardGenerator.minimumMoveCount, minSize = EngineBoardGenerator.minBoardSize, maxSize = EngineBoardGenerator.maxBoardSize;
			try
			{
				Directory.CreateDirectory(Path.Combine(project, "Assets/GeneratedPuzzles/Original"));
				Directory.CreateDirectory(Path.Combine(project, "Assets/GeneratedPuzzles/SmartClean/Resources"));
				// The generator's Assets/ paths resolve against the current directory, here the
				// temporary project.
				Directory.SetCurrentDirectory(project);
				Console.SetOut(output);
				EngineBoardGenerator.minimumMoveCount = 5;
				EngineBoardGenerator.maxBoardSize = 6;
				// Start loads the scene in this process; each Execute then runs one Player-style
				// command against it.
				Program.Start(new[] { "--data", Path.Combine(project, "data"), "PuzzleGenerator" });
				Program.Execute("tap Generate");
				Program.Execute("wait 2");
				// Generate again while generating, in the wait between a puzzle's two saves.
				Program.Execute("wait 0.5");
				Program.Execute("tap Generate");
				Program.Execute("tap Abort");
				Program.Execute("wait 4");

				// A fresh platform (at tile 0 until placed) leaves a placed platform's tile taken; 3 x 3 boards have 4.
				EngineBoardGenerator.minimumMoveCount = 1;
				EngineBoardGenerator.minBoardSize = EngineBoardGenerator.maxBoardSize = 3;
				// 1000 random 3 x 3 boards make a repeated-tile placement very likely to show if
				// it happens.
				for (int i = 0; i < 1000; i++)
				{
					EngineBoardGenerator.GenerateBoard();
					// Cells are numbered row * 3 + column, e.g. row 1 column 2 is cell 5; four
					// distinct cells means no two platforms share a tile.
					Assert.Equal(4, Engine.gameBoard.platforms.Select(p => p.row * 3 + p.column).Distinct().Count());
				}
			}
			finally
			{
				Console.SetOut(console);
				Directory.SetCurrentDirectory(folder);
				EngineBoardGenerator.minimumMoveCount = minimum;
				EngineBoardGenerator.minBoardSize = minSize;
				EngineBoardGenerator.maxBoardSize = maxSize;
			}

			// Any puzzle finished before Abort must be saved in both folders under the same name.
			string[] names = ToolJobTests.Names(project, "Assets/GeneratedPuzzles/Original");
			Assert.NotEmpty(names);
			Assert.Equal(names, ToolJobTests.Names(project, "Assets/GeneratedPuzzles/SmartClean/Resources"));
			foreach (string name in names)
			{
				Assert.Contains("Created Puzzle: " + name + ".txt", output.ToString());
				// The 5-move minimum set above must hold for each saved name.
				Assert.True(int.Parse(name.Split('_')[0]) >= 5);
				string clean = Path.Combine(project, "Assets/GeneratedPuzzles/SmartClean/Resources", name + ".txt");
				ToolJobTests.AssertSolvesInItsMoveCount(clean);
				EngineBoard board = new EngineBoard();
				board.Load(File.ReadAllText(clean), false);
				// A saved clean puzzle is portrait: at least as many rows as columns.
				Assert.True(board.rowCount >= board.columnCount);
				// No shorter solution: the engine's search finds none within one move less.
				EngineSolver solver = new EngineSolver(board) { maxSearchDepth = board.solution.Count - 1 };
				solver.Solve();
				Assert.Empty(solver.Solution);
				// It is its own original cleaned, re-solved, compacted and turned, as the generator does.
				Engine engine = new Engine();
				// engine.Load works on the shared static board that Clean, CompactBoard and
				// RotateToPortrait read, so these steps must run in this order after it.
				engine.Load(File.ReadAllText(Path.Combine(project, "Assets/GeneratedPuzzles/Original", name + ".txt")));
				EngineBoardGenerator.Clean();
				engine.ReSolveBoard();
				EnginePuzzleCompactor.CompactBoard();
				// The clean file must match the text the rotation produces byte for byte.
				Assert.Equal(board.Save(false), EngineBoardRotator.RotateToPortrait());
			}
			Directory.Delete(project, true);
		}
	}
}
