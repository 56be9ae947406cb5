/*
 * When enabled, titles the screen with the current mission's reward and fills three goal labels
 * and tick marks from the scene's MissionsController; closing broadcasts CloseWindow to children.
 */
using UnityEngine;

public class MissionsScreen : MonoBehaviour
{
	MissionsController missionsController;
	public UILabel screenTitle;
	public UILabel[] taskLabels;
	public GameObject[] taskTicks;

	void OnEnable()
	{
		// Coins are shown once every mission has been passed; otherwise the next multiplier is
		// shown, so 2 displays 3.
		screenTitle.text = Account.IsAllMissionsPassedAtLeastOnce
			? string.Format(I18n.GetString("ui.coin_mission_reward"), Account.MISSION_COIN_REWARD)
			: string.Format(I18n.GetString("ui.multiplier_mission_reward"), Account.ScoreMultiplier + 1);
		// Looked up by tag once and cached; a GameObject tagged GameController must exist.
		if(missionsController == null)
			missionsController = GameObject.FindWithTag("GameController").GetComponent<MissionsController>();
		for(var i = 0; i < 3; i++)
			taskLabels[i].text = missionsController.CurrentMission.MissionGoals[i];

		taskTicks[0].SetActive(missionsController.CurrentMission.IsGoal1Completed());
		taskTicks[1].SetActive(missionsController.CurrentMission.IsGoal2Completed());
		taskTicks[2].SetActive(missionsController.CurrentMission.IsGoal3Completed());
	}

	void OnClosePressed()
	{
		SoundController.Instance().ButtonClick();
		BroadcastMessage("CloseWindow", SendMessageOptions.DontRequireReceiver);
	}
}
