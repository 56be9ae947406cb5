/*
 * Tracks three goals for one mission: dodges, high-jump bonuses picked up, and coins gained while
 * the magnet is on. Progress lives in Account.MissionsTasksValues slots 0 to 2, so it carries
 * across runs. OnMissionStarted hooks the player, coins-trigger and coin events, and MissionPassed
 * unhooks them. Each handler stops counting once its goal is met and otherwise calls
 * CheckIfCompleted after counting.
 */
using UnityEngine;

public class Mission10 : Mission
{
	const int DODGE = 40;
    const int HIGH_JUMPS = 5;
    const int COINS_WITH_MAGNET = 160;
    PlayerController player;
    
    public Mission10()
    {
    }

	public override void OnMissionStarted()
    {
		MissionGoals.Add(string.Format(I18n.GetString("missions.mission10.goal1"), DODGE));
        MissionGoals.Add(string.Format(I18n.GetString("missions.mission10.goal2"), HIGH_JUMPS));
        MissionGoals.Add(string.Format(I18n.GetString("missions.mission10.goal3"), COINS_WITH_MAGNET));

        // The player is cached here, so MissionPassed and the coin handler depend on
        // OnMissionStarted having run first.
        player = GameObject.FindWithTag(Tags.player).GetComponent<PlayerController>();
        player.OnDodgePerformed += OnDodgePerformed;
        GameObject.FindWithTag(Tags.coinsTrigger).GetComponent<CoinsTrigger>().OnBonusPicked += OnBonusPicked;
        Account.OnCoinsChangedDelta += OnCoinsChangedDelta;

        base.OnMissionStarted();
	}

    public override void MissionPassed()
    {
        player.OnDodgePerformed -= OnDodgePerformed;
        GameObject.FindWithTag(Tags.coinsTrigger).GetComponent<CoinsTrigger>().OnBonusPicked -= OnBonusPicked;
        Account.OnCoinsChangedDelta -= OnCoinsChangedDelta;

        base.MissionPassed();
    }

    public override bool IsGoal1Completed()
    {
		return Account.MissionsTasksValues[0] >= DODGE;
    }

    public override bool IsGoal2Completed()
    {
		return Account.MissionsTasksValues[1] >= HIGH_JUMPS;
    }

    public override bool IsGoal3Completed()
    {
		return Account.MissionsTasksValues[2] >= COINS_WITH_MAGNET;
    }

    void OnDodgePerformed()
    {
        if (IsGoal1Completed() == false)
        {
            Account.MissionsTasksValues[0]++;
			CheckIfCompleted();
        }
    }

    void OnBonusPicked(GameController.Bonus bonus)
    {
        if (IsGoal2Completed() == false && bonus == GameController.Bonus.HighJump)
        {
            Account.MissionsTasksValues[1]++;
            CheckIfCompleted();
        }
    }

    void OnCoinsChangedDelta(int delta)
    {
        // Only gains count, never spending. A gain can overshoot: 150 plus a 20-coin gain stores
        // 170, which still meets 160.
        if (IsGoal3Completed() == false && delta > 0 && player.IsMagnetEnabled()) {
            Account.MissionsTasksValues[2] += delta;
            CheckIfCompleted();
        }
    }
}
