using Xunit;

namespace Game.Tests
{
	public class GameJobTests
	{
		[Fact]
		public void Job01_LaunchShowsMainMenuWithItsThreeButtons()
		{
			using Player player = new Player();
			string output = player.Run("show");
			Assert.Contains("Main Menu/Container/Logo [", output);
			Assert.Contains("Main Menu/Container/Play Button/Play [", output);
			Assert.Contains("Main Menu/Container/Daily Button/Level A Day [", output);
			Assert.Contains("Main Menu/Container/About Button/About [", output);
			Assert.DoesNotContain("Exception", output);
		}
	}
}
