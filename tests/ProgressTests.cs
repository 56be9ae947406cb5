/*
 * Checks missions, daily logins, Facebook, sharing and analytics by playing the game through Game
 * with a seeded save, prefs lines and, for the leaderboard, a fb_scores.json in the data folder.
 * Day builds the lastLoginDate prefs line that sets how long ago the last login was. Scores writes
 * the friends' scores that the game reads and updates, and SignIn opens the leaderboard and logs
 * in. Asserts read the printed labels, the Flurry, FB and notification lines, the prefs file and
 * the save.
 */
using System;
using System.IO;
using Xunit;

public class ProgressTests
{
	/// <summary>
	/// Formatted with DateTime's default ToString in the current culture, the same form the game
	/// writes back, as the missed-day test shows by comparing with DateTime.Today.ToString().
	/// </summary>
	static string Day(int daysAgo)
	{
		return "lastLoginDate=" + DateTime.Today.AddDays(-daysAgo);
	}

	/// <summary>
	/// The game reads the friends' scores from this file and writes the player's own score back to
	/// it, as the leaderboard test shows.
	/// </summary>
	static void Scores(Game game, string json)
	{
		File.WriteAllText(Path.Combine(game.Data, "fb_scores.json"), json);
	}

	/// <summary>
	/// The short waits let the menu come up and the login finish before the next command.
	/// </summary>
	const string SignIn = "wait 0.1;send \"Main Screen\" OnLeaderboardPressed;send Leaderboard OnLoginPressed;wait 0.1;";

	[Fact]
	public void MissionTwoCountsTheRunsJumpsAndHighJumpBonuses()
	{
		Game game = new Game(new AccountStorableData { missionStep = 2 });

		// Seed 1: the first block's bonus is a high jump; the run ends on a ghost.
		game.Play("send \"Main Screen\" OnStartGamePressed;wait 0.5;swipe up;wait 1.5;swipe up;wait 1.5;swipe up;wait 10;send \"Game Over\" OnClosePressed;wait 0.5;pause");

		// The coins of one game (goal 1) are dropped at game over.
		Assert.Equal(new[] { 0, 3, 1 }, game.Save.missionsTasksValues);
	}

	[Fact]
	public void MissionOneTicksItsCoinGoalWhenTheBalanceReaches500()
	{
		Game game = new Game(new AccountStorableData { missionsTasksValues = new[] { 0, 1000, 2 } });

		// Goal 1 follows the coin balance. After a 30 s run it equals the coins and is still short
		// of the goal. On the next start the reward video lifts the balance past it, moving the
		// mission from 1 to 2.
		game.Play("send \"Main Screen\" OnStartGamePressed;swipe left;wait 30;pause;show");
		Assert.Equal(1, game.Account("mission"));
		Assert.Equal(game.Account("coins"), game.Save.missionsTasksValues[0]);
		game.Play("wait 0.5;send GameController ShowCoinsRewardedVideo;show");

		Assert.Equal(2, game.Account("mission"));
	}

	[Fact]
	public void ANextDayLoginCompletesMissionThreeWhichPassesToTheNextWithProgressReset()
	{
		Game game = new Game(new AccountStorableData { missionStep = 3, missionsTasksValues = new[] { 1, 2000, 0 } }, Day(1));

		// A login one day after the last passes mission 3, so the notification reads Mission
		// passed and the step moves to 4.
		game.Play("wait 0.6;show");

		Assert.Equal("Mission passed!", game.Label("Notification Label"));
		Assert.Equal(4, game.Save.missionStep);
		// Mission 4 starts from zero and counts the daily reward's coins.
		Assert.Equal(new[] { 0, 0, 500 }, game.Save.missionsTasksValues);
		Assert.Contains("[Flurry] EndMission {Mission name=Mission3}", game.Output);
	}

	[Fact]
	public void SkippingPassesMissionsAndTheLastWrapsToTheFirstWithTheCoinReward()
	{
		Game game = new Game(new AccountStorableData { missionStep = 8 });

		// Mission 8 is shown first; two skips then bring it through 9 back to 1, whose goals the
		// second show lists. A third skip leaves mission 2.
		game.Play("send \"Main Screen\" OnMissionsPressed;show;send Missions OnClosePressed;wait 0.5;"
			+ "send GameController SkipMission;send GameController SkipMission;send \"Main Screen\" OnMissionsPressed;show;"
			+ "send GameController SkipMission;show");

		Assert.Contains("label Missions Title: Reward: x9 multiplier", game.Output);
		Assert.Contains("label Goal 1: Score 50000 points in one game", game.Output);
		Assert.Contains("label Goal 2: Pick 12 power-ups", game.Output);
		Assert.Contains("label Goal 3: Score 2000 points in one game without a coin", game.Output);
		Assert.Equal("Reward: 500 coins", game.Label("Missions Title"));
		Assert.Equal("Reach a total of 500 coins", game.Label("Goal 1"));
		// Only the passes after the wrap pay: 8 -> 9 -> 1 -> 2.
		Assert.Equal(1000, game.Account("coins"));
		Assert.Equal(2, game.Account("mission"));
		Assert.True(game.Save.isAllMissionsPassedAtLeastOnce);
	}

	[Fact]
	public void ANextDayStartRaisesTheStreakAndOpensTheDailyReward()
	{
		Game game = new Game(null, Day(1), "loginDaysRow=0");

		// At 0.4 s after start the daily reward is not open yet; at 0.6 s it is, paying 500 coins
		// for a one-day streak.
		game.Play("wait 0.4;show");
		Assert.DoesNotContain("Daily Reward", game.Open);
		game.Play("wait 0.6;show");

		Assert.Contains("Daily Reward", game.Open);
		Assert.Equal(500, game.Account("coins"));
		Assert.Equal("1", game.Prefs["loginDaysRow"]);
		Assert.Contains("[Notification] #1488 in 86100s", game.Output);
		Assert.Contains("Set notification id= 1488", game.Output);
	}

	[Fact]
	public void AFourthDayInARowPaysTheTopRewardAndAMissedDayResetsTheStreak()
	{
		Game next = new Game(null, Day(1), "loginDaysRow=3");
		Game missed = new Game(null, Day(3), "loginDaysRow=3");

		// A login the day after a streak of 3 pays 5000 coins. One three days after pays nothing,
		// sets the streak to 0 and stores today as the last login.
		next.Play("wait 0.6;show");
		missed.Play("wait 0.6;show");

		Assert.Equal(5000, next.Account("coins"));
		Assert.DoesNotContain("Daily Reward", missed.Open);
		Assert.Equal(0, missed.Account("coins"));
		Assert.Equal("0", missed.Prefs["loginDaysRow"]);
		Assert.Equal(DateTime.Today.ToString(), missed.Prefs["lastLoginDate"]);
	}

	[Fact]
	public void SigningInToFacebookPaysOnceAndThenPostsTheScore()
	{
		Game game = new Game(new AccountStorableData { highScore = "300" });

		// Not signed in, the Facebook button opens the leaderboard.
		game.Play("wait 0.1;send \"Main Screen\" OnFacebookPressed;send Leaderboard OnLoginPressed;wait 0.1;send Leaderboard OnInviteFriendsPressed;show");

		Assert.Equal(5000, game.Account("coins"));
		Assert.Contains("[FB] Feed post: Check new FREE game about running goat for Android! | I just got 300 points", game.Output);

		// Without the login file the player signs in again, but the coins stay at 5000, so the
		// sign-in reward is not paid twice.
		File.Delete(Path.Combine(game.Data, "fb_login.json"));
		game.Play(SignIn + "show");

		Assert.Contains("FB Login delegate", game.Output);
		Assert.Equal(5000, game.Account("coins"));
	}

	[Fact]
	public void TheLeaderboardListsTheFriendsAndKeepsTheOwnScoreInStepWithTheServer()
	{
		Game game = new Game(new AccountStorableData { highScore = "300" });
		Game behind = new Game(new AccountStorableData { highScore = "300" });
		Scores(game, "[{\"id\":\"2\",\"name\":\"Ann\",\"score\":900},{\"id\":\"1\",\"name\":\"You\",\"score\":100}]");
		Scores(behind, "[{\"id\":\"1\",\"name\":\"You\",\"score\":2000}]");

		// The server holds 100 for the player against a local best of 300, so the list shows 300
		// and the file is raised to it. For behind, the server's 2000 is higher, and it becomes
		// the local best and the save's high score.
		game.Play(SignIn + "show");
		behind.Play(SignIn + "show");

		Assert.Contains("label Name Label: Ann\nlabel Score Label: 900\nlabel Name Label: You\nlabel Score Label: 300\n", game.Output);
		Assert.Contains("[FB] API GET /2/picture", game.Output);
		Assert.Contains("\"id\":\"1\",\"name\":\"You\",\"score\":300", File.ReadAllText(Path.Combine(game.Data, "fb_scores.json")));
		Assert.Equal(2000, behind.Account("best"));
		Assert.Equal("2000", behind.Save.highScore);
	}

	[Fact]
	public void ThePausePanelShowsThePointsLeftToBeatTheNextFriend()
	{
		Game game = new Game();
		Scores(game, "[{\"id\":\"2\",\"name\":\"Ann\",\"score\":900},{\"id\":\"3\",\"name\":\"Bob\",\"score\":20}]");

		game.Play(SignIn + "send Leaderboard OnClosePressed;wait 0.5;send \"Main Screen\" OnStartGamePressed;wait 3;show");

		// The score label reads points, an x and a multiplier; the part before the x is the
		// points.
		int score = int.Parse(game.Label("Score Label").Split('x')[0]);
		// Bob is passed, Ann is next.
		Assert.True(score > 20);
		// With Bob's 20 passed, the label gives the points still needed to reach Ann's 900.
		Assert.Equal((900 - score).ToString(), game.Label("Friend Score Label"));
	}

	[Fact]
	public void VKAndTwitterOpenTheirShareAddressesWithTheBestScore()
	{
		Game game = new Game(new AccountStorableData { highScore = "300" });

		game.Play("send \"Main Screen\" OnVKPressed;send \"Main Screen\" OnTwitterPressed");

		Assert.Contains("OpenURL https://vk.com/share.php?url=", game.Output);
		// The Twitter text carries the best score of 300, with its spaces escaped as %20.
		Assert.Contains("OpenURL http://twitter.com/intent/tweet?text=I%20just%20got%20300%20in%20free%20Android%20game", game.Output);
		Assert.Contains("[Flurry] SocialButtonPressed {Social network name=Twitter}", game.Output);
	}

	[Fact]
	public void AfterARunTheGameOverScreenSharesTheReplayAndPostsTheRunsScore()
	{
		Game game = new Game();

		// The first Facebook press signs in, the second posts.
		game.Play("send \"Main Screen\" OnStartGamePressed;wait 14;show;send \"Game Over\" OnEveryplayPressed;"
			+ "send \"Game Over\" OnFacebookPressed;wait 0.1;send \"Game Over\" OnFacebookPressed");

		string score = game.Label("Score Label").Split('x')[0];
		Assert.Contains("Game Over", game.Open);
		Assert.Contains("[Everyplay] Sharing modal shown", game.Output);
		Assert.Contains("[FB] Feed post: Check new FREE game about running goat for Android! | I just got " + score + " points", game.Output);
	}

	[Fact]
	public void AnalyticsLogTheRunsEventsAndEndTheSessionOnPause()
	{
		Game game = new Game(new AccountStorableData { coins = "7000" });

		// The 7000 coins let the first Start press buy character 1, the Cow, and the second press
		// starts the run. The pause ends the analytics session and resume opens a new one, which
		// is why the output ends on Session started.
		game.Play("select 1;send \"Main Screen\" OnStartGamePressed;send \"Main Screen\" OnStartGamePressed;wait 9;send Continue OkPressed;"
			+ "send \"Main Screen\" OnProtectionPressed;wait 0.5;pause;show;resume");

		Assert.Contains("[Flurry] CharacterBought {Character=Cow}", game.Output);
		Assert.Contains("[Flurry] GameStarted (timed) {Character=Cow}", game.Output);
		Assert.Matches(@"\[Flurry\] PlayerDead \{Block id=\d\}", game.Output);
		Assert.Contains("[Flurry] ContinueButtonPressed {Continue count in row=1}", game.Output);
		Assert.Contains("[Flurry] EndSession {Coins=" + game.Account("coins") + ", Protections used=1, Headstarts used=0, FB friends=0}\n[Flurry] Session ended", game.Output);
		Assert.EndsWith("[Flurry] Session started\n", game.Output);
	}
}
