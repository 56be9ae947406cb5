/*
 * Starts an Everyplay recording when a game starts, capped at three minutes, and stops it with the
 * run's score as metadata. If recording isn't supported at game start, the static flag defers the
 * start until ReadyForRecording reports it enabled. StopRecording clears that flag, so a late
 * ready signal can't start a recording after the run.
 */
using UnityEngine;

public class EveryplayController : MonoBehaviour
{
	// start recording once Everyplay reports it is ready
	private static bool hasToStartRecording;

	void Start()
	{
		MainScreen.Instance().OnStartGame += OnStartGame;
		Everyplay.SetMaxRecordingMinutesLength(3);
		Everyplay.ReadyForRecording += ReadyForRecording;
	}

	void OnStartGame()
	{
		if (Everyplay.IsRecordingSupported())
		{
			if (Everyplay.IsRecording() == false)
			{
				Everyplay.StartRecording();
			}
		}
		else
		{
			hasToStartRecording = true;
		}
	}

	public static void StopRecording()
	{
		hasToStartRecording = false;
		Everyplay.SetMetadata("score", Account.CurrentScore);
		Everyplay.StopRecording();
	}

	void ReadyForRecording(bool enabled)
	{
		if (hasToStartRecording && enabled)
		{
			if (Everyplay.IsRecording() == false)
			{
				Everyplay.StartRecording();
				hasToStartRecording = false;
			}
		}
	}
}

/// <summary>
/// Plain data holder; the score is kept as a string.
/// </summary>
public class FBUserData
{
    public string userId;
    public string userName;
    public string userScore;
}
