/*
 * Each test builds a fresh Game from saved account data, plays one script of timed commands (wait,
 * send, key, swipe, show, app pause and resume), and then checks the printed output, the labels,
 * the open screens, the account counts and the saved data. Each "show" in a script writes a block
 * of output. Shown cuts the output at these blocks, and Line picks a single line out of one of
 * them. Some scripts pass a seed as well, which fixes what the run places.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class RunScreensTests
{
	/// <summary>
	/// Half a second on the menu comes before the press that starts a run.
	/// </summary>
	const string Start = "wait 0.5;send \"Main Screen\" OnStartGamePressed;";
	// Running straight, the player hits the first ghost about 7.3 s after the start (seed 1, score 66).
	const string Crash = "wait 7.6;";

	/// <summary>The output of the n-th "show" (from 1), up to the next one.</summary>
	static string Shown(Game game, int n) { return game.Output.Split("> show")[n]; }

	/// <summary>The line of the n-th "show" that starts with the prefix.</summary>
	static string Line(Game game, int n, string prefix) { return Regex.Match(Shown(game, n), prefix + ".*").Value; }

	// "send X Probe" tells whether X is active: an inactive X prints "No active object X".

	[Fact]
	public void PausePanelUsesProtectionOnceAndAHeadstartChainOfThree()
	{
		// Index 0 of the split is the text before the first show, so n must lie between 1 and the
		// number of shows, or the lookup throws.
		Game game = new Game(new AccountStorableData());

		// The prefix is read as a regex, and ".*" stops at the end of its line; if nothing
		// matches, the result is an empty string.
		game.Play(Start + "wait 0.2;send \"Main Screen\" OnProtectionPressed;send \"Main Screen\" OnProtectionPressed;"
			+ "send \"Main Screen\" OnHeadstartPressed;send \"Main Screen\" OnHeadstartPressed;show;send \"Main Screen\" OnHeadstartPressed;show");

		// The second protection is refused while the first one is on.
		Assert.Contains("label Protection Label: 4", Shown(game, 1));
		Assert.Contains("label Headstart Label: 3", Shown(game, 1));
		// The first show follows two headstart presses and the second show follows the third, so
		// the label is still there after two and gone after three.
		Assert.DoesNotContain("label Headstart Label", Shown(game, 2));
		// Two protection presses move the account by a single protection, because the second press
		// is refused.
		Assert.Equal(4, game.Account("protections"));
		Assert.Equal(2, game.Account("headstarts"));
	}

	[Fact]
	public void HeadstartChainOfThreeStaysClosedAfterPauseAndResume()
	{
		Game game = new Game(new AccountStorableData());

		// The pause is pressed twice, so the run is paused and then resumed after the three
		// headstarts.
		game.Play(Start + "wait 0.2;send \"Main Screen\" OnHeadstartPressed;send \"Main Screen\" OnHeadstartPressed;send \"Main Screen\" OnHeadstartPressed;"
			+ "send \"Main Screen\" OnPausePressed;send \"Main Screen\" OnPausePressed;show");

		Assert.Null(game.Label("Headstart Label"));
	}

	[Fact]
	public void PauseStopsTheScoreAndResumeCountsDownThreeTwoOne()
	{
		Game game = new Game(new AccountStorableData());

		game.Play(Start + "wait 1;send \"Main Screen\" OnPausePressed;show;wait 1;show;send \"Main Screen\" OnPausePressed;show;wait 0.6;show;wait 0.5;show;wait 0.6;show");

		Assert.Contains("label Pause Label: Pause", Shown(game, 1));
		// The two shows are a second apart while paused, so equal score lines mean the score did
		// not move.
		Assert.Equal(Line(game, 1, "label Score"), Line(game, 2, "label Score"));
		// After the resume, the shows fall at 0, 0.6, 1.1 and 1.7 s, which samples the digits 3, 2
		// and 1 and then the end of the countdown.
		Assert.Contains("label Pause Label: 3", Shown(game, 3));
		Assert.Contains("label Pause Label: 2", Shown(game, 4));
		Assert.Contains("label Pause Label: 1", Shown(game, 5));
		Assert.DoesNotContain("label Pause Label", Shown(game, 6));
		// The last show comes after the countdown, by which time the score has moved on from its
		// paused value.
		Assert.NotEqual(Line(game, 1, "label Score"), Line(game, 6, "label Score"));
	}

	[Fact]
	public void EscapeClosesTheTopScreenThenAsksToQuitAndPausesARun()
	{
		Game game = new Game(new AccountStorableData());

		// The first escape closes Missions and the second asks to quit from the menu. After that
		// dialog is closed, a run is started and a third escape comes one second into it.
		game.Play("wait 0.5;send \"Main Screen\" OnMissionsPressed;wait 0.5;key escape;wait 0.5;show;key escape;wait 0.5;show;"
			+ "send Dialog ClosePressed;send \"Main Screen\" OnStartGamePressed;wait 1;key escape;show");

		// The "open" line of the first show lists the screens open after the first escape.
		Assert.DoesNotContain("Missions", Line(game, 1, "open"));
		Assert.Contains("label Dialog Label: Do you really want to quit?", Shown(game, 2));
		Assert.Equal("Pause", game.Label("Pause Label"));
	}

	[Fact]
	public void AppPauseSavesTheAccountAndResumingARunPausesIt()
	{
		Game game = new Game(new AccountStorableData());

		// The protection is used before the app pause, so the saved data must already count it
		// when the app is paused.
		game.Play(Start + "wait 1;send \"Main Screen\" OnProtectionPressed;pause;resume;wait 1;show");

		Assert.Equal(4, game.Save.protections);
		Assert.Equal("Pause", game.Label("Pause Label"));
	}

	[Fact]
	public void ProtectionAbsorbsTheCrashAndTheRunGoesOn()
	{
		Game game = new Game(new AccountStorableData());

		// The protection is turned on at the start, so it is still on when the crash comes 7.6 s
		// later.
		game.Play(Start + "send \"Main Screen\" OnProtectionPressed;" + Crash + "show;wait 4;show");

		// At the crash only the transition opens, with no Continue screen, both at the moment of
		// the crash and four seconds on.
		Assert.Contains("Transition", Line(game, 1, "open"));
		Assert.DoesNotContain("Continue", Line(game, 1, "open"));
		Assert.DoesNotContain("Continue", game.Open);
		Assert.NotEqual(Line(game, 1, "label Score"), Line(game, 2, "label Score"));
	}

	[Fact]
	public void ContinueCostsAHeartMoreForEachContinueInARow()
	{
		Game game = new Game(new AccountStorableData());

		// After one accepted continue the player stays in the lane, so the second show comes after
		// a second crash.
		game.Play(Start + Crash + "show;send Continue OkPressed;wait 4;show;wait 5;show");

		Assert.Contains("label Price Label: 1", Shown(game, 1));
		Assert.DoesNotContain("Continue", Line(game, 2, "open"));
		Assert.NotEqual(Line(game, 1, "label Score"), Line(game, 2, "label Score"));
		// The second crash in a row asks 2, against 1 for the first.
		Assert.Equal("2", game.Label("Price Label"));
		// Only the first continue is accepted, so only its price leaves the account.
		Assert.Equal(4, game.Account("hearts"));
	}

	[Fact]
	public void AContinueAndAProtectedCrashKeepTheScoreMadeBeforeTheMultiplierRose()
	{
		// Mission 1 lacks only its score goal: it passes at 1000 in the run and the multiplier becomes 2.
		Game game = new Game(new AccountStorableData { missionsTasksValues = new[] { 500, 0, 2 } });

		// The player runs 92 s in the left lane, moves right into a crash, continues, and then
		// turns on a protection before the score is read at 4, 5 and 6 s.
		game.Play(Start + "swipe left;wait 92;swipe right;wait 3;show;send Continue OkPressed;wait 0.5;show;"
			+ "send \"Main Screen\" OnProtectionPressed;wait 4;show;wait 1;show;wait 1;show");

		Assert.Contains("Continue", Line(game, 1, "open"));
		// Both crashes, the one continued and the one met under protection, are logged.
		Assert.Equal(2, game.All("[Flurry] PlayerDead").Length);
		string[] labels = game.All("label Score Label: ");
		int[] scores = labels.Select(l => int.Parse(l.Split('x')[0])).ToArray();
		Assert.All(labels, l => Assert.EndsWith("x2", l));
		// Comparing against the sorted copy checks that every score label is at least the one
		// before it, so the multiplier of 2 never rescales a score that was already counted.
		Assert.Equal(scores.OrderBy(s => s), scores);
	}

	[Fact]
	public void TooFewHeartsOfferThePremiumShopAndHoldTheCountdown()
	{
		Game game = new Game(new AccountStorableData { hearts = 0 });

		// After the shop is chosen from the dialog, five more seconds pass. The three probes then
		// print a line for each panel that is inactive.
		game.Play(Start + Crash + "send Continue OkPressed;show;send Dialog OkPressed;wait 5;show;"
			+ "send \"Upgrades Panel\" Probe;send \"Premium Panel\" Probe;send \"Back Button\" Probe");

		Assert.Contains("label Dialog Label: Not enough hearts. Get more in the shop?", Shown(game, 1));
		Assert.Contains("Shop", game.Open);
		// The Continue screen is still open behind the shop after five seconds, so its countdown
		// does not run out while the shop is up.
		Assert.Contains("Continue", game.Open);
		Assert.Contains("No active object Upgrades Panel", game.Output);
		Assert.DoesNotContain("No active object Premium Panel", game.Output);
		Assert.Contains("No active object Back Button", game.Output);
		Assert.Equal(0, game.Account("hearts"));
	}

	[Fact]
	public void ContinueTimeoutLeadsToGameOverWithTheCharacterReplayAndSavedBest()
	{
		// The account has two unlocked characters and the second is chosen, so the game over
		// screen must show that character's portrait.
		Game game = new Game(new AccountStorableData { unlockedUnits = new List<int> { 0, 1 }, playerIndex = 1 });

		// Three seconds after the crash the Continue screen is still up, and 1.5 s later it has
		// timed out into Game Over.
		game.Play(Start + Crash + "wait 3;show;wait 1.5;show;"
			+ "send \"Goat Portrait\" Probe;send \"Cow Portrait\" Probe;send \"Social Buttons\" Probe;send \"Replay Button\" Probe;"
			+ "send \"Game Over\" OnClosePressed;wait 0.5");

		Assert.Contains("Continue", Line(game, 1, "open"));
		Assert.Contains("Game Over", game.Open);
		Assert.Equal("Your score: 66. A new best score!", game.Label("Result Label"));
		Assert.Contains("No active object Goat Portrait", game.Output);
		// With playerIndex 1, the Cow portrait is active and the Goat portrait is not.
		Assert.DoesNotContain("No active object Cow Portrait", game.Output);
		Assert.Contains("No active object Social Buttons", game.Output);
		Assert.DoesNotContain("No active object Replay Button", game.Output);
		// The new best is saved as the string "66".
		Assert.Equal("66", game.Save.highScore);
		Assert.Contains("[Ads] Showing ad in zone defaultVideoAndPictureZone", game.Output);
	}

	[Fact]
	public void TheSecondGameOverShowsAnAdOnOneRollOf60()
	{
		Game game = new Game(new AccountStorableData());

		// Seed 3: the second game over rolls above 60.
		string run = "send \"Main Screen\" OnStartGamePressed;wait 20;send \"Game Over\" OnClosePressed;wait 0.5;";
		game.Play("wait 0.5;" + run + run, 3);

		Assert.Equal(2, game.All("[Flurry] PlayerDead").Length);
		// Of the two game overs under seed 3, exactly one shows an ad.
		Assert.Single(game.All("[Ads] Showing ad"));
	}

	[Theory]
	[InlineData("80", " A good run!")]
	[InlineData("150", " You can do better!")]
	[InlineData("1000", " Try again!")]
	public void GameOverRatesTheScoreByItsShareOfTheBest(string best, string rating)
	{
		Game game = new Game(new AccountStorableData { highScore = best });

		// The crash at 7.6 s and the 4.5 s wait bring the run to its game over screen.
		game.Play(Start + Crash + "wait 4.5;show");

		// The score 66 is 0.825 of a best of 80, 0.44 of 150 and 0.066 of 1000, and each share
		// gets its own rating.
		Assert.Equal("Your score: 66." + rating, game.Label("Result Label"));
	}

	[Fact]
	public void DiceRollPaysItsFaceIgnoresPressesWhileRollingAndThenCloses()
	{
		// 1000 coins buy the dice, which leaves 0.
		Game game = new Game(new AccountStorableData { coins = "1000" });

		// Seed 1: the dice lands on the heart face.
		game.Play("wait 0.5;send \"Main Screen\" OnShopPressed;send Shop OnBuyDicePressed;send Dice OnDiceRoll;wait 0.5;"
			+ "send Dice OnDiceRoll;show;wait 3;show;send Dice OnDiceRoll;wait 0.5;show");

		// While the dice is still rolling, hearts stand at 5, and the second roll press changes
		// nothing.
		Assert.Contains("hearts 5,", Line(game, 1, "coins"));
		Assert.Contains("Dice", Line(game, 2, "open"));
		// Three seconds later the dice screen is still open, but the coins have been paid and the
		// heart face has added one heart.
		Assert.Contains("coins 0, best 0, hearts 6,", Line(game, 2, "coins"));
		Assert.DoesNotContain("Dice", game.Open);
		Assert.Equal(6, game.Account("hearts"));
	}

	[Fact]
	public void RewardedVideosPayCoinsForTheCoinsVideoOnly()
	{
		Game game = new Game(new AccountStorableData { coins = "100" });

		game.Play("wait 0.5;send GameController ShowCoinsRewardedVideo;show;send GameController ShowLiveRewardedVideo;wait 0.5;show");

		Assert.Contains("label Notification Label: +5000 coins for watching!", Shown(game, 1));
		// 100 + 5000: the live video adds no coins.
		Assert.Equal(5100, game.Account("coins"));
		Assert.DoesNotContain("Error:", game.Output);
	}
}
