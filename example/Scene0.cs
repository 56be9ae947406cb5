// Scene 0, built in code: the objects, names, tags, components and field values that the scripts
// look up. Art and sounds are blank placeholders.
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scene0
{
	/// <summary>
	/// X positions of the left, middle and right lanes, 2.1 apart. The player starts at 50, the
	/// middle lane.
	/// </summary>
	public static readonly float[] Lanes = { 47.9f, 50, 52.1f };

	static GameObject Obj(string name, GameObject parent = null, string tag = "Untagged", float x = 0, float y = 0, float z = 0, bool active = true)
	{
		// Position is set as localPosition after parenting, so x, y and z are offsets from the
		// parent, as the coins in CoinRow rely on.
		GameObject go = new GameObject(name) { tag = tag };
		go.transform.parent = parent == null ? null : parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		go.SetActive(active);
		return go;
	}

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
	{
		return go.Add(new BoxCollider { center = center, size = size, isTrigger = trigger });
	}

	static UILabel Label(string name, GameObject parent, bool active = true)
	{
		return Obj(name, parent, active: active).Add(new UILabel());
	}

	static UITexture Texture(string name, GameObject parent, bool active = true)
	{
		return Obj(name, parent, active: active).Add(new UITexture());
	}

	/// <summary>Sets a private [SerializeField] as the scene file would.</summary>
	static void Set(object target, string field, object value)
	{
		// Finds the field by name, public or not. A name that does not exist makes GetField return
		// null, so the call throws instead of setting nothing.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	/// <summary>A screen, inactive, whose window child scales in on enable and closes it.</summary>
	static GameObject Screen(string name, GameObject parent, out GameObject window)
	{
		// The screen starts inactive while its window child is active, so the window's
		// ScaleOnEnable and tween become active in the hierarchy only when a script activates the
		// screen.
		GameObject screen = Obj(name, parent, active: false);
		window = Obj(name + " Window", screen);
		// Scales from 0.01 to full size over 0.3 s and is created disabled.
		window.Add(new TweenScale { from = Vector3.one * 0.01f, to = Vector3.one, duration = 0.3f, enabled = false });
		window.Add(new ScaleOnEnable());
		return screen;
	}

	/// <summary>
	/// Enum names in declaration order. BuildPlayer's models and the game-over portraits both use
	/// them, so the two arrays match index by index.
	/// </summary>
	static string[] Characters { get { return System.Enum.GetNames(typeof(FlurryController.CharacterNames)); } }

	public static void Build()
	{
		GameObject light = Obj("Light");
		light.Add(new TweenColor { from = new Color(1, 1, 1), to = new Color(0.2f, 0.2f, 0.5f), enabled = false });

		GameObject controller = Obj("GameController", tag: "GameController");
		controller.Add(new GameController { gameLight = light, GameTimeScale = 0.9f });
		controller.Add(new AnimationHash());
		SoundController sound = controller.Add(new SoundController());
		// Gives every non-public instance AudioClip field of SoundController a clip named after
		// the field, so none is left null.
		foreach (FieldInfo clip in typeof(SoundController).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(AudioClip)))
			clip.SetValue(sound, new AudioClip(clip.Name));
		controller.Add(new FBController { defaultPortrait = new Texture("DefaultPortrait") });
		controller.Add(new FlurryController());
		controller.Add(new MissionsController());
		controller.Add(new UnityAdsController());
		controller.Add(new EveryplayController());

		Obj("MusicAudioSource").Add(new AudioSource());
		Obj("CoinsAudioSource").Add(new AudioSource());
		// Tagged MainCamera, the tag Unity's Camera.main looks for.
		Obj("Main Camera", tag: "MainCamera").Add(new Camera());
		Obj("SlidePanel").Add(new SlidePanel());

		BuildPlayer();
		BuildLevel();
		BuildMainScreen();

		Obj("LoadingScreen").Add(new UITexture { alpha = 0 });
	}

	static void BuildPlayer()
	{
		GameObject player = Obj("Player", tag: Tags.player, x: 50, y: 0.3f, z: 15);
		player.Add(new Rigidbody());
		// The box spans local y -0.3 to 1.7. With the player at y 0.3 it reaches from world y 0 to
		// 2, resting on the ground boxes, whose top is at 0.
		Box(player, new Vector3(0, 0.7f, 0), new Vector3(0.8f, 2, 1));
		Obj("Halo", player);
		// Trigger 7 wide, centred 5 ahead. From x 50 it covers 46.5 to 53.5, all three lanes, and
		// z from 1 behind the player to 11 ahead.
		Box(Obj("CoinsMagnet", player), new Vector3(0, 1, 5), new Vector3(7, 4, 12), true).gameObject.Add(new CoinsMagnet());
		Obj("Rocket", player);
		GameObject model = Obj("Model", player);
		model.Add(new TweenRotation { enabled = false, ignoreTimeScale = false, duration = 0.3f });
		// One child per character name, each with an Animator; the same array becomes
		// PlayerController.models.
		GameObject[] models = Characters.Select(n => Obj(n, model)).ToArray();
		foreach (GameObject m in models)
			m.Add(new Animator());
		// The pick-up box centre sits at world y 0.3 + 1.5 - 0.5 = 1.3, so it spans 0.8 to 1.8.
		// This overlaps the coins, whose boxes at y 1 span 0.7 to 1.3.
		GameObject pickUp = Obj("CoinsTrigger", player, Tags.coinsTrigger, y: 1.5f);
		Box(pickUp, new Vector3(0, -0.5f, -0.3f), new Vector3(0.5f, 1, 1.5f), true);
		pickUp.Add(new CoinsTrigger());
		// turnCurve rises from 0 to 1 at 0.5 and falls back to 0 at 1. deathCurve runs straight
		// from 0 to 1.
		player.Add(new PlayerController
		{
			models = models,
			turnCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)),
			deathCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)),
		});
	}

	/// <summary>
	/// Ground blocks 48 long under the three lanes; obstacle blocks with a coin row and a bonus in
	/// the middle lane, a wall in the right lane, a ghost in the middle lane and coins in the left
	/// lane, which stays free.
	/// </summary>
	static void BuildLevel()
	{
		// Six ground blocks: 1 to 3 are named and tagged as city, 4 to 6 as village.
		for (int i = 1; i <= 6; i++)
		{
			GameObject block = Obj((i <= 3 ? "City Block " : "Village Block ") + i, tag: i <= 3 ? Tags.blockCity : Tags.blockVillage);
			// The ground box is centred at x 50 and 8 wide, so it covers 46 to 54, all three
			// lanes. Its top is at y 0 and it runs from z 0 to 48.
			Box(Obj("Ground", block), new Vector3(50, -0.5f, 24), new Vector3(8, 1, 48));
			Obj("Night Projector", block, x: 50, y: 5, z: 24).Add(new Projector());
			block.Add(new CityBlock());
		}

		// Four obstacle blocks, alike except for the extra components on blocks 1 and 2.
		for (int i = 1; i <= 4; i++)
		{
			GameObject block = Obj("Obstacle Block " + i, tag: Tags.obstaclesBlock);
			// Right-lane wall from z 8 to 20 and 2 high, since its 12-long box is centred 6 past
			// its origin.
			Box(Obj("Wall", block, Tags.obstacleCollider, Lanes[2], 0, 8), new Vector3(0, 1, 6), new Vector3(1.6f, 2, 12));
			// One unit deep, from z 34 to 35, in the middle lane.
			Box(Obj("Ghost", block, Tags.obstacleCollider, Lanes[1], 0, 34), new Vector3(0, 1, 0.5f), new Vector3(1.6f, 2, 1));
			// Coins at z 4 to 14 in the middle lane, well before the ghost at 34. The left row
			// runs 30 to 40.
			GameObject middle = CoinRow("Middle Coins", block, Lanes[1], 4);
			GameObject left = CoinRow("Left Coins", block, Lanes[0], 30);
			// In the middle lane at z 24, between the end of the middle coins and the ghost.
			GameObject spawn = Obj("Bonus Spawn", block, x: Lanes[1], z: 24);
			// The car stands at x 44, off the 46 to 54 ground, with a disabled 360 degree turn
			// over 2 s.
			GameObject car = Obj("Car", block, x: 44, z: 24);
			car.Add(new TweenRotation { to = new Vector3(0, 360, 0), duration = 2, ignoreTimeScale = false, enabled = false });
			block.Add(new ObstacleBlock { coins = new[] { middle, left }, tweenObjects = new[] { car }, bonusSpawn = new[] { spawn } });
			if (i == 1)
				block.Add(new FixCoinsShadow());
			if (i == 2)
				block.Add(new SoundOnEnable { delay = 0.2f, clip = new AudioClip("Horn") });
		}

		// Each row pairs a name, used as the object name and in the Resources path, with the tag
		// CoinsTrigger switches on. So Diamond yields the Magnet bonus and Potion yields HighJump.
		string[,] bonuses = { { "Lightning", Tags.bonusLightning }, { "Heart", Tags.bonusHeart }, { "Diamond", Tags.bonusMagnet },
			{ "Halo", Tags.bonusProtection }, { "Potion", Tags.bonusHighJump }, { "Rocket", Tags.bonusRocket }, { "Dice", Tags.bonusDice } };
		for (int i = 0; i < bonuses.GetLength(0); i++)
		{
			GameObject bonus = Engine.Asset(Obj(bonuses[i, 0], tag: bonuses[i, 1]));
			// A unit trigger box, so touching it reaches CoinsTrigger.OnTriggerEnter.
			Box(bonus, Vector3.zero, Vector3.one, true);
			// Registered as Bonuses/Lightning, Bonuses/Heart and so on.
			Resources.Register("Bonuses/" + bonuses[i, 0], bonus);
		}
	}

	static GameObject CoinRow(string name, GameObject block, float x, float z)
	{
		// Six coins at z offsets 0, 2, up to 10 from the row, one unit up.
		GameObject row = Obj(name, block, x: x, y: 1, z: z);
		for (int i = 0; i < 6; i++)
		{
			// The picked object holds the "Coin" model, whose "Quad" is the shadow FixCoinsShadow drops.
			GameObject coin = Obj("Coin " + (i + 1), row, Tags.coin, z: 2 * i);
			Box(coin, Vector3.zero, new Vector3(0.6f, 0.6f, 0.2f), true);
			Obj("Quad", Obj("Coin", coin));
		}
		return row;
	}

	static void BuildMainScreen()
	{
		// Named Main Screen, the name Program.Show looks up. It sits at x -1000, far from the
		// lanes around x 50.
		GameObject root = Obj("Main Screen", x: -1000);
		MainScreen main = new MainScreen
		{
			soundOn = new Texture("SoundOn"),
			soundOff = new Texture("SoundOff"),
			panelCenterItem = new Texture("CenterItem"),
			panelNonCenterItem = new Texture("Item"),
			menu = Obj("Menu", root),
		};
		main.soundButton = Texture("Sound Button", main.menu).gameObject;
		main.buttonPlayLabel = Label("Play Label", main.menu);
		main.charactersPanel = Obj("Characters", main.menu).Add(new UICenterOnChild());
		// Nine items named 0 to 8, the names the select command finds under Characters.
		main.charactersPanelItems = Enumerable.Range(0, 9).Select(i => Obj(i.ToString(), main.charactersPanel.gameObject)).ToArray();
		foreach (GameObject character in main.charactersPanelItems)
			Texture("Background", character);
		main.coinsLabel = Label("Coins Label", root);
		main.scoreLabel = Label("Score Label", root);

		// Built inactive, like its close button, the timers and the notification label below.
		main.pausePanel = Obj("Pause Panel", root, active: false);
		main.pausePanelsoundButton = Texture("Pause Sound Button", main.pausePanel, false).gameObject;
		main.pausePanelcloseButton = Obj("Pause Close Button", main.pausePanel, active: false);
		main.pausePanelprotectionButton = Obj("Protection Button", main.pausePanel);
		main.pausePanelprotectionLabel = Label("Protection Label", main.pausePanelprotectionButton);
		main.pausePanelheadstartButton = Obj("Headstart Button", main.pausePanel);
		main.pausePanelheadstartLabel = Label("Headstart Label", main.pausePanelheadstartButton);
		main.headstartProgress = Obj("Headstart Progress", main.pausePanel, active: false).Add(new UIProgressBar());
		main.pausePanelFriendsScore = Obj("Friends Score", main.pausePanel, active: false);
		main.pausePanelFriendsScore.Add(new TweenScale { duration = 0.3f, enabled = false });
		main.pausePanelFriendsScoreTexture = Texture("Friend Portrait", main.pausePanelFriendsScore);
		main.pausePanelFriendsScoreLabel = Label("Friend Score Label", main.pausePanelFriendsScore);
		main.pausePanelpauseLabel = Label("Pause Label", main.pausePanel, false);
		// Scales from twice its size down to normal in 0.1 s.
		main.pausePanelpauseLabel.gameObject.Add(new TweenScale { from = Vector3.one * 2, to = Vector3.one, duration = 0.1f, enabled = false });

		// Four timers, each with its own child named Fill, all inactive at first.
		main.timerMagnet = Obj("Magnet Timer", root, active: false);
		main.timerMagnetTexture = Texture("Fill", main.timerMagnet);
		main.timerProtection = Obj("Protection Timer", root, active: false);
		main.timerProtectionTexture = Texture("Fill", main.timerProtection);
		main.timerRocket = Obj("Rocket Timer", root, active: false);
		main.timerRocketTexture = Texture("Fill", main.timerRocket);
		main.timerHighJump = Obj("High Jump Timer", root, active: false);
		main.timerHighJumpTexture = Texture("Fill", main.timerHighJump);

		main.notificationLabel = Label("Notification Label", root, false);
		// Fades from 1 to 0 over 3 s; unlike the other tweens here it is not created disabled.
		main.notificationLabel.gameObject.Add(new TweenAlpha { from = 1, to = 0, duration = 3 });
		main.notificationLabel.gameObject.Add(new NotificationLabel());

		GameObject window;
		main.missionScreen = Screen("Missions", root, out window);
		MissionsScreen missions = main.missionScreen.Add(new MissionsScreen { screenTitle = Label("Missions Title", window) });
		// Three goal labels and three ticks, matched by index.
		missions.taskLabels = Enumerable.Range(1, 3).Select(i => Label("Goal " + i, window)).ToArray();
		missions.taskTicks = Enumerable.Range(1, 3).Select(i => Obj("Tick " + i, window)).ToArray();

		main.leaderboardScreen = Screen("Leaderboard", root, out window);
		// The row template holds spinner, portrait, name and score children, and each row is 60
		// high.
		GameObject item = Engine.Asset(Obj("Leaderboard Item"));
		item.Add(new LeaderboardItem { height = 60 });
		Obj("LoadingSpin", item);
		Texture("Portrait Texture", item);
		Label("Name Label", item);
		Label("Score Label", item);
		GameObject scorePanel = Obj("Score Panel", window);
		GameObject table = Obj("Score Table", scorePanel);
		main.leaderboardScreen.Add(new LeaderboardScreen
		{
			loginButtonLoadingSpin = Obj("Login Spin", window),
			loginPanel = Obj("Login Panel", window),
			scorePanel = scorePanel,
			scoreTable = table,
			scoreTablePanel = table.Add(new UIPanel { baseClipRegion = new Vector4(0, 0, 400, 600) }),
			scoreTableItem = item,
		});

		main.dialogScreen = Screen("Dialog", root, out window);
		// label is not public on DialogScreen, so Set writes it by reflection. The same goes for
		// the two ContinueScreen fields below.
		Set(main.dialogScreen.Add(new DialogScreen()), "label", Label("Dialog Label", window));

		main.continueScreen = Screen("Continue", root, out window);
		ContinueScreen continueScreen = main.continueScreen.Add(new ContinueScreen());
		Set(continueScreen, "timerIcon", Texture("Timer", window));
		Set(continueScreen, "priceLabel", Label("Price Label", window));

		main.shopScreen = Screen("Shop", root, out window);
		main.shopScreen.Add(new ShopScreen
		{
			panels = new[] { "Upgrades", "Bonuses", "Dice", "Premium" }.Select(n => Obj(n + " Panel", window)).ToArray(),
			buttonBack = Obj("Back Button", window),
		});

		main.gameOverScreen = Screen("Game Over", root, out window);
		// animals follows Characters order, like the player models.
		main.gameOverScreen.Add(new GameOverScreen
		{
			resultLabel = Label("Result Label", window),
			animals = Characters.Select(n => Obj(n + " Portrait", window)).ToArray(),
			socialButtons = Obj("Social Buttons", window),
			replayButton = Obj("Replay Button", window),
		});

		main.diceScreen = Screen("Dice", root, out window);
		// The dice starts at y 2, its unit box 1.5 above the floor's top at y 0. It is kinematic
		// and has a mass of 20.
		GameObject dice = Obj("Rolling Dice", main.diceScreen, y: 2);
		dice.Add(new Rigidbody { mass = 20, isKinematic = true });
		Box(dice, Vector3.zero, Vector3.one);
		Box(Obj("Dice Floor", main.diceScreen, y: -0.5f), Vector3.zero, new Vector3(100, 1, 100));
		main.diceScreen.Add(new DiceScreen
		{
			dice = dice,
			diceAnchor = Obj("Dice Anchor", main.diceScreen, y: 2),
			rewardBgTextures = Enumerable.Range(1, 6).Select(i => Texture("Reward " + i, window)).ToArray(),
			highlighted = new Texture("Highlighted"),
			usual = new Texture("Usual"),
			scaleOnEnable = window.GetComponent<ScaleOnEnable>(),
		});

		// Made with Obj, not Screen, so it has no window and no scale-in.
		main.transitionScreen = Obj("Transition", root, active: false);
		GameObject black = Obj("Black", main.transitionScreen);
		black.Add(new UITexture());
		main.transitionScreen.Add(new TransitionScreen
		{
			tweensScale = new[] { black.Add(new TweenScale { from = Vector3.one, to = Vector3.one * 1.5f, duration = 0.5f, enabled = false }) },
			tweensAlpha = new[] { black.Add(new TweenAlpha { from = 1, to = 0, duration = 0.5f, enabled = false }) },
		});

		main.dailyRewardScreen = Screen("Daily Reward", root, out window);
		main.dailyRewardScreen.Add(new DailyRewardScreen { highlights = Enumerable.Range(1, 4).Select(i => Texture("Day " + i, window).gameObject).ToArray() });

		main.tutorialScreen = Screen("Tutorial", root, out window);

		Label("FPS Label", root).gameObject.Add(new FPSLabel());
		Label("Title Label", root).gameObject.Add(new LabelI18n { key = "ui.play" });
		// MainScreen goes on the root last, once every field above is filled.
		root.Add(main);
	}
}
