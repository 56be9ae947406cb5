/*
 * Shows the game-over result when enabled. It shows only the player's animal and builds a
 * localized verdict comparing the current score with the high score. It shows the replay button if
 * a recording is running, otherwise the social buttons, and then stops recording. The button
 * handlers play a click sound and hand off to MainScreen, Everyplay or Facebook login. Disabling
 * the screen raises OnScreenClosed.
 */
using System;
using UnityEngine;

public class GameOverScreen : MonoBehaviour
{
	public UILabel resultLabel;
	public GameObject[] animals;
	public GameObject socialButtons;
	public GameObject replayButton;

	public event Action OnScreenClosed;

	void OnEnable()
	{
		foreach (var animal in animals)
			animal.SetActive(false);
		// All animals are hidden first so only the entry for Account.PlayerIndex stays visible;
		// the array needs an entry for every player index.
		animals[Account.PlayerIndex].SetActive(true);

		string result = string.Format(I18n.GetString("ui.gameover.result"), Account.CurrentScore);
		// Example with a high score of 1000: 800 is above 700 and gets good_score, 400 is above
		// 300 and gets can_better, and 200 gets try_again. With a high score of 0, any positive
		// score counts as new.
		if(Account.CurrentScore > Account.HighScore)
			result += I18n.GetString("ui.gameover.new_highscore");
		else if(Account.CurrentScore > Account.HighScore * 0.7f)
			result += I18n.GetString("ui.gameover.good_score");
		else if(Account.CurrentScore > Account.HighScore * 0.3f)
			result += I18n.GetString("ui.gameover.can_better");
		else
			result += I18n.GetString("ui.gameover.try_again");

		resultLabel.text = result;

		// This check runs before StopRecording below, so it still reflects whether this run was
		// being recorded.
		if(Everyplay.IsRecording())
		{
			replayButton.SetActive(true);
			socialButtons.SetActive(false);
		}
		else
		{
			replayButton.SetActive(false);
			socialButtons.SetActive(true);
		}
		EveryplayController.StopRecording();
	}

	void OnDisable()
	{
		if(OnScreenClosed != null)
			OnScreenClosed();
	}

	void OnClosePressed()
	{
		SoundController.Instance().ButtonClick();
		MainScreen.Instance().HideTopScreen();
	}

	void OnEveryplayPressed()
	{
		SoundController.Instance().ButtonClick();
		Everyplay.ShowSharingModal();
	}

	void OnVKPressed()
	{
		SoundController.Instance().ButtonClick();
		MainScreen.Instance().OnVKPressed();
	}

	void OnTwitterPressed()
	{
		SoundController.Instance().ButtonClick();
		MainScreen.Instance().OnTwitterPressed();
	}

	void OnFacebookPressed()
	{
		SoundController.Instance().ButtonClick();
		// Login starts only when the SDK is initialized and not logged in; every other case,
		// including uninitialized, goes to MainScreen.
		if(FB.IsInitialized && !FB.IsLoggedIn)
			FB.Login("user_friends, publish_actions", FBController.Instance().FbLoginDelegate);
		else
			MainScreen.Instance().OnFacebookPressed();
	}
}
