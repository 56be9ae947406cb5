using System;
using System.Globalization;
using System.Linq;
using Xunit;

public class RunTests
{
	const string Start = "send \"Main Screen\" OnStartGamePressed;";

	/// <summary>Seconds from the start to reach z: 9 units/s at first, 0.05 more each second.</summary>
	static double T(double z)
	{
		return 20 * (Math.Sqrt(81 + (z - 15) / 10) - 9);
	}

	static string Wait(double seconds)
	{
		return "wait " + seconds.ToString("0.00", CultureInfo.InvariantCulture) + ";";
	}

	/// <summary>Starts, runs in the free left lane and steps into the middle lane over the bonus of that block (local z 24).</summary>
	static string Pick(int block)
	{
		double z = 48 * block;
		return Start + "swipe left;" + Wait(T(z + 19)) + "swipe right;" + Wait(T(z + 28) - T(z + 19));
	}

	[Fact]
	public void RunScoresDistanceTimesTheMissionStepFasterAndFasterAndNoticesANewBest()
	{
		Game game = new Game(new AccountStorableData { missionStep = 3, highScore = "60" });

		game.Play(Start + "swipe left;wait 3;show;wait 5;show;wait 22;show;wait 5;show");

		string[] labels = game.All("label Score Label: ");
		int[] scores = labels.Select(l => int.Parse(l.Split('x')[0])).ToArray();
		Assert.All(labels, l => Assert.EndsWith("x3", l));
		Assert.All(scores, s => Assert.Equal(0, s % 3));
		Assert.InRange(scores[1] - scores[0], 3 * 44, 3 * 48);
		Assert.True(scores[3] - scores[2] > scores[1] - scores[0] + 12);
		Assert.Equal("New best score!", game.All("label Notification Label: ").First());
		// Coins of the left lane, 6 a block: obstacle blocks stood ahead all the way.
		Assert.Equal(36, game.Account("coins"));
	}

	[Fact]
	public void FirstRecordGetsNoNoticeAndAllMissionsPassedMultiplyByTen()
	{
		Game game = new Game(new AccountStorableData { missionStep = 3, isAllMissionsPassedAtLeastOnce = true });

		game.Play(Start + "wait 3;show");

		Assert.Null(game.Label("Notification Label"));
		string score = game.Label("Score Label");
		Assert.EndsWith("0x10", score);
		Assert.InRange(int.Parse(score.Split('x')[0]), 200, 280);
	}

	[Fact]
	public void SwipesDodgeBetweenLanesButABlockedLaneOnlyTurns()
	{
		Game game = new Game(new AccountStorableData { missionStep = 4 });

		// Dodges: right and back; then with the right-lane wall beside, right only turns; left; left again only turns.
		game.Play(Start + "swipe right;swipe left;" + Wait(T(58)) + "swipe right;swipe left;swipe left;wait 0.5;pause");

		Assert.Equal(3, game.Save.missionsTasksValues[0]);
	}

	[Fact]
	public void JumpNeedsTheGroundAndSwipeDownLandsSooner()
	{
		Game game = new Game(new AccountStorableData { missionStep = 2 });

		// A jump, one in the air that doesn't count, a swipe down, then a jump after landing.
		game.Play(Start + "wait 1;swipe up;wait 0.1;swipe up;wait 0.3;swipe down;wait 0.2;swipe up;wait 0.1;pause");

		Assert.Equal(2, game.Save.missionsTasksValues[1]);
	}

	[Theory]
	[InlineData(0, 6)]
	[InlineData(1, 12)]
	public void CoinsOfTheMiddleRowCountOneEachOrTwoWithDoubleCoins(int doubleCoins, int coins)
	{
		Game game = new Game(null, "isDoubleCoins=" + doubleCoins);

		game.Play(Start + "wait 6.5;show");

		Assert.Equal(coins, game.Account("coins"));
		Assert.Equal(coins.ToString(), game.Label("Coins Label"));
	}

	[Fact]
	public void MagnetPullsTheCoinsOfTheMiddleLaneToThePlayerInTheLeftLane()
	{
		Game game = new Game();

		// Seed 14: the first block holds a magnet.
		game.Play(Pick(1) + "swipe left;" + Wait(T(117) - T(76)) + "show", 14);

		Assert.Contains("Magnet Timer", game.Open);
		// 6 of the left lane and 6 pulled from the next block's middle lane.
		Assert.Equal(12, game.Account("coins"));
	}

	// Seeds 14, 20 and 1 put a magnet, a protection, a high jump in block 1; 51 a rocket in block 4
	// (none comes sooner: no rocket while a headstart is allowed).
	[Theory]
	[InlineData(14, 1, "Magnet Timer", 11)]
	[InlineData(20, 1, "Protection Timer", 42)]
	[InlineData(1, 1, "High Jump Timer", 11)]
	[InlineData(51, 4, "Rocket Timer", 11)]
	public void PowerUpTimerShowsWhileOnAndGoesAwayWhenItRunsOut(int seed, int block, string timer, double seconds)
	{
		Game game = new Game();

		game.Play(Pick(block) + "swipe left;wait 1;show;" + Wait(seconds) + "show", seed);

		Assert.Contains(timer, game.All("open: ").First().Split(", "));
		Assert.DoesNotContain(timer, game.Open);
		Assert.DoesNotContain("Continue", game.Open);
	}

	// Seed 146 puts a Lightning in block 1, seed 17 a Heart in block 4.
	[Theory]
	[InlineData(146, 1, "headstarts")]
	[InlineData(17, 4, "hearts")]
	public void PickedLightningOrHeartAddsOne(int seed, int block, string count)
	{
		Game game = new Game();

		game.Play(Pick(block) + "swipe left;wait 1;show", seed);

		Assert.Equal(6, game.Account(count));
	}

	[Fact]
	public void PickedDiceGivesADiceScreenAfterTheRunBeforeGameOver()
	{
		Game game = new Game();

		// Seed 32: the first block holds a dice; staying in the middle lane crashes into its ghost.
		game.Play(Pick(1) + "wait 5;show;send Dice OnDiceRoll;wait 6;send Dice OnDiceRoll;wait 0.5;show", 32);

		string[] first = game.All("open: ").First().Split(", ");
		Assert.Contains("Dice", first);
		Assert.DoesNotContain("Game Over", first);
		Assert.Contains("Game Over", game.Open);
		Assert.DoesNotContain("Dice", game.Open);
	}

	[Fact]
	public void ADicePickedInAQuitRunGivesNoDiceScreenAfterTheNextRun()
	{
		Game game = new Game();

		game.Play(Pick(1) + "send \"Main Screen\" OnClosePressed;wait 1;" + Start + "wait 15;show", 32);

		Assert.DoesNotContain("Dice", game.Open);
		Assert.Contains("Game Over", game.Open);
	}
}
