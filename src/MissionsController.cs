/*
 * At Start, runs the mission that matches Account.MissionStep and listens for it to be passed.
 * Each pass advances the step and launches the next mission; after step 9 the step wraps back to 1
 * and the account is marked as having passed every mission once.
 */
using UnityEngine;

public class MissionsController : MonoBehaviour
{
    public const int LAST_MISSION = 9;

    private int currentMission;

    // Use this for initialization
    private void Start () {
        LaunchMission();
    }

    public Mission CurrentMission { get; private set; }

    private void LaunchMission()
    {
        // Any step outside 1 to 9 reaches the default case and leaves CurrentMission null, so no
        // mission runs.
        currentMission = Account.MissionStep;
        CurrentMission = null;

        switch (currentMission)
        {
            case 1:
                CurrentMission = new Mission1();
                break;

            case 2:
                CurrentMission = new Mission2();
                break;

            case 3:
                CurrentMission = new Mission3();
                break;

            case 4:
                CurrentMission = new Mission4();
                break;

            case 5:
                CurrentMission = new Mission5();
                break;

            case 6:
                CurrentMission = new Mission6();
                break;

            case 7:
                CurrentMission = new Mission7();
                break;

            case 8:
                CurrentMission = new Mission8();
                break;

            case 9:
                CurrentMission = new Mission9();
                break;

            default:
                // The wrong id is logged only in debug builds; release builds stay silent.
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("Wrong mission id.");
                }
                break;
        }

        if (CurrentMission != null)
        {
            // The subscription comes before OnMissionStarted, so the controller is already
            // listening once the mission's handlers are attached.
            CurrentMission.OnMissionPassed += OnMissionPassed;
            CurrentMission.OnMissionStarted();
        }
    }

    private void OnMissionPassed()
    {
        // Example: step 4 becomes 5, while step 9 sets the flag and returns to 1, and the next
        // mission is then launched right away.
        if (Account.MissionStep != LAST_MISSION)
        {
            Account.MissionStep++;
        }
        else
        {
            Account.IsAllMissionsPassedAtLeastOnce = true;
            Account.MissionStep = 1;
        }

        LaunchMission();
    }

    public void SkipMission()
    {
        // This runs the full pass path (unsubscribing, slot reset, advance and possible reward)
        // and needs CurrentMission to be set; with it null the call throws.
        CurrentMission.MissionPassed();
    }
}
