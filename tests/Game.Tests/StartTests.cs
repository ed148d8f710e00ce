using Xunit;

public class StartTests
{
	[Fact]
	public void FirstLaunchPlaysLevelOneAndTheNextShowsTheMap()
	{
		using (GameRun game = new GameRun())
		{
			string first = game.Play("print");
			Assert.Equal("InGame", GameRun.Value(first, "game"));
			Assert.Equal("1", GameRun.Value(first, "level"));
			Assert.True(int.Parse(GameRun.Value(first, "bubbles")) > 0);
			Assert.True(int.Parse(GameRun.Value(first, "shots")) > 0);

			string second = game.Play("print");
			Assert.Equal("Map", GameRun.Value(second, "game"));
			Assert.Contains("text Canvas/Welcome/tf_btnPlayHoriz: Play", second);
			// Quitting in the middle of level 1 cost a life.
			Assert.Equal("4", GameRun.Value(second, "lives"));
		}
	}
}
