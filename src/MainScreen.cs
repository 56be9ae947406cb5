/*
 * Drives the main menu and the in-run HUD: character choice and purchase, starting and finishing a
 * run, pause with a slowed 3-2-1 resume, headstart and protection buttons, power-up timer fills,
 * coin and score labels, and a stack of overlay screens that Escape closes. It listens to Account,
 * player, GameController and FBController events, and raises OnStartGame, OnFinishGame,
 * OnProtectionEnabled and OnHeadstartEnabled for other code. During a run it tracks one friend
 * from the Facebook user list and counts down the points needed to pass them. Start assigns
 * gameController and player, which most handlers use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Facebook;

public class MainScreen : MonoBehaviour {

	public Texture soundOn;										//	Sound On Texture
	public Texture soundOff;									//	Sound Off Texture
	public Texture panelCenterItem;								//	Layout: Selected character Background
	public Texture panelNonCenterItem;							//	Layout: Not-selected character Background
	public GameObject menu;                                     //  Main screen
	public GameObject soundButton;								//	Main screen's Sound Button
	public GameObject pausePanel;								//	Pause Panel
	public GameObject pausePanelsoundButton;					//	Pause panel's Sound Button
	public GameObject pausePanelcloseButton;					//	Pause panel's Close Button
	public GameObject pausePanelprotectionButton;				//	Pause panel's Protection Button
	public GameObject pausePanelheadstartButton;				//	Pause panel's Headstart Button
	public GameObject pausePanelFriendsScore;					//	Pause panel's Friends Scores Background Layout
	public GameObject missionScreen;                            //  Missions screen
	public GameObject leaderboardScreen;                        //  Leaderboard screen
	public GameObject dialogScreen;                             //  Dialog screen
	public GameObject continueScreen;                           //  Continue screen
	public GameObject shopScreen;                               //  Shop screen
	public GameObject gameOverScreen;                           //  Game Over screen
	public GameObject diceScreen;                               //	Dice Screen
	public GameObject transitionScreen;							//	Transition Black Screen
	public GameObject dailyRewardScreen;						//	Daily rewards Screen
	public GameObject tutorialScreen;							//	Tutorial screen
	public UIProgressBar headstartProgress;						//	Pause panel's Headstart Progress
	public GameObject timerMagnet;								//	Minimized timer for Magnet
	public GameObject timerProtection;							//	Minimized timer for Protection
	public GameObject timerRocket;								//	Minimized timer for Rocket
	public GameObject timerHighJump;							//	Minimized timer for High Jump
	public UITexture timerMagnetTexture;						//	Magnet timer fill Texture
	public UITexture timerProtectionTexture;					//	Protection timer fill Texture
	public UITexture timerRocketTexture;						//	Rocket timer fill Texture
	public UITexture timerHighJumpTexture;						//	High Jump timer fill Texture
	public UITexture pausePanelFriendsScoreTexture;				//	Player's friend image
	public UILabel    pausePanelpauseLabel;						//	Pause Label (3-2-1)
	public UILabel    pausePanelheadstartLabel;					//	Pause panel's headstart Counter
	public UILabel    pausePanelprotectionLabel;				//	Pause panel's protection Counter
	public UILabel    pausePanelFriendsScoreLabel;				//	Player's friends score
	public UILabel    coinsLabel;								//	Main screen's Coins Label
	public UILabel    scoreLabel;									//	Main screen's Current Score Label
	public UILabel    notificationLabel;							//	Main screen's Notification Label
	public UILabel	  buttonPlayLabel;								//	'Play / Buy' label
	public UICenterOnChild charactersPanel;                     //  Panel for characters preview. Scrollable
	public GameObject[] charactersPanelItems;                   //	Characters array

	public event Action OnStartGame;
	public event Action OnFinishGame;
	public event Action OnProtectionEnabled;
	public event Action OnHeadstartEnabled;
	public event Func<bool> OnEscButton;

	private GameController gameController;						//	Main GameController
	private PlayerController player;							//	Main PlayerController

	private UITexture prevCenterItem = null;					//	Previous character of Characters Panel
	/// <summary>
	/// The top is the most recently opened overlay; popping it sends CloseWindow to that screen.
	/// </summary>
	private Stack<GameObject> screenStack = new Stack<GameObject>();	//	Screens stack


	/// <summary>
	/// Caps the headstarts used in one chain and is also the denominator of the headstart progress
	/// bar.
	/// </summary>
	private const int MAX_HEADSTARTS = 3;						//	Max headstart count in a row
	/// <summary>
	/// Nonzero only during a run, so the coins label shows coins earned in the run rather than the
	/// balance.
	/// </summary>
	private int initialCoins;									//	Initial coins count (before play)
	private bool isHeadstartStarted;							//	Is headstart started (for setting to pause panel)
	private bool canShowFriendsScore;							//	Can show friends score
	private int headstartsInRow;								//	How many headstarts (consistent)
	/// <summary>
	/// Moves toward 0 each time the player passes the tracked friend; once it goes below 0, the
	/// friend panel is hidden.
	/// </summary>
	private int userFBIndex;									//	Index of the tracked friend in the user list
	private FBUserData userDataFB;								//	Tracked friend's data

	/// <summary>
	/// Looks up the object named "Main Screen" on every call instead of caching it.
	/// </summary>
	public static MainScreen Instance() {
		return GameObject.Find("Main Screen").GetComponent<MainScreen>();
	}

	private void Start() {
		gameController = GameObject.FindWithTag("GameController").GetComponent<GameController>();
		gameController.OnCantUseHeadstart += OnCantUseHeadstart;
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		player.OnPlayerDead += OnPlayerDead;
		player.OnTimerRocketChanged += OnTimerRocketChanged;
		player.OnTimerHighJumpChanged += OnTimerHighJumpChanged;
		player.OnTimerMagnetChanged += OnTimerMagnetChanged;
		player.OnTimerProtectionChanged += OnTimerProtectionChanged;
		gameController.OnGameOver += OnGameOver;

		UpdateSoundButton(soundButton);

		SetLabelValues();

		// Subscribed before CenterOn so that centering on the saved character can report back
		// through OnCharPanelCentered and set the play or buy label.
		charactersPanel.onFinished += OnCharPanelCentered;
		charactersPanel.CenterOn(charactersPanelItems[Account.PlayerIndex].transform);

		Account.OnHeadstartsChanged += OnHeadstartsChanged;
		Account.OnProtectionsChanged += OnProtectionsChanged;
		Account.OnCoinsChanged += OnCoinsChanged;
		Account.OnCurrentScoreChanged += OnCurrentScoreChanged;
		Account.OnHighScoreChanged += OnCurrentScoreChanged;

		FBController.Instance().OnImageLoaded += OnImageLoaded;
		FBController.Instance().OnScoreRead +=OnScoreRead;

		// Because StopAllCoroutines in OnStartGamePressed stops this component's coroutines, a run
		// started within this half-second delay cancels the daily reward window.
		StartCoroutine(
			Actions.DelayCall(() => {
				DailyRewardScreen.ShowDailyRewardWindow(dailyRewardScreen);
			}, .5f)
		);
	}

	private void OnDestroy() {
		Account.OnHeadstartsChanged -= OnHeadstartsChanged;
		Account.OnProtectionsChanged -= OnProtectionsChanged;
		Account.OnCoinsChanged -= OnCoinsChanged;
		Account.OnCurrentScoreChanged -= OnCurrentScoreChanged;
		Account.OnHighScoreChanged -= OnCurrentScoreChanged;
	}

	/// <summary>
	/// Moves the highlight background from the previously centered character to the new one, then
	/// sets the play button text. The centered object's name must parse as an integer character
	/// index, used for both UnlockedUnits and pricesForCharacters; a non-numeric name throws in
	/// int.Parse.
	/// </summary>
	private void OnCharPanelCentered() {
		UITexture currentCenterItem = charactersPanel.centeredObject.GetComponentInChildren<UITexture>();

		if(prevCenterItem != currentCenterItem) {
			if(prevCenterItem != null) {
				prevCenterItem.mainTexture = panelNonCenterItem;
			}
			charactersPanel.centeredObject.GetComponentInChildren<UITexture>().mainTexture = panelCenterItem;
			prevCenterItem = charactersPanel.centeredObject.GetComponentInChildren<UITexture>();
		}

		int centeredCharIndex = int.Parse(charactersPanel.centeredObject.name);
		if(!Account.UnlockedUnits.Contains(centeredCharIndex)) {
			bool isCanBuy  = Account.pricesForCharacters[centeredCharIndex] <= Account.Coins;
			// Locked characters show their price, using a different string when coins fall short:
			// a price of 3000 with 2500 coins picks ui.buy_for_no_money.
			buttonPlayLabel.text = string.Format((isCanBuy) ? I18n.GetString("ui.buy_for") : I18n.GetString("ui.buy_for_no_money"), Account.pricesForCharacters[centeredCharIndex]);
		} else {
			buttonPlayLabel.text = I18n.GetString("ui.play");
		}
	}

	private void OnCoinsChanged(int coins) {
		// A run started with 5000 coins and now at 5120 shows 120; outside a run initialCoins is
		// 0, so the total is shown.
		coinsLabel.text = (coins - initialCoins).ToString();
	}

	private void OnCurrentScoreChanged(int score) {
		// The multiplier is appended, giving text such as 1500x2.
		scoreLabel.text = score.ToString() + "x" + Account.ScoreMultiplier;

		// The gap is the tracked friend's score minus the player's, so a friend at 1200 and a
		// score of 1000 shows 200. Once the score passes the friend, the label shows 0 for that
		// update and tracking moves to the previous list entry. The panel pulses if that friend's
		// portrait is cached, and past entry 0 the panel is turned off.
		if(pausePanelFriendsScore.activeInHierarchy && userDataFB != null) {
			int pointsToBeat = int.Parse(userDataFB.userScore) - score;
			if(pointsToBeat < 0) {
				pointsToBeat = 0;
				userFBIndex--;
				if(userFBIndex >= 0) {
					userDataFB = FBController.Instance().UserList[userFBIndex];
					if(FBController.Instance().friendImages.ContainsKey(userDataFB.userId)) {
						pausePanelFriendsScoreTexture.mainTexture = FBController.Instance().friendImages[userDataFB.userId];
						TweenScale scale = pausePanelFriendsScore.GetComponent<TweenScale>();
						scale.ResetToBeginning();
						scale.PlayForward();
					}
				} else {
					ActivateFriendsScore(false);
				}
			}
			pausePanelFriendsScoreLabel.text = pointsToBeat.ToString();
		}
	}

	private void OnPlayerDead(bool isInvulnerable) {
		if(isInvulnerable) {
			transitionScreen.SetActive(true);
		}
	}

	private void OnGameOver() {
		FinishGame();
	}

	private void FinishGame() {
		// initialCoins is reset first so the coins label shows the full balance again; the score
		// label returns to the high score.
		initialCoins = 0;
		OnCoinsChanged(Account.Coins);
		OnCurrentScoreChanged(Account.HighScore);

		menu.SetActive(true);
		pausePanel.SetActive(false);

		UpdateSoundButton(soundButton);

		// The shop tutorial dialog appears only after a finished run while this flag is still
		// false.
		if(!Account.IsShopTutorialShown) {
			ShowShopTutorialScreen();
			Account.IsShopTutorialShown = true;
		}
	}

	/// <summary>
	/// Acts on the centered character. A locked one is bought when affordable (coins spent,
	/// unlocked, selected, saved); otherwise the buy-coins dialog opens. An unlocked one is
	/// selected and a run starts.
	/// </summary>
	private void OnStartGamePressed() {
		int centeredCharIndex = int.Parse(charactersPanel.centeredObject.name);
		if(!Account.UnlockedUnits.Contains(centeredCharIndex)) {
			bool isCanBuy  = Account.pricesForCharacters[centeredCharIndex] <= Account.Coins;
			if(isCanBuy) {
				Account.Coins -= Account.pricesForCharacters[centeredCharIndex];
				Account.UnlockedUnits.Add(centeredCharIndex);
				Account.PlayerIndex = centeredCharIndex;
				Account.Save();
				charactersPanel.Recenter();
				FlurryController.Instance().LogCharacterBought(centeredCharIndex);
			} else {
				ShowBuyCoinsScreen();
			}
		} else {
			Account.PlayerIndex = centeredCharIndex;
			Account.Save();
			
			menu.SetActive(false);
			pausePanel.SetActive(true);
			
			UpdateSoundButton(pausePanelsoundButton);
			ResetHeadstartValues();
			
			// Taken before the label refresh below, so the coins label starts the run at 0.
			initialCoins = Account.Coins;
			
			OnCurrentScoreChanged(0);
			OnCoinsChanged(initialCoins);
			
			pausePanelpauseLabel.gameObject.SetActive(false);
			
			// Cancels any pending resume countdown or delayed call on this component and restores
			// normal speed before listeners start the run.
			StopAllCoroutines();
			Time.timeScale = 1.0f;
			
			if(OnStartGame != null) {
				OnStartGame();
			}
			
			ActivateFriendsScore(true);

			pausePanelprotectionButton.SetActive(true);
			// Headstart is offered at run start only when GameController allows it.
			pausePanelheadstartButton.SetActive(gameController.CanUseHeadstart());
		}

		SoundController.Instance().ButtonClick();
	}

	/// <summary>
	/// Tracking starts at the last entry of UserList and walks backward in OnCurrentScoreChanged.
	/// When value is false or the list is empty, the panel is hidden. The label starts as the
	/// friend's raw score string, which equals the gap while the player's score is 0.
	/// </summary>
	private void ActivateFriendsScore(bool value) {
		canShowFriendsScore = value;
		if(canShowFriendsScore && FBController.Instance().UserList.Count > 0) {
			userFBIndex = FBController.Instance().UserList.Count - 1;
			userDataFB = FBController.Instance().UserList[userFBIndex];
			pausePanelFriendsScoreLabel.text = userDataFB.userScore;
			if(FBController.Instance().friendImages.ContainsKey(userDataFB.userId)) {
				pausePanelFriendsScoreTexture.mainTexture = FBController.Instance().friendImages[userDataFB.userId];
			}
			pausePanelFriendsScore.SetActive(true);
		} else {
			pausePanelFriendsScore.SetActive(false);
		}
	}

	/// <summary>
	/// Takes the button as a parameter so one handler serves both the menu and the pause-panel
	/// sound buttons.
	/// </summary>
	private void OnSoundPressed(GameObject button) {
		SoundController.Instance().ButtonClick();
		Account.IsSfxEnabled = !Account.IsSfxEnabled;
		UpdateSoundButton(button);
	}

	private void OnShopPressed() {
		SoundController.Instance().ButtonClick();
		SetActiveScreen(shopScreen, true);
	}

	private void OnClosePressed() {
		SoundController.Instance().ButtonClick();

		// During a run this pauses and, when OnFinishGame has listeners, ends the run; on the menu
		// it asks for confirmation before quitting the app.
		if(gameController.IsGameStarted) {
			OnPausePressed();
			if(OnFinishGame != null) {
				OnFinishGame();
				FinishGame();
			}

			EveryplayController.StopRecording();
		} else {
			SetActiveScreen(dialogScreen, true);
			DialogScreen ds = dialogScreen.GetComponent<DialogScreen>();
			ds.SetText(I18n.GetString("ui.exit_prompt"));
			ds.OnClosePressed += HideTopScreen;
			ds.OnOkPressed += ExitScreenOnOkPressed;
		}
	}

	private void ExitScreenOnOkPressed() {
		Application.Quit();
	}

	private void OnMissionsPressed() {
		SoundController.Instance().ButtonClick();
		SetActiveScreen(missionScreen, true);
	}

	private void OnLeaderboardPressed() {
		SoundController.Instance().ButtonClick();
		SetActiveScreen(leaderboardScreen, true);
	}

	public void OnVKPressed() {
		SoundController.Instance().ButtonClick();
		Application.OpenURL("https://vk.com/share.php?url=https://game.example/share&title=Goat%20Insanity%3A%20Run&description=Free%20runner%20for%20Android!%20%23GoatInsanity&image=https://game.example/icon.png&noparse=true");
		FlurryController.Instance().LogSocialButtonPressed("VK");
	}

	public void OnFacebookPressed() {
		SoundController.Instance().ButtonClick();
		FBController.Instance().PostFacebook();
		FlurryController.Instance().LogSocialButtonPressed("Facebook");
	}

	public void OnTwitterPressed() {
		SoundController.Instance().ButtonClick();
		// Shares the current run's score, falling back to the high score when the current score is
		// 0.
		string score = (Account.CurrentScore == 0) ? Account.HighScore.ToString() : Account.CurrentScore.ToString();
		string message = "I just got " + score + " in free Android game Goat Insanity: Run #GoatInsanity https://game.example/share";
		string TWEET_URL = "http://twitter.com/intent/tweet";
		string TWEET_LANG = "en";
		// Text and language are escaped so the spaces, '#' and ':' in the message survive as query
		// parameters.
		string url = TWEET_URL +
			"?text=" + WWW.EscapeURL(message) +
				"&lang=" + WWW.EscapeURL(TWEET_LANG);
		Application.OpenURL(url);
		FlurryController.Instance().LogSocialButtonPressed("Twitter");
	}

	private void OnPausePressed() {
		SoundController.Instance().ButtonClick();

		// Any timeScale above 0, including the slowed countdown, counts as running. Pressing pause
		// during the countdown therefore pauses again, and StopAllCoroutines cancels the
		// countdown.
		bool isStarted = Time.timeScale > 0;
		if(isStarted) {
			Time.timeScale = 0f;
			
			pausePanelcloseButton.SetActive(true);
			pausePanelsoundButton.SetActive(true);

			// Run-only controls are hidden while paused; Unpause decides which ones to show again.
			pausePanelFriendsScore.SetActive(false);
			pausePanelprotectionButton.SetActive(false);
			pausePanelheadstartButton.SetActive(false);
			headstartProgress.gameObject.SetActive(false);

			pausePanelpauseLabel.gameObject.SetActive(true);
			TweenScale scale = pausePanelpauseLabel.GetComponent<TweenScale>();
			scale.ResetToBeginning();
			scale.PlayForward();
			pausePanelpauseLabel.text = I18n.GetString("ui.pause");
			StopAllCoroutines();
		} else {
			StartCoroutine(Unpause());
		}
	}

	/// <summary>
	/// Ramps speed through 0.3, 0.5 and 0.75 to 1 while showing 3, 2, 1. WaitForSeconds counts
	/// scaled time, so each step lasts about half a real second: 0.15/0.3, 0.25/0.5 and 0.375/0.75.
	/// </summary>
	private IEnumerator Unpause() {
		pausePanelcloseButton.SetActive(false);
		pausePanelsoundButton.SetActive(false);

		pausePanelprotectionButton.SetActive(true);
		// The friends panel returns only when tracking is allowed and there is user data.
		if(canShowFriendsScore && FBController.Instance().UserList.Count > 0) {
			pausePanelFriendsScore.SetActive(true);
		}
		// The button stays available mid-chain even when a new headstart is otherwise not allowed,
		// and never past MAX_HEADSTARTS in a row.
		pausePanelheadstartButton.SetActive((gameController.CanUseHeadstart() || isHeadstartStarted) && headstartsInRow < MAX_HEADSTARTS);
		headstartProgress.gameObject.SetActive(isHeadstartStarted);

		TweenScale tween = pausePanelpauseLabel.GetComponent<TweenScale>();
		Time.timeScale = 0.3f;
		tween.ResetToBeginning();
		tween.PlayForward();
		pausePanelpauseLabel.text = "3";
		
		yield return new WaitForSeconds(0.15f);

		tween.ResetToBeginning();
		tween.PlayForward();
		Time.timeScale = 0.5f;
		pausePanelpauseLabel.text = "2";
		
		yield return new WaitForSeconds(0.25f);
		
		tween.ResetToBeginning();
		tween.PlayForward();
		Time.timeScale = 0.75f;
		pausePanelpauseLabel.text = "1";
		
		yield return new WaitForSeconds(0.375f);
		
		Time.timeScale = 1f;
		pausePanelpauseLabel.gameObject.SetActive(false);
	}

	private void UpdateSoundButton(GameObject button) {
		button.GetComponent<UITexture>().mainTexture = (Account.IsSfxEnabled) ? soundOn : soundOff;
	}

	private void OnApplicationPause(bool value) {
		bool isStarted = Time.timeScale > 0f;
		if(gameController != null && gameController.IsGameStarted && isStarted != value) {
			OnPausePressed();
		}
	}

	/// <summary>
	/// While a headstart chain runs, the button is left in place so the chain can continue.
	/// </summary>
	private void OnCantUseHeadstart() {
		if(!isHeadstartStarted) {
			pausePanelheadstartButton.SetActive(false);
		}
	}

	/// <summary>
	/// Needs a protection in stock and no active invulnerability; listeners are notified before the
	/// count drops.
	/// </summary>
	private void OnProtectionPressed() {
		SoundController.Instance().ButtonClick();
		if(Account.Protections > 0 && !player.IsInvulnerable) {
			if(OnProtectionEnabled != null) {
				OnProtectionEnabled();
			}
			Account.Protections--;
		}
	}

	/// <summary>
	/// Each press extends the chain. The finish handler is attached only on the first press, so it
	/// runs once per chain. The bar shows presses out of MAX_HEADSTARTS (2 presses gives 0.667),
	/// and the third press hides the button.
	/// </summary>
	private void OnHeadstartPressed() {
		SoundController.Instance().ButtonClick();
		if(Account.Headstarts > 0) {
			if(OnHeadstartEnabled != null) {
				OnHeadstartEnabled();
			}
			Account.Headstarts--;

			if(!isHeadstartStarted) {
				player.OnHeadstartFinished += OnHeadstartFinished;
				isHeadstartStarted = true;
			}

			headstartsInRow++;
			headstartProgress.gameObject.SetActive(true);
			headstartProgress.value = headstartsInRow / (float)MAX_HEADSTARTS;
			if(headstartsInRow >= MAX_HEADSTARTS) {
				pausePanelheadstartButton.SetActive(false);
			}
		}
	}

	private void OnProtectionsChanged(int value) {
		pausePanelprotectionLabel.text = value.ToString();
	}

	private void OnHeadstartsChanged(int value) {
		pausePanelheadstartLabel.text = value.ToString();
	}

	/// <summary>
	/// Ends the chain: the handler detaches itself and clears the counters, so the next headstart
	/// starts a new chain of up to MAX_HEADSTARTS.
	/// </summary>
	private void OnHeadstartFinished() {
		pausePanelheadstartButton.SetActive(false);
		headstartProgress.gameObject.SetActive(false);
		player.OnHeadstartFinished -= OnHeadstartFinished;
		ResetHeadstartValues();
	}

	private void ResetHeadstartValues() {
		isHeadstartStarted = false;
		headstartsInRow = 0;
	}

	/// <summary>
	/// Seeds every label from current Account values; outside a run the score label shows the high
	/// score.
	/// </summary>
	private void SetLabelValues() {
		OnCoinsChanged(Account.Coins);
		OnCurrentScoreChanged(Account.HighScore);
		OnHeadstartsChanged(Account.Headstarts);
		OnProtectionsChanged(Account.Protections);
	}

	/// <summary>
	/// With canReplaceCurrentWindow true, the top screen is popped and sent CloseWindow before the
	/// new one is pushed, unless the same screen is already on top and active. With false, the new
	/// screen is stacked over the current one, which stays open, and even a screen already on the
	/// stack is pushed again.
	/// </summary>
	public void SetActiveScreen(GameObject screen, bool canReplaceCurrentWindow = true) {
		if(canReplaceCurrentWindow) {
			if(screenStack.Count == 0 || screenStack.Peek() != screen || !screenStack.Peek().activeSelf) {
				if(screenStack.Count > 0) {
					screenStack.Pop().BroadcastMessage("CloseWindow", SendMessageOptions.DontRequireReceiver);
				}
				
				screenStack.Push(screen);
				screen.SetActive(true);
			}
		} else {
			screenStack.Push(screen);
			screen.SetActive(true);
		}
	}

	/// <summary>
	/// Any OnEscButton listener can veto the close by returning false; with several listeners only
	/// the last one's result counts, as with any multicast Func.
	/// </summary>
	public void HideTopScreen() {
		if(OnEscButton == null || OnEscButton != null && OnEscButton()) {
			if(screenStack.Count > 0) {
				screenStack.Pop().BroadcastMessage("CloseWindow", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Escape pauses or resumes a run, otherwise closes the top overlay, and with no overlay open
	/// shows the exit prompt.
	/// </summary>
	private void Update() {
		if(Input.GetKeyUp(KeyCode.Escape)) {
			if(gameController.IsGameStarted) {
				OnPausePressed();
			}
			else if(screenStack.Count > 0) {
				HideTopScreen();
			} else {
				OnClosePressed();
			}
		}
	}

	public void ShowContinueScreen() {
		SetActiveScreen(continueScreen, true);
	}

	public void ShowGameOverScreen() {
		SetActiveScreen(gameOverScreen, true);
	}

	public void ShowDiceScreen() {
		// The dice screen is stacked over the current screen instead of replacing it.
		SetActiveScreen(diceScreen, false);
	}

	public void ShowLeaderboardScreen() {
		SetActiveScreen(leaderboardScreen, true);
	}

	public void ShowTutorialScreen() {
		tutorialScreen.SetActive(true);
	}

	// Try to open Premium tab (in shop)
	public void ShowShopPremiumTab() {
		SetActiveScreen(shopScreen, false);
		shopScreen.GetComponent<ShopScreen>().ActivatePanel(3);
		shopScreen.GetComponent<ShopScreen>().buttonBack.SetActive(false);
	}

	public ContinueScreen GetContinueScreen() {
		return continueScreen.GetComponent<ContinueScreen>();
	}

	public GameOverScreen GetGameOverScreen() {
		return gameOverScreen.GetComponent<GameOverScreen>();
	}

	public DialogScreen GetDialogScreen() {
		return dialogScreen.GetComponent<DialogScreen>();
	}

	public DiceScreen GetDiceScreen() {
		return diceScreen.GetComponent<DiceScreen>();
	}

	public ShopScreen GetShopScreen() {
		return shopScreen.GetComponent<ShopScreen>();
	}

	/// <summary>
	/// The fill is remaining time over the full duration: 3 s left of a 6 s RocketTime gives 0.5. A
	/// value of 0 or less hides the timer; the other three timers follow the same rule.
	/// </summary>
	private void OnTimerRocketChanged(float value) {
		if(value > 0f) {
			if(!timerRocket.activeSelf) {
				timerRocket.SetActive(true);
			}
			timerRocketTexture.fillAmount = value / Account.RocketTime;
		} else {
			timerRocket.SetActive(false);
		}
	}

	private void OnTimerHighJumpChanged(float value) {
		if(value > 0f) {
			if(!timerHighJump.activeSelf) {
				timerHighJump.SetActive(true);
			}
			timerHighJumpTexture.fillAmount = value / Account.HighJumpTime;
		} else {
			timerHighJump.SetActive(false);
		}
	}
	
	private void OnTimerMagnetChanged(float value) {
		if(value > 0f) {
			if(!timerMagnet.activeSelf) {
				timerMagnet.SetActive(true);
			}
			timerMagnetTexture.fillAmount = value / Account.MagnetTime;
		} else {
			timerMagnet.SetActive(false);
		}
	}

	private void OnTimerProtectionChanged(float value) {
		if(value > 0f) {
			if(!timerProtection.activeSelf) {
				timerProtection.SetActive(true);
			}
			// Protection uses the fixed PROTECTION_TIME of 40 seconds: 10 seconds left gives 0.25.
			timerProtectionTexture.fillAmount = value / Account.PROTECTION_TIME;
		} else {
			timerProtection.SetActive(false);
		}
	}

	/// <summary>
	/// Stacks a not-enough-coins dialog over the current screen; OK closes it and opens the shop's
	/// premium tab.
	/// </summary>
	private void ShowBuyCoinsScreen() {
		DialogScreen ds    = Instance().GetDialogScreen();
		ds.OnOkPressed    += BuyCoinsOnOkPressed;
		ds.OnClosePressed += Instance().HideTopScreen;
		ds.SetText(I18n.GetString("ui.shop.not_enough_coins"));
		Instance().SetActiveScreen(ds.gameObject, false);
	}

	private void BuyCoinsOnOkPressed() {
		Instance().HideTopScreen();
		ShowShopPremiumTab();
	}

	/// <summary>
	/// Turning the label off before setting the text and on again makes it pass through enabling
	/// each time, even when a notification is already showing.
	/// </summary>
	public void ShowNotification(string text) {
		notificationLabel.gameObject.SetActive(false);
		notificationLabel.text = text;
		notificationLabel.gameObject.SetActive(true);
	}

	/// <summary>
	/// Swaps in a portrait that arrives late for the friend currently being tracked.
	/// </summary>
	private void OnImageLoaded(string id, Texture texture) {
		if(pausePanelFriendsScore.activeInHierarchy && id == userDataFB.userId) {
			pausePanelFriendsScoreTexture.mainTexture = FBController.Instance().friendImages[userDataFB.userId];
		}
	}

	/// <summary>
	/// A fresh score list resets tracking to its last entry, but only while a run allows the
	/// friends panel.
	/// </summary>
	private void OnScoreRead() {
		if(canShowFriendsScore) {
			ActivateFriendsScore(true);
		}
	}

	/// <summary>
	/// Stacks a dialog over the current screen: OK opens the shop, and close pops the dialog.
	/// </summary>
	private void ShowShopTutorialScreen() {
		DialogScreen ds = GetDialogScreen();
		ds.OnOkPressed += OnShopPressed;
		ds.OnClosePressed += HideTopScreen;
		ds.SetText(I18n.GetString("ui.tutor_shop"));
		Instance().SetActiveScreen(ds.gameObject, false);
	}
}
