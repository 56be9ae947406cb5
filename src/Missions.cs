/*
 * Tracks missions that each have three goals, keeping their progress in the shared
 * Account.MissionsTasksValues slots 0, 1 and 2. A concrete mission's OnMissionStarted fills
 * MissionGoals with localized goal text, subscribes its handlers to game events, and then calls
 * the base method. Each handler changes its slot only while that goal is still open, then calls
 * CheckIfCompleted. Once all three goal checks hold, CheckIfCompleted calls MissionPassed. The
 * override unsubscribes the same handlers, and the base method then resets the slots, raises
 * OnMissionPassed and may pay a coin reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class Mission
{
    /// <summary>
    /// called when MissionPassed is called
    /// </summary>
    public event Action OnMissionPassed;

    /// <summary>
    /// MissionGoals starts empty and a derived OnMissionStarted appends three entries, so it should
    /// run once per instance or the list will hold duplicates.
    /// </summary>
    public Mission()
    {
        MissionGoals = new List<string>();
    }

    #region Properties
    /// <summary>
    /// Get this by I18n.GetString
    /// </summary>
    public List<string> MissionGoals { get; protected set; }
    #endregion

    /// <summary>
    /// Must be called after all derived classes calls
    /// </summary>
    public virtual void OnMissionStarted()
    {
        // Derived classes call this last, so the log shows the class name and the slot values
        // Account holds once all handlers are subscribed.
        Debug.Log("Mission started " + GetType().Name);
        foreach (var v in Account.MissionsTasksValues)
        {
            Debug.Log("Tasks progress= " + v);
        }
    }

    /// <summary>
    /// Goal 1 reads slot 0, goal 2 slot 1 and goal 3 slot 2 in every mission shown, each compared
    /// with a constant of the derived class.
    /// </summary>
    public abstract bool IsGoal1Completed();
    public abstract bool IsGoal2Completed();
    public abstract bool IsGoal3Completed();

    /// <summary>
    /// Handlers call this right after they change a slot, so the pass is detected on the event that
    /// meets the last open goal.
    /// </summary>
    protected void CheckIfCompleted()
    {
        // && stops at the first goal that is not met, so later goal checks do not run.
        if (IsGoal1Completed() && IsGoal2Completed() && IsGoal3Completed())
        {
            // Virtual dispatch reaches the derived override first, so handlers are removed before
            // the base reset and event.
            MissionPassed();
        }
    }

    /// <summary>
    /// Overrides remove their own subscriptions and then call this base method, which does the
    /// shared work.
    /// </summary>
    public virtual void MissionPassed()
    {
        Debug.Log("MISSION PASSED " + GetType().Name);
        SoundController.Instance().Cheer();
        MainScreen.Instance().ShowNotification(I18n.GetString("ui.mission_passed"));

        // reset Tasks progress values
        for (int i = 0; i < 3; i++)
        {
            // The reset comes before OnMissionPassed is raised, so a mission started by a handler
            // of that event begins with all three slots at zero.
            Account.MissionsTasksValues[i] = 0;
        }

        // The null check covers the case where nothing has subscribed to the event.
        if (OnMissionPassed != null)
        {
            OnMissionPassed();
        }

        // With MissionsController subscribed, its handler sets IsAllMissionsPassedAtLeastOnce when
        // mission 9 is passed. That runs before this check, so passing mission 9 already earns
        // MISSION_COIN_REWARD.
        if (Account.IsAllMissionsPassedAtLeastOnce)
        {
            Account.Coins += Account.MISSION_COIN_REWARD;
        }

        FlurryController.Instance().LogEndMission(GetType().Name);
    }

    /// <summary>
    /// The values are powers of two, so combining them keeps each goal distinct, e.g. goal1passed |
    /// goal3passed = 5.
    /// </summary>
    public enum PassedGoals : int
    {
        none = 0, goal1passed = 1, goal2passed = 2, goal3passed = 4
    }
}

/// <summary>
/// 1. Достигнуть в сумме ХХХ монет. (ХХХ задать в константе)
/// 2. Набрать за одну игру ХХХХ очков. (ХХХХ задать в константе)
/// 3. Собрать X бонусных битов (X задать в константе)
/// </summary>
public class Mission1 : Mission
{
    /// <summary>
    /// Goal 1 compares the coin balance with COINS, goal 2 compares a reported score with SCORE,
    /// and goal 3 counts bonuses of any kind.
    /// </summary>
    private const int COINS = 500;
    private const int SCORE = 1000;
    private const int BONUSES = 2;

    public override void OnMissionStarted()
    {
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission1.goal1"), COINS));
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission1.goal2"), SCORE));
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission1.goal3"), BONUSES));

        Account.OnCoinsChanged += OnCoinsChanged;
        Account.OnCurrentScoreChanged += OnScoreChanged;
        // FindWithTag needs an active object tagged CoinsTrigger that carries a CoinsTrigger
        // component; otherwise the chained call throws.
        GameObject.FindWithTag("CoinsTrigger").GetComponent<CoinsTrigger>().OnBonusPicked += OnBonusPicked;

        base.OnMissionStarted();
    }

    public override void MissionPassed()
    {
        // These mirror the subscriptions in OnMissionStarted, so a passed mission stops writing to
        // the slots the next mission reuses.
        Account.OnCoinsChanged -= OnCoinsChanged;
        Account.OnCurrentScoreChanged -= OnScoreChanged;
        GameObject.FindWithTag("CoinsTrigger").GetComponent<CoinsTrigger>().OnBonusPicked -= OnBonusPicked;

        base.MissionPassed();
    }


    public override bool IsGoal1Completed()
    {
        return Account.MissionsTasksValues[0] >= COINS;
    }

    public override bool IsGoal2Completed()
    {
        return Account.MissionsTasksValues[1] >= SCORE;
    }

    public override bool IsGoal3Completed()
    {
        return Account.MissionsTasksValues[2] >= BONUSES;
    }


    private void OnCoinsChanged(int coins)
    {
        // Example: a balance of 480 stores 480. A later balance of 520 stores 520 and meets the
        // goal, and this guard keeps any later, lower balance out of the slot.
        if (!IsGoal1Completed())
        {
            // Follows the coin balance passed with OnCoinsChanged; goal 1 compares it with COINS.
            Account.MissionsTasksValues[0] = coins;
            CheckIfCompleted();
        }
    }

    private void OnScoreChanged(int score)
    {
        if (!IsGoal2Completed())
        {
            // The slot takes the latest reported score rather than a sum, and it stops changing
            // once the score reaches SCORE.
            Account.MissionsTasksValues[1] = score;
            CheckIfCompleted();
        }
    }

    /// <summary>
    /// The bonus type is ignored, so every pick counts toward BONUSES.
    /// </summary>
    private void OnBonusPicked(GameController.Bonus obj)
    {
        if (!IsGoal3Completed())
        {
            Account.MissionsTasksValues[2]++;
            CheckIfCompleted();
        }
    }
}

/// <summary>
/// 1. Набрать за одну игру ХХХ монет. (ХХХ задать в константе)
/// 2. Совершить YYY прыжков (YYY задать в константе)
/// 3. Собрать Х бонусов "высокий прыжок" (Х задать в константе)
/// </summary>
public class Mission2 : Mission
{
    /// <summary>
    /// Goal 1 is coins within one game, goal 2 counts jumps across games, and goal 3 counts
    /// HighJump bonuses only.
    /// </summary>
    private const int COINS = 200;
    private const int JUMPS = 20;
    private const int HIGH_JUMPS_PICKED = 2;

    public override void OnMissionStarted()
    {
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission2.goal1"), COINS));
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission2.goal2"), JUMPS));
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission2.goal3"), HIGH_JUMPS_PICKED));

        // This uses the delta event, not the balance event, so coins gained are summed rather than
        // read from the balance.
        Account.OnCoinsChangedDelta += OnCoinsChanged;
        GameObject.FindWithTag("CoinsTrigger").GetComponent<CoinsTrigger>().OnBonusPicked += OnBonusPicked;
        GameObject.FindWithTag("Player").GetComponent<PlayerController>().OnJumpPerformed += OnJumpPerformed;
        GameObject.FindWithTag("GameController").GetComponent<GameController>().OnGameOver += OnGameOver;

        base.OnMissionStarted();
    }

    public override void MissionPassed()
    {
        Account.OnCoinsChangedDelta -= OnCoinsChanged;
        GameObject.FindWithTag("CoinsTrigger").GetComponent<CoinsTrigger>().OnBonusPicked -= OnBonusPicked;
        GameObject.FindWithTag("Player").GetComponent<PlayerController>().OnJumpPerformed -= OnJumpPerformed;
        GameObject.FindWithTag("GameController").GetComponent<GameController>().OnGameOver -= OnGameOver;

        base.MissionPassed();
    }


    public override bool IsGoal1Completed()
    {
        return Account.MissionsTasksValues[0] >= COINS;
    }

    public override bool IsGoal2Completed()
    {
        return Account.MissionsTasksValues[1] >= JUMPS;
    }

    public override bool IsGoal3Completed()
    {
        return Account.MissionsTasksValues[2] >= HIGH_JUMPS_PICKED;
    }


    /// <summary>
    /// Progress on goal 1 resets when a game ends before COINS is reached. Example: 150 coins, then
    /// game over, puts slot 0 back to 0. A goal already met is kept.
    /// </summary>
    private void OnGameOver()
    {
        if (!IsGoal1Completed())
        {
            Account.MissionsTasksValues[0] = 0;
        }
    }


    private void OnCoinsChanged(int delta)
    {
        // Only gains count, so spending coins does not lower the per-game total.
        if (!IsGoal1Completed() && delta > 0)
        {
            Account.MissionsTasksValues[0] += delta;
            CheckIfCompleted();
        }
    }

    private void OnJumpPerformed()
    {
        if (!IsGoal2Completed())
        {
            Account.MissionsTasksValues[1]++;
            CheckIfCompleted();
        }
    }

    private void OnBonusPicked(GameController.Bonus obj)
    {
        // Other bonus types are ignored.
        if (obj == GameController.Bonus.HighJump && !IsGoal3Completed())
        {
            Account.MissionsTasksValues[2]++;
            CheckIfCompleted();
        }
    }
}

/// <summary>
/// 1. Арендовать Х игровых кубиков (Х задать в константе)
/// 2. Потратить за всё время игры ХХХХ монет (ХХХХ задать в константе)
/// 3. Получить бонус за серию ежедневных входов
/// </summary>
public class Mission3 : Mission
{
    /// <summary>
    /// Goal 1 needs DICE purchases from the shop screen, goal 2 needs SPEND_COINS spent in total,
    /// and goal 3 needs one daily-login event.
    /// </summary>
    private const int SPEND_COINS = 2000;
    private const int DICE = 1;

    public override void OnMissionStarted()
    {
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission3.goal1"), DICE));
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission3.goal2"), SPEND_COINS));
        // The goal 3 text takes no value, unlike the other two goal lines.
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission3.goal3")));

        MainScreen.Instance().GetShopScreen().OnDiceBought += OnDiceBought;
        Account.OnCoinsChangedDelta += OnCoinsChangedDelta;
        // This handler is attached to DailyRewardScreen itself rather than to an object found by
        // tag.
        DailyRewardScreen.OnLoginNextDays += OnLoginNextDays;

        base.OnMissionStarted();
    }

    public override void MissionPassed()
    {
        MainScreen.Instance().GetShopScreen().OnDiceBought -= OnDiceBought;
        Account.OnCoinsChangedDelta -= OnCoinsChangedDelta;
        DailyRewardScreen.OnLoginNextDays -= OnLoginNextDays;

        base.MissionPassed();
    }


    public override bool IsGoal1Completed()
    {
        return Account.MissionsTasksValues[0] >= DICE;
    }

    public override bool IsGoal2Completed()
    {
        return Account.MissionsTasksValues[1] >= SPEND_COINS;
    }

    public override bool IsGoal3Completed()
    {
        // A single login event is enough, so this slot goes from 0 to 1 at most.
        return Account.MissionsTasksValues[2] >= 1;
    }

    private void OnDiceBought()
    {
        if (!IsGoal1Completed())
        {
            Account.MissionsTasksValues[0]++;
            CheckIfCompleted();
        }
    }

    private void OnCoinsChangedDelta(int delta)
    {
        // Only negative deltas count as spending. Example: a delta of -300 adds 300 to slot 1, and
        // gains are ignored. The sum carries across games with no reset.
        if (!IsGoal2Completed() && delta < 0)
        {
            Account.MissionsTasksValues[1] += Mathf.Abs(delta);
            CheckIfCompleted();
        }
    }

    private void OnLoginNextDays()
    {
        if (!IsGoal3Completed())
        {
            Account.MissionsTasksValues[2]++;
            CheckIfCompleted();
        }
    }
}

/// <summary>
///  1. Проскочить Х призраков (Х задать в константе)
///  2. Набрать в одной игре более YYYY очков (YYYY задать в константе)
///  3. Набрать суммарно Z монет
/// </summary>
public class Mission4 : Mission
{
    /// <summary>
    /// Goal 1 counts dodges, goal 2 needs POINTS in one game, and goal 3 sums COINS gained across
    /// games.
    /// </summary>
    private const int DODGE = 20;
    private const int POINTS = 6000;
    private const int COINS = 2500;

    public override void OnMissionStarted()
    {
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission4.goal1"), DODGE));
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission4.goal2"), POINTS));
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission4.goal3"), COINS));

        GameObject.FindWithTag("Player").GetComponent<PlayerController>().OnDodgePerformed += OnDodgePerformed;
        Account.OnCurrentScoreChanged += OnCurrentScoreChanged;
        // The game-over handler resets goal 2 only. Goals 1 and 3 keep accumulating between games.
        GameObject.FindWithTag("GameController").GetComponent<GameController>().OnGameOver += OnGameOver;
        Account.OnCoinsChangedDelta += OnCoinsChangedDelta;

        base.OnMissionStarted();
    }

    public override void MissionPassed()
    {
        GameObject.FindWithTag("Player").GetComponent<PlayerController>().OnDodgePerformed -= OnDodgePerformed;
        Account.OnCurrentScoreChanged -= OnCurrentScoreChanged;
        GameObject.FindWithTag("GameController").GetComponent<GameController>().OnGameOver -= OnGameOver;
        Account.OnCoinsChangedDelta -= OnCoinsChangedDelta;

        base.MissionPassed();
    }


    public override bool IsGoal1Completed()
    {
        return Account.MissionsTasksValues[0] >= DODGE;
    }

    public override bool IsGoal2Completed()
    {
        return Account.MissionsTasksValues[1] >= POINTS;
    }

    public override bool IsGoal3Completed()
    {
        return Account.MissionsTasksValues[2] >= COINS;
    }

    private void OnDodgePerformed()
    {
        if (!IsGoal1Completed())
        {
            Account.MissionsTasksValues[0]++;
            CheckIfCompleted();
        }
    }

    private void OnCurrentScoreChanged(int score)
    {
        if (!IsGoal2Completed())
        {
            // The current score overwrites the slot, so the slot tracks the running game.
            Account.MissionsTasksValues[1] = score;
            CheckIfCompleted();
        }
    }

    private void OnGameOver()
    {
        // Example: a game that ends at 4000 points puts slot 1 back to 0, while a game that
        // reached 6000 has already met the goal and is kept.
        if (!IsGoal2Completed())
        {
            Account.MissionsTasksValues[1] = 0;
        }
    }

    private void OnCoinsChangedDelta(int delta)
    {
        // Gains add up over any number of games, because no handler here resets slot 2.
        if (!IsGoal3Completed() && delta > 0)
        {
            Account.MissionsTasksValues[2] += delta;
            CheckIfCompleted();
        }
    }
}

/// <summary>
///  1. Совершить Х прыжков за одну игру (Х задать в константе)
///  2. Включить защиту Y раз (Y задать в константе)
///  3. Набрать Z магнитов
/// </summary>
public class Mission5 : Mission
{
    /// <summary>
    /// Goal 1 needs JUMPS jumps in one game, goal 2 needs PROTECTIONS activations, and goal 3 is
    /// checked against DIAMONDS.
    /// </summary>
    private const int JUMPS = 30;
    private const int PROTECTIONS = 1;
    private const int DIAMONDS = 5;

    public override void OnMissionStarted()
    {
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission5.goal1"), JUMPS));
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission5.goal2"), PROTECTIONS));
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission5.goal3"), DIAMONDS));

        GameObject.FindWithTag("Player").GetComponent<PlayerController>().OnJumpPerformed += OnJumpPerformed;
        GameObject.FindWithTag("GameController").GetComponent<GameController>().OnGameOver += OnGameOver;
        GameObject.FindWithTag("Player").GetComponent<PlayerController>().OnProtectionActivated += OnProtectionActivated;
        GameObject.FindWithTag("CoinsTrigger").GetComponent<CoinsTrigger>().OnBonusPicked += OnBonusPicked;

        base.OnMissionStarted();
    }

    public override void MissionPassed()
    {
        GameObject.FindWithTag("Player").GetComponent<PlayerController>().OnJumpPerformed -= OnJumpPerformed;
        GameObject.FindWithTag("GameController").GetComponent<GameController>().OnGameOver -= OnGameOver;
        GameObject.FindWithTag("Player").GetComponent<PlayerController>().OnProtectionActivated -= OnProtectionActivated;
        GameObject.FindWithTag("CoinsTrigger").GetComponent<CoinsTrigger>().OnBonusPicked -= OnBonusPicked;

        base.MissionPassed();
    }


    public override bool IsGoal1Completed()
    {
        return Account.MissionsTasksValues[0] >= JUMPS;
    }

    public override bool IsGoal2Completed()
    {
        return Account.MissionsTasksValues[1] >= PROTECTIONS;
    }

    public override bool IsGoal3Completed()
    {
        // Goal 3 counts magnet bonuses picked.
        return Account.MissionsTasksValues[2] >= DIAMONDS;
    }

    private void OnJumpPerformed()
    {
        if (!IsGoal1Completed())
        {
            Account.MissionsTasksValues[0]++;
            CheckIfCompleted();
        }
    }

    private void OnGameOver()
    {
        // Jumps short of JUMPS are cleared at game over, so 29 jumps followed by a game over
        // return slot 0 to 0.
        if (!IsGoal1Completed())
        {
            Account.MissionsTasksValues[0] = 0;
        }
    }

    private void OnProtectionActivated()
    {
        if (!IsGoal2Completed())
        {
            Account.MissionsTasksValues[1]++;
            CheckIfCompleted();
        }
    }

    private void OnBonusPicked(GameController.Bonus bonus)
    {
        // Picks of any other bonus type leave slot 2 unchanged.
        if (!IsGoal3Completed() && bonus == GameController.Bonus.Magnet)
        {
            Account.MissionsTasksValues[2]++;
            CheckIfCompleted();
        }
    }
}

/// <summary>
/// 1. Обновить рекорд
/// 2. Взять X ракет (Х задать в константе)
/// 3. Включить ускоренный старт Z раз
/// </summary>
public class Mission6 : Mission
{
    /// <summary>
    /// HIGHSCORE is a count of high-score events rather than a score value.
    /// </summary>
    private const int HIGHSCORE = 1;
    private const int ROCKETS = 2;
    private const int HEADSTARTS = 1;

    public override void OnMissionStarted()
    {
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission6.goal1")));
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission6.goal2"), ROCKETS));
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission6.goal3"), HEADSTARTS));

        Account.OnHighScoreChanged += OnHighScoreChanged;
        GameObject.FindWithTag("CoinsTrigger").GetComponent<CoinsTrigger>().OnBonusPicked += OnBonusPicked;
        MainScreen.Instance().OnHeadstartEnabled += OnHeadstartEnabled;

        base.OnMissionStarted();
    }

    public override void MissionPassed()
    {
        Account.OnHighScoreChanged -= OnHighScoreChanged;
        GameObject.FindWithTag("CoinsTrigger").GetComponent<CoinsTrigger>().OnBonusPicked -= OnBonusPicked;
        MainScreen.Instance().OnHeadstartEnabled -= OnHeadstartEnabled;

        base.MissionPassed();
    }

    public override bool IsGoal1Completed()
    {
        // One high-score change is enough.
        return Account.MissionsTasksValues[0] >= HIGHSCORE;
    }

    public override bool IsGoal2Completed()
    {
        return Account.MissionsTasksValues[1] >= ROCKETS;
    }

    public override bool IsGoal3Completed()
    {
        return Account.MissionsTasksValues[2] >= HEADSTARTS;
    }

    /// <summary>
    /// The new high score passed in is ignored, and each raise of the high score counts as one
    /// event.
    /// </summary>
    private void OnHighScoreChanged(int obj)
    {
        if (!IsGoal1Completed())
        {
            Account.MissionsTasksValues[0]++;
            CheckIfCompleted();
        }
    }

    private void OnBonusPicked(GameController.Bonus bonus)
    {
        // Only Rocket bonuses count, and ROCKETS of them are needed.
        if (!IsGoal2Completed() && bonus == GameController.Bonus.Rocket)
        {
            Account.MissionsTasksValues[1]++;
            CheckIfCompleted();
        }
    }

    private void OnHeadstartEnabled()
    {
        if (!IsGoal3Completed())
        {
            Account.MissionsTasksValues[2]++;
            CheckIfCompleted();
        }
    }
}

/// <summary>
/// 1. Собрать X монет с включенным магнитом (Х задать в константе)
/// 2. Умереть, набрав меньше YYYYY очков (YYYYY задать в константе)
/// 3. Подобрать бонусный кубик З раз (З задать в константе)
/// </summary>
public class Mission7 : Mission
{
    /// <summary>
    /// COINS counts coins gained while the magnet is on, FAILS is the threshold for goal 2, DICE is
    /// the threshold for goal 3, and SCORE_LIMIT is the score a game must end below.
    /// </summary>
    private const int COINS = 40;
    private const int SCORE_LIMIT = 1000;
    private const int FAILS = 1;
    private const int DICE = 1;

    private PlayerController player;

    public override void OnMissionStarted()
    {
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission7.goal1"), COINS));
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission7.goal2"), SCORE_LIMIT));
        MissionGoals.Add(String.Format(I18n.GetString("missions.mission7.goal3"), DICE));


        // The player is looked up once here so that each coin delta can check the magnet without a
        // tag search.
        player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();


        Account.OnCoinsChangedDelta += OnCoinsChangedDelta;
        GameObject.FindWithTag("GameController").GetComponent<GameController>().OnGameOver += OnGameOver;
        GameObject.FindWithTag("CoinsTrigger").GetComponent<CoinsTrigger>().OnBonusPicked += OnBonusPicked;

        base.OnMissionStarted();
    }

    public override void MissionPassed()
    {
        Account.OnCoinsChangedDelta -= OnCoinsChangedDelta;
        GameObject.FindWithTag("GameController").GetComponent<GameController>().OnGameOver -= OnGameOver;
        GameObject.FindWithTag("CoinsTrigger").GetComponent<CoinsTrigger>().OnBonusPicked -= OnBonusPicked;

        base.MissionPassed();
    }


    public override bool IsGoal1Completed()
    {
        return Account.MissionsTasksValues[0] >= COINS;
    }

    public override bool IsGoal2Completed()
    {
        // One qualifying game over completes goal 2.
        return Account.MissionsTasksValues[1] >= FAILS;
    }

    public override bool IsGoal3Completed()
    {
        return Account.MissionsTasksValues[2] >= DICE;
    }


    private void OnCoinsChangedDelta(int delta)
    {
        // Example: with the magnet on, a delta of 5 adds 5 to slot 0, while coins gained with it
        // off or spent coins are ignored. The sum carries across games.
        if (!IsGoal1Completed() && player.IsMagnetEnabled() && delta > 0)
        {
            Account.MissionsTasksValues[0] += delta;
            CheckIfCompleted();
        }
    }

    private void OnGameOver()
    {
        // The score is read when the game ends. Example: ending at 800 counts for goal 2, while
        // ending at 1200 does not.
        if (!IsGoal2Completed() && Account.CurrentScore < SCORE_LIMIT)
        {
            Account.MissionsTasksValues[1]++;
            CheckIfCompleted();
        }
    }

    private void OnBonusPicked(GameController.Bonus bonus)
    {
        // Only Dice bonuses count, and the result is compared with DICE rather than FAILS.
        if (!IsGoal3Completed() && bonus == GameController.Bonus.Dice)
        {
            Account.MissionsTasksValues[2]++;
            CheckIfCompleted();
        }
    }
}
