using Xunit;

public class StartTests
{
	[Fact]
	public void StartShowsTheMenuWithTheSavedCoinsAndBestScore()
	{
		Game game = new Game(new AccountStorableData { coins = "1200", highScore = "300" });

		game.Play("wait 1;show");

		Assert.Contains("Menu", game.Open);
		Assert.Equal("1200", game.Label("Coins Label"));
		Assert.Equal("300x1", game.Label("Score Label"));
		Assert.Equal("Play", game.Label("Play Label"));
		Assert.Contains("Set notification id= 1488", game.Output);
	}
}
