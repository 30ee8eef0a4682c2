using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	public class GameJobTests
	{
		// Screen points of the Play screens as their code lays them out on the 1536 x 2048 screen: the second
		// and third pack tiles (Pack1, Pack4 locked), and the level tiles of the first grid row.
		const string Pack1 = "765 1134", LockedPack4 = "765 838";
		static string Level(int n) { return (192 + 384 * (n - 1)) + " 1486"; }

		// The centre of board cell (row, column) of Pack1's 5 x 5 puzzles: the board is scaled to the screen
		// width (256 * 1.2 a cell) and centred in the board area above the banner.
		static string Cell(int row, int column)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0:0},{1:0}", 153.6 + 307.2 * column, 419.1 + 307.2 * row);
		}

		// The text printed after each run of the given command, in order.
		static List<string> After(string output, string command)
		{
			return output.Split("\n> ").Where(s => s.StartsWith(command + "\n")).ToList();
		}

		// The values of an Inspector field printed by the given command (every object, every time it ran).
		static List<string> Values(string output, string command, string field)
		{
			return After(output, command)
				.SelectMany(s => Regex.Matches(s, "^ +" + field + ": \"?([^\"\n]*)", RegexOptions.Multiline))
				.Select(m => m.Groups[1].Value).ToList();
		}

		// x (0) or y (1) of a centre from Player.Centres.
		static float Coord(string centre, int axis)
		{
			return float.Parse(centre.Split(' ')[axis], CultureInfo.InvariantCulture);
		}

		static int Count(string text, string line)
		{
			return text.Split('\n').Count(l => l.StartsWith(line));
		}

		[Fact]
		public void Job01_LaunchShowsMainMenuWithItsThreeButtons()
		{
			using Player player = new Player();
			string output = player.Run("show\ntap Play Button\nshow\nback\ntap Daily Button\nshow\nback\ntap About Button\nshow");
			List<string> shows = After(output, "show");
			Assert.Contains("Main Menu/Container/Logo [", shows[0]);
			Assert.Contains("Main Menu/Container/Play Button/Play [", shows[0]);
			Assert.Contains("Main Menu/Container/Daily Button/Level A Day [", shows[0]);
			Assert.Contains("Main Menu/Container/About Button/About [", shows[0]);
			Assert.Contains("Play Pack Select/Scroll Area/", shows[1]);
			Assert.Contains("Daily Pack Select/Scroll Area/", shows[2]);
			Assert.Contains("About/Scroll Area/", shows[3]);
			Assert.DoesNotContain("Exception", output);
		}

		[Fact]
		public void Job02_TutorialPromptOnFirstLaunchOnly()
		{
			using Player no = new Player();
			string output = no.Run("alert No\nshow");
			Assert.Contains("Alert: Tutorial |", output);
			Assert.Contains("Main Menu/Container/Logo [", After(output, "show")[0]);
			Assert.DoesNotContain("Game/GameBoard", output);
			Assert.DoesNotContain("Alert: Tutorial |", no.Run("show"));

			using Player yes = new Player();
			output = yes.Run("alert Yes\nshow\ninspect Move Counter");
			Assert.Contains("Game/GameBoard/Tutorial Text Frame [", output);
			Assert.Equal(3, Count(After(output, "show")[0], "Game/GameBoard/Platform ["));
			Assert.Equal("0/2", Values(output, "inspect Move Counter", "text")[0]);
		}

		[Fact]
		public void Job03_PackSelectShowsTheEightBundledPacks()
		{
			using Player player = new Player();
			string output = player.Run("alert No\ntap Play Button\ninspect Completion Info\ninspect Pack Status\n"
				+ "inspect Difficulty Label\ninspect Pack Title\nshow\ndrag 700,400 700,1000\nshow\ninspect Difficulty Label\ninspect Pack Status");
			// The first six tiles: Tutorial, Easy 1 and 2, Medium 1 and 2, Hard 1; Pack4 and Pack5 locked.
			Assert.Equal(new[] { "0 / 7", "0 / 4", "0 / 4", "0 / 4", "0 / 4", "0 / 4" }, Values(output, "inspect Completion Info", "text"));
			Assert.Equal(new[] { "0", "0", "4", "0", "4", "0" }, Values(output, "inspect Pack Status", "m_Index").Take(6));
			Assert.Equal(new[] { "0", "1", "1", "2", "2", "3" }, Values(output, "inspect Difficulty Label", "m_Index").Take(6));
			Assert.Equal(new[] { "1", "1", "2", "1", "2", "1" }, Values(output, "inspect Pack Title", "text"));
			List<string> shows = After(output, "show");
			Assert.DoesNotContain("New Pack Tag [", shows[0]);
			// Scrolled down: the last five tiles, Hard 2 (Pack6, locked) and Master 1 (Pack7, new) among them.
			List<string> tags = Player.Centres(shows[1], "Level Pack/New Pack Tag");
			Assert.Single(tags);
			Assert.Equal(Player.Centres(shows[1], "Level Pack/Pack Status").Min(c => Coord(c, 1)), Coord(tags[0], 1));
			Assert.Equal(new[] { "2", "2", "3", "3", "4" }, Values(output, "inspect Difficulty Label", "m_Index").Skip(6).OrderBy(v => v));
			Assert.Equal(new[] { "0", "0", "0", "4", "4" }, Values(output, "inspect Pack Status", "m_Index").Skip(6).OrderBy(v => v));
		}

		[Fact]
		public void Job04_LockedPackStaysLockedWhenUnpaid()
		{
			using Player player = new Player();
			string tap = "tap " + LockedPack4 + "\nalert OK\n";
			string output = player.Run("alert No\ntap Play Button\n" + tap + tap + "show\ninspect Pack Status");
			Assert.Equal(2, Regex.Matches(output, "Alert: Unable To Purchase Content \\|").Count);
			Assert.DoesNotContain("Level Select/", After(output, "show")[0]);
			Assert.Equal("4", Values(output, "inspect Pack Status", "m_Index")[2]);
		}

		[Fact]
		public void Job05_OpenPackAndLevel()
		{
			using Player player = new Player();
			string output = player.Run("alert No\ntap Play Button\ntap " + Pack1 + "\nshow\ninspect Status Rune\ntap " + Level(2)
				+ "\nshow\ninspect Move Counter\ntap Back Button\nshow\ninspect Level Selector");
			List<string> shows = After(output, "show");
			Assert.Equal(4, Count(shows[0], "Level Select/Scroll Area/Scroller/Content/Tile Area/Tile/Level Selector ["));
			Assert.Equal(new[] { "0", "0", "0", "0" }, Values(output, "inspect Status Rune", "m_Index"));
			// Puzzle 2 of Pack1: a 5 x 5 board, 9 platforms, the pawn, the goal, perfect 4.
			Assert.Equal(25, Count(shows[1], "Game/GameBoard/Tile ["));
			Assert.Equal(9, Count(shows[1], "Game/GameBoard/Platform ["));
			Assert.Contains("Game/GameBoard/Platform/Player [307 266 307 307]", shows[1]);
			Assert.Contains("Game/GameBoard/Platform/Rune ", shows[1]);
			Assert.Equal("0/4", Values(output, "inspect Move Counter", "text")[0]);
			// Back in the grid, the level last played is the lit one.
			List<string> lit = Values(output, "inspect Level Selector", "m_Index");
			List<string> centres = Player.Centres(shows[2], "Tile Area/Tile/Level Selector");
			List<float> xs = centres.Select(c => Coord(c, 0)).ToList();
			Assert.Equal(3, lit.Count(v => v == "0"));
			Assert.Equal(1, xs.Count(x => x < xs[lit.IndexOf("1")]));
		}

		[Fact]
		public void Job06_DragPlatform()
		{
			using Player player = new Player();
			// Pack1 puzzle 2: platform 7 at row 1 column 3 slides from column 0 to 3 (column 4 holds a platform).
			string output = player.Run("alert No\ntap Play Button\ntap " + Pack1 + "\ntap " + Level(2) + "\nshow\n"
				+ "drag " + Cell(1, 3) + " " + Cell(1, 4) + "\ninspect Move Counter\nshow\n"
				+ "drag " + Cell(1, 3) + " " + Cell(1, 1) + "\ninspect Move Counter\nshow\n"
				+ "drag " + Cell(1, 1) + " " + Cell(4, 1) + "\ninspect Move Counter\nshow");
			List<string> shows = After(output, "show");
			// Dragged onto platform 1 it is held at the end of its range, its own cell: no move.
			Assert.Contains("Game/GameBoard/Platform [922 573 307 307]", shows[1]);
			// Dragged to column 1 it snaps there, one move, and lights the runes facing platform 4 below it.
			Assert.DoesNotContain("Game/GameBoard/Platform [922 573 307 307]", shows[2]);
			Assert.Contains("Game/GameBoard/Platform [307 573 307 307]", shows[2]);
			string runeOfPlatform4 = "Game/GameBoard/Platform/Rune 0 [389 515 144 58]";
			Assert.Equal(1, Count(shows[0], runeOfPlatform4));
			Assert.Equal(2, Count(shows[2], runeOfPlatform4));
			// Dragged up to row 4, past platform 2 at row 3, it is clamped to row 2.
			Assert.Contains("Game/GameBoard/Platform [307 880 307 307]", shows[3]);
			Assert.Equal(new[] { "0/4", "1/4", "2/4" }, Values(output, "inspect Move Counter", "text"));
		}

		[Fact]
		public void Job07_TapPlatformWalksAndWins()
		{
			using Player player = new Player();
			// Pack1 puzzle 2: the goal is not connected to the pawn's platforms. Puzzle 1: four platforms in
			// row 1, the pawn on column 1, the goal on column 4, perfect 3.
			string backAndForth = string.Concat(Enumerable.Repeat("tap " + Cell(1, 2) + "\ntap " + Cell(1, 3) + "\n", 3));
			string output = player.Run("alert No\ntap Play Button\ntap " + Pack1 + "\ntap " + Level(2) + "\n"
				+ "tap " + Cell(3, 1) + "\ninspect Move Counter\ntap Previous Button\n"
				+ "tap " + Cell(1, 3) + "\ninspect Move Counter\nshow\n" + backAndForth + "tap " + Cell(1, 2) + "\n"
				+ "tap " + Cell(1, 4) + "\ninspect Moves\nwait 1\nshow\ninspect Title\ninspect Moves\n"
				+ "tap Reload Button\ntap " + Cell(1, 4) + "\ninspect Moves\nwait 1\ninspect Title\ninspect Moves\ninspect Perfect");
			Assert.Equal(new[] { "0/4", "2/3" }, Values(output, "inspect Move Counter", "text"));
			List<string> shows = After(output, "show");
			Assert.Contains("Game/GameBoard/Platform/Player [922 573 307 307]", shows[0]);
			Assert.Contains("Game/GameBoard/Platform/Player [1229 573 307 307]", shows[1]);
			Assert.Contains("Game/Completion Window/Completion Container/Info Frame [", shows[1]);
			// Eleven moves: the plain title, the count running up from 0; the perfect three after a reload:
			// the perfect title, the count running down from the best of 11.
			Assert.Equal(new[] { "0", "1" }, Values(output, "inspect Title", "m_Index"));
			Assert.Equal(new[] { "6", "11", "7", "3" }, Values(output, "inspect Moves", "text"));
			Assert.Equal("3", Values(output, "inspect Perfect", "text")[0]);

			// After a restart: Pack1 shows 1 of 4 solved and Incomplete, and puzzle 1 perfect.
			output = player.Run("tap Play Button\ninspect Completion Info\ninspect Pack Status\ntap " + Pack1 + "\ninspect Status Rune");
			Assert.Equal("1 / 4", Values(output, "inspect Completion Info", "text")[1]);
			Assert.Equal("1", Values(output, "inspect Pack Status", "m_Index")[1]);
			Assert.Equal(new[] { "2", "0", "0", "0" }, Values(output, "inspect Status Rune", "m_Index"));
		}

		// Pack1 puzzle 4 by its stored solution: five moves.
		static readonly string SolvePuzzle4 = "drag " + Cell(3, 0) + " " + Cell(2, 0) + "\ndrag " + Cell(2, 2) + " " + Cell(2, 1)
			+ "\ntap " + Cell(2, 1) + "\ndrag " + Cell(2, 1) + " " + Cell(2, 4) + "\ntap " + Cell(1, 4) + "\nwait 1\n";

		[Fact]
		public void Job08_CompletionNextGoesOnAndLeavesAfterTheLastPuzzle()
		{
			using Player player = new Player();
			// Pack1 puzzle 3: one tap walks the pawn to the goal.
			string output = player.Run("alert No\ntap Play Button\ntap " + Pack1 + "\ntap " + Level(3) + "\ntap " + Cell(3, 2)
				+ "\nwait 1\ntap Next Complete\ninspect Move Counter\n" + SolvePuzzle4 + "tap Next Complete\nshow");
			Assert.Equal("0/5", Values(output, "inspect Move Counter", "text")[0]);
			Assert.Equal(2, Regex.Matches(output, "g_Normal_UniqueResults").Count);
			string show = After(output, "show")[0];
			Assert.Contains("Level Select/Scroll Area/", show);
			Assert.DoesNotContain("Game/", show);
		}

		[Fact]
		public void Job09_ReloadNextPreviousAndBackButtons()
		{
			using Player player = new Player();
			string output = player.Run("alert No\ntap Play Button\ntap " + Pack1 + "\ntap " + Level(1) + "\n"
				+ "tap Previous Button\ninspect Move Counter\ntap Next Button\ninspect Move Counter\ntap Next Button\ninspect Move Counter\n"
				+ "tap Previous Button\ntap " + Cell(1, 3) + "\ninspect Move Counter\ntap Reload Button\ninspect Move Counter\nshow\n"
				+ "tap Back Button\nshow");
			// Puzzle 1 back wraps to puzzle 4 (perfect 5), on to 1 (3) and 2 (4); back to 1, two moves, reloaded.
			Assert.Equal(new[] { "0/5", "0/3", "0/4", "2/3", "0/3" }, Values(output, "inspect Move Counter", "text"));
			List<string> shows = After(output, "show");
			Assert.Contains("Game/GameBoard/Platform/Player [307 573 307 307]", shows[0]);
			Assert.Contains("Level Select/Scroll Area/", shows[1]);
			Assert.DoesNotContain("Game/", shows[1]);
		}

		[Fact]
		public void ShippedPuzzles_EachListedPuzzleWinsWithItsStoredSolutionInItsPerfectCount()
		{
			string resources = Path.Combine(AppContext.BaseDirectory, "Resources");
			foreach (string pack in DataManager.packNames)
				foreach (string name in File.ReadAllText(Path.Combine(resources, pack + ".txt")).Split('\n').Where(n => n.Length > 0))
					ToolJobTests.AssertSolvesInItsMoveCount(File.ReadAllText(Path.Combine(resources, name + ".txt")), name);
			Hashtable day = MiniJSON.jsonDecode(File.ReadAllText(Path.Combine(resources, "2013_02_01.txt"))) as Hashtable;
			ArrayList names = (ArrayList)day["names"], puzzles = (ArrayList)day["puzzles"];
			Assert.Equal(3, puzzles.Count);
			for (int i = 0; i < names.Count; i++) ToolJobTests.AssertSolvesInItsMoveCount((string)puzzles[i], (string)names[i]);
		}
	}
}
