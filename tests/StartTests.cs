/*
 * Starts the game from saved data and checks the menu it shows, then presses Play with the
 * character that was saved.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void StartShowsTheMenuWithTheSavedCoinsAndBestScore()
	{
		// The initializer { 2 } calls Add on the existing list, so character 2 joins the units
		// that are already unlocked.
		Game game = new Game(new AccountStorableData { coins = "1200", highScore = "300", playerIndex = 2, unlockedUnits = { 2 } });

		game.Play("wait 1;show;send \"Main Screen\" OnStartGamePressed");

		Assert.Contains("Menu", game.Open);
		Assert.Equal("1200", game.Label("Coins Label"));
		Assert.Equal("300x1", game.Label("Score Label"));
		Assert.Equal("Play", game.Label("Play Label"));
		Assert.Contains("Set notification id= 1488", game.Output);
		// The carousel stands on the saved character: Play runs with it.
		Assert.Contains("GameStarted (timed) {Character=Stag}", game.Output);
	}
}
