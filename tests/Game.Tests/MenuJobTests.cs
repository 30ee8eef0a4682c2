using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	// Hints and the solver menu, the tutorial, About, the back key and the puzzle rater, played in the Player.
	public class MenuJobTests
	{
		// Screen points: pack tiles on the pack select screen, level tiles on the level select screen.
		const string Pack1 = "tap 765 1134", Pack2 = "tap 765 542", Level1 = "tap 192 1486", Level2 = "tap 576 1486";
		const string OpenPack1Level1 = "alert No\ntap Play Button\n" + Pack1 + "\n" + Level1;
		// Pack1 level 1 (03_634877134960063352): the pawn walks 1 -> 2 -> 3 -> 0, the goal; one tap on the goal wins.
		const string WinPack1Level1 = OpenPack1Level1 + "\ntap 1382 726";

		// What the Player printed after the nth time it ran this command, up to the next command.
		static string After(string output, string command, int nth = 1)
		{
			int at = -1;
			for (int i = 0; i < nth; i++)
			{
				at = output.IndexOf("> " + command + "\n", at + 1);
				Assert.True(at >= 0, "command not run: " + command);
			}
			at += command.Length + 3;
			int end = output.IndexOf("\n> ", at);
			return end < 0 ? output.Substring(at) : output.Substring(at, end + 1 - at);
		}

		// The first value of that field in an `inspect` printout.
		static string Field(string inspected, string field)
		{
			return Regex.Match(inspected, "^ +" + field + ": (.*)$", RegexOptions.Multiline).Groups[1].Value.Trim('"');
		}

		// The board column of the hint hand (5 columns of 307 pixels from the left edge unless given), or -1 when none shows.
		static int HandColumn(string shown, int left = 0, int tile = 307)
		{
			Match m = Regex.Match(shown, @"Game/GameBoard/Tile/Touch Point/Hand \[(-?\d+) ");
			return m.Success ? (int.Parse(m.Groups[1].Value) - left) / tile : -1;
		}

		[Fact]
		public void Job10_HintsSpendATokenShowTheHandFollowAndResolve()
		{
			// Pack2 level 2 (06_634877255290134623): the solution begins by dragging the platform in column 3 of
			// the bottom row to column 4. After a detour (the one in column 2 dragged to column 1) the hint thread's
			// new solution still begins so; without it the hint would be to drag the detoured platform back.
			using Player player = new Player();
			string output = player.Run("alert No\ntap Play Button\n" + Pack2 + "\n" + Level2 + "\ntap Hint Button\ninspect Solver Count\n"
				+ "tap Use Solver Button\nshow\ndrag 767,419 460,419\nshow\ndrag 1075,419 1382,419\nshow\n"
				+ "tap Hint Button\nshow\ntap Hint Button\nshow\ntap Next Button\ntap Hint Button\ninspect Solver Count");
			Assert.Equal("3", Field(After(output, "inspect Solver Count"), "text"));
			Assert.Equal(4, HandColumn(After(output, "show", 1)));
			Assert.Equal(4, HandColumn(After(output, "show", 2)));
			// Followed: the next move is the pawn's step onto the detoured platform, now in column 1.
			Assert.Equal(1, HandColumn(After(output, "show", 3)));
			// Paid for: the hint button turns the hints off and on again without the menu or a token.
			Assert.DoesNotContain("s_ActivateMenu", After(output, "tap Hint Button", 2) + After(output, "tap Hint Button", 3));
			Assert.Equal(-1, HandColumn(After(output, "show", 4)));
			Assert.Equal(1, HandColumn(After(output, "show", 5)));
			Assert.Equal("2", Field(After(output, "inspect Solver Count", 2), "text"));
		}

		[Fact]
		public void Job11_BuyingAndVideoAreRefusedAndAddNoToken()
		{
			using Player player = new Player();
			string output = player.Run(OpenPack1Level1 + "\ntap Hint Button\ntap Small Solver Pack\nalert OK\ntap Medium Solver Pack\nalert OK\n"
				+ "tap Large Solver Pack\nalert OK\ntap Watch Ad Button\nalert OK\ntap Hint Button\ntap Hint Button\ninspect Solver Count");
			for (int i = 1; i <= 3; i++)
			{
				Assert.Contains("purchaseProduct thlum_iap_sp" + i, output);
			}
			Assert.Equal(3, Regex.Matches(output, "Alert: Unable To Purchase Content").Count);
			Assert.Contains("Alert: Unavailable | A video ad is currently unavailable", After(output, "tap Watch Ad Button"));
			Assert.Equal("3", Field(After(output, "inspect Solver Count"), "text"));
		}

		[Fact]
		public void Job12_TutorialGuidesEachPuzzleTeachesTheHintButtonAndRestoresTheBanner()
		{
			// Each puzzle of the tutorial pack played by its solution (7 rows of 241 pixels from x 165, y 189).
			string[] solutions =
			{
				"tap 767 791\ntap 1009 791",
				"drag 285,550 1008,550\ntap 1008 791",
				"drag 285,550 767,550\ntap 767 550\ntap 767 791",
				"drag 1249,1032 526,1032\ntap 526 791\ntap 526 1032",
				"drag 285,791 526,791\ndrag 526,791 526,1032\ntap 526 1032",
				"drag 285,1032 767,1032\ntap 767 1032\ndrag 767,1032 285,1032\ntap 285 1273",
				"tap Hint Button\nshow\ntap 767 309\ndrag 767,309 1249,309\ndrag 1249,1273 1249,550\ntap 1249 550",
			};
			using Player player = new Player();
			string output = player.Run("alert Yes\n" + string.Join("\ntap Next Complete\n", System.Array.ConvertAll(solutions,
				s => "tap Begin Tutorial Button\nshow\n" + s)) + "\nback");
			for (int i = 1; i <= 7; i++)
			{
				string shown = After(output, "show", i);
				Assert.Contains("Game/GameBoard/Tutorial Text Frame/Tutorial Message [", shown);
				Assert.Contains(i < 7 ? "Game/GameBoard/Tile/Touch Point/Hand [" : "Game/Hint Button/Touch Point/Hand [", shown);
				Assert.Contains("logEvent t_level" + i, output);
			}
			Assert.Contains("s_tutorial7", After(output, "tap Hint Button"));
			Assert.Equal(2, HandColumn(After(output, "show", 8), 165, 241));
			Assert.Contains("hideBanner True", After(output, "alert Yes"));
			Assert.Contains("hideBanner False -> banner shown", After(output, "back"));
		}

		[Fact]
		public void Job15_AboutOpensLinksRestoresAndResetsOnlyWhenConfirmed()
		{
			// Level 1's status rune, read after a restart, when the level tiles are made in order.
			const string Rune = "tap Play Button\n" + Pack1 + "\ninspect Status Rune";
			const string Reset = "\nback\nback\ntap About Button\ndrag 768,400 768,1800\ntap Reset Progress\nalert ";
			using Player player = new Player();
			string output = player.Run(WinPack1Level1 + "\nback\nback\nback\ntap About Button\ntap Facebook\ntap Twitter\ntap Visit Site\n"
				+ "tap You Tube\ndrag 768,400 768,1800\ntap Annoying Orange\ntap Flower Warfare\ntap Restore Purchases\nalert OK\n"
				+ "tap Reset Progress\nalert Cancel");
			Assert.Contains("OpenURL: https://www.facebook.com/ExampleGameStudio", After(output, "tap Facebook"));
			Assert.Contains("OpenURL: http://twitter.com/ExampleGameStudio", After(output, "tap Twitter"));
			Assert.Contains("OpenURL: http://www.gamestudio.example/games", After(output, "tap Visit Site"));
			Assert.Contains("OpenURL: http://www.youtube.com/user/ExampleGameStudio", After(output, "tap You Tube"));
			Assert.Contains("OpenURL: http://bit.ly/KCLiteGoogle", After(output, "tap Annoying Orange"));
			Assert.Contains("OpenURL: http://bit.ly/RzjXwB", After(output, "tap Flower Warfare"));
			Assert.Contains("Alert: Restore Transaction |", After(output, "tap Restore Purchases"));
			Assert.Contains("Alert: Reset Progress |", After(output, "tap Reset Progress"));
			Assert.Equal("2", Field(After(player.Run(Rune + Reset + "Reset"), "inspect Status Rune"), "m_Index"));
			Assert.Equal("0", Field(After(player.Run(Rune), "inspect Status Rune"), "m_Index"));
		}

		[Fact]
		public void Job16_BackKeyWalksBackAndQuitsFromTheMainMenu()
		{
			using Player player = new Player();
			string output = player.Run(OpenPack1Level1 + "\ntap Hint Button\nback\nshow\nback\nshow\nback\nshow\nback\nshow\n"
				+ "tap About Button\nback\ntap Daily Button\nback\nshow\nback\nalert Cancel\nback\nalert Exit\nshow");
			// The first back only closes the solver menu.
			Assert.DoesNotContain("Solver Menu/", After(output, "show", 1));
			Assert.Contains("Game/Hint Button [", After(output, "show", 1));
			Assert.Contains("Level Select/Back Button [", After(output, "show", 2));
			Assert.Contains("Play Pack Select/Back Button [", After(output, "show", 3));
			Assert.Contains("Main Menu/Container/Logo [", After(output, "show", 4));
			Assert.Contains("Main Menu/Container/Logo [", After(output, "show", 5));
			// The seventh back, on the main menu, asks to quit; after Exit the last command never runs.
			Assert.Contains("Alert: Exit |", After(output, "back", 7));
			Assert.Contains("Application.Quit", After(output, "alert Exit"));
			Assert.DoesNotContain("Application.Quit", After(output, "alert Cancel"));
			Assert.Equal(5, Regex.Matches(output, "> show").Count);
		}

		[Fact]
		public void Job19_RatingAWinRecordsItInTheSession()
		{
			using Player player = new Player();
			string output = player.Run(WinPack1Level1 + "\nshow\ntap Thumbs Up\nshow");
			Assert.Contains("Game/Puzzle Rater/Rater Display/Thumbs Up [", After(output, "show", 1));
			Assert.DoesNotContain("Rater Display", After(output, "show", 2));
			using JsonDocument session = JsonDocument.Parse(File.ReadAllText(Path.Combine(player.Data, "SessionInfo.txt")));
			JsonElement levels = session.RootElement.GetProperty("values")[0];
			Assert.Equal("03_634877134960063352", levels.GetProperty("keys")[0].GetString());
			Assert.Equal(1, levels.GetProperty("values")[0].GetProperty("rating").GetInt32());
			Assert.Equal(3, levels.GetProperty("values")[0].GetProperty("moveCounts")[0].GetInt32());
		}

		[Fact]
		public void SolverMenu_WithNoTokenLeftHidesTheUsePanel()
		{
			using Player player = new Player();
			string output = player.Run(OpenPack1Level1 + "\ntap Hint Button\ntap Use Solver Button\ntap Next Button\ntap Hint Button\n"
				+ "tap Use Solver Button\ntap Next Button\ntap Hint Button\nshow\ntap Use Solver Button\ntap Next Button\ntap Hint Button\nshow");
			Assert.Contains("Solver Menu/Use Solver Container [", After(output, "show", 1));
			Assert.Contains("logEvent s_OuttaSolvers", After(output, "tap Use Solver Button", 3));
			Assert.DoesNotContain("Solver Menu/Use Solver Container", After(output, "show", 2));
			Assert.Contains("Solver Menu/Buy Solver Container/Small Solver Pack [", After(output, "show", 2));
		}
	}
}
