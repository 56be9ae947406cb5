/*
 * Tracks three goals: jumps made while playerPosition is Middle, coins gained in total, and one
 * next-day login reported by DailyRewardScreen. Counts are kept in Account.MissionsTasksValues
 * slots 0 to 2 and carry across runs. Handlers are attached in OnMissionStarted and removed in
 * MissionPassed.
 */
using UnityEngine;

public class Mission9 : Mission
{
	const int JUMPS = 50;
    const int COINS = 5000;
    const int LOGIN = 1;
    PlayerController player;
    
    public Mission9()
    {
    }

	public override void OnMissionStarted()
    {
		MissionGoals.Add(string.Format(I18n.GetString("missions.mission9.goal1"), JUMPS));
        MissionGoals.Add(string.Format(I18n.GetString("missions.mission9.goal2"), COINS));
        // This goal's text takes no number, since a single login is enough.
        MissionGoals.Add(string.Format(I18n.GetString("missions.mission9.goal3")));

        player = GameObject.FindWithTag(Tags.player).GetComponent<PlayerController>();
        player.OnJumpPerformed += OnJumpPerformed;
        Account.OnCoinsChangedDelta += OnCoinsChangedDelta;
        DailyRewardScreen.OnLoginNextDays += OnLoginNextDays;

        base.OnMissionStarted();
	}

    public override void MissionPassed()
    {
        player.OnJumpPerformed -= OnJumpPerformed;
        Account.OnCoinsChangedDelta -= OnCoinsChangedDelta;
        DailyRewardScreen.OnLoginNextDays -= OnLoginNextDays;

        base.MissionPassed();
    }

    public override bool IsGoal1Completed()
    {
		return Account.MissionsTasksValues[0] >= JUMPS;
    }

    public override bool IsGoal2Completed()
    {
		return Account.MissionsTasksValues[1] >= COINS;
    }

    public override bool IsGoal3Completed()
    {
		return Account.MissionsTasksValues[2] >= LOGIN;
    }

    void OnJumpPerformed()
    {
        if (IsGoal1Completed() == false && player.playerPosition == PlayerController.PlayerPosition.Middle)
        {
            Account.MissionsTasksValues[0]++;
			CheckIfCompleted();
        }
    }

    void OnCoinsChangedDelta(int delta)
    {
        // Only positive deltas count, so spending never lowers progress. The total builds over any
        // number of runs: 4900 plus a 200 gain stores 5100.
        if (IsGoal2Completed() == false && delta > 0) {
            Account.MissionsTasksValues[1] += delta;
            CheckIfCompleted();
        }
    }

    void OnLoginNextDays()
    {
        if (IsGoal3Completed() == false) {
            // LOGIN is 1, so the first OnLoginNextDays event completes this goal.
            Account.MissionsTasksValues[2]++;
            CheckIfCompleted();
        }
    }
}
