/*
 * Tracks three goals: reaching a score, picking up bonuses of any kind, and reaching a score in a
 * run with no coins gained. Goal values are kept in Account.MissionsTasksValues slots 0 to 2. The
 * coins field counts coins gained in the current run and is reset at game over. Handlers are
 * attached in OnMissionStarted and removed in MissionPassed.
 */
using UnityEngine;

public class Mission8 : Mission
{
	const int SCORE = 50000;
    const int POWERUPS = 12;
    const int SCORE_WITH_NO_COINS = 2000;
    int coins;

    public Mission8()
    {
    }

	public override void OnMissionStarted()
    {
		MissionGoals.Add(string.Format(I18n.GetString("missions.mission8.goal1"), SCORE));
        MissionGoals.Add(string.Format(I18n.GetString("missions.mission8.goal2"), POWERUPS));
        MissionGoals.Add(string.Format(I18n.GetString("missions.mission8.goal3"), SCORE_WITH_NO_COINS));

        Account.OnCurrentScoreChanged += OnCurrentScoreChanged;
        Account.OnCoinsChangedDelta += Account_OnCoinsChangedDelta;
        GameObject.FindWithTag(Tags.coinsTrigger).GetComponent<CoinsTrigger>().OnBonusPicked += OnBonusPicked;
        GameObject.FindWithTag(Tags.gameController).GetComponent<GameController>().OnGameOver += OnGameOver;

        base.OnMissionStarted();
	}

    public override void MissionPassed()
    {
        Account.OnCurrentScoreChanged -= OnCurrentScoreChanged;
        Account.OnCoinsChangedDelta -= Account_OnCoinsChangedDelta;
        GameObject.FindWithTag(Tags.coinsTrigger).GetComponent<CoinsTrigger>().OnBonusPicked -= OnBonusPicked;
        GameObject.FindWithTag(Tags.gameController).GetComponent<GameController>().OnGameOver -= OnGameOver;

        base.MissionPassed();
    }

    public override bool IsGoal1Completed()
    {
		return Account.MissionsTasksValues[0] >= SCORE;
    }

    public override bool IsGoal2Completed()
    {
		return Account.MissionsTasksValues[1] >= POWERUPS;
    }

    public override bool IsGoal3Completed()
    {
        return Account.MissionsTasksValues[2] >= SCORE_WITH_NO_COINS;
    }

    void OnCurrentScoreChanged(int score)
    {
        if (IsGoal1Completed() == false)
        {
            // Slot 0 holds the latest score, not the best one. Each new run overwrites it until a
            // run reaches 50000, after which it stops changing.
            Account.MissionsTasksValues[0] = score;
            CheckIfCompleted();
        }
        // Slot 2 is written only once the score is at least 2000 with no coins gained yet, so
        // writing it always meets the goal. A single coin in a run blocks this goal until
        // OnGameOver sets coins back to 0.
        if (IsGoal3Completed() == false && score >= SCORE_WITH_NO_COINS && coins == 0)
        {
            Account.MissionsTasksValues[2] = score;
            CheckIfCompleted();
        }
    }

    void OnBonusPicked(GameController.Bonus obj)
    {
        if (IsGoal2Completed() == false)
        {
            Account.MissionsTasksValues[1]++;
            CheckIfCompleted();
        }
    }

    void OnGameOver()
    {
        if (IsGoal3Completed() == false)
        {
            Account.MissionsTasksValues[2] = 0;
            CheckIfCompleted();
        }
        // The next run's count of gained coins starts from zero.
        coins = 0;
    }

    void Account_OnCoinsChangedDelta(int delta)
    {
        // Negative deltas from spending are ignored.
        if (delta > 0) {
            coins += delta;
        }
    }

}
