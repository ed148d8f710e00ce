/*
 * Launches the game twice on one fresh save: the first session lands straight in level 1 with
 * bubbles and shots on the board, and the second opens on the map instead.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstLaunchPlaysLevelOneAndTheNextShowsTheMap()
	{
		using (SaveFile save = new SaveFile())
		{
			using (GameSession game = save.Launch())
			{
				string first = game.Do("print");
				Assert.Equal("InGame", GameSession.Value(first, "game"));
				Assert.Equal("1", GameSession.Value(first, "level"));
				Assert.True(int.Parse(GameSession.Value(first, "bubbles")) > 0);
				Assert.True(int.Parse(GameSession.Value(first, "shots")) > 0);
			}
			// The second launch reuses the same save only after the first session is disposed, so
			// it starts from the state that the first one left.
			using (GameSession game = save.Launch())
			{
				string second = game.Do("print");
				Assert.Equal("Map", GameSession.Value(second, "game"));
				Assert.Contains("text Canvas/Welcome/tf_btnPlayHoriz: Play", second);
				// Quitting in the middle of level 1 cost a life.
				Assert.Equal("4", GameSession.Value(second, "lives"));
			}
		}
	}
}
