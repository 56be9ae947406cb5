/*
 * Runs an endless-runner level and the life cycle of each run. Scenery blocks (city and village)
 * and obstacle blocks are found by tag and recycled: FixedUpdate moves them ahead of the player in
 * steps of 48 units, keeping only the last two of each kind active. Coroutines turn the player's z
 * distance into score and cycle the light between day and night, while Update ramps the game
 * speed. Runs move through MainScreen events: a start builds or rebuilds the level, a death opens
 * the continue screen, and accepting it rebuilds the level with the banked score. Closing it
 * passes through one dice screen per collected dice to the game over screen; FinishGame then saves
 * the high score and raises OnGameOver.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class GameController : MonoBehaviour 
{
	/// <summary>
	/// FillBonusProbability maps weights to members by enum index, so the order here must match its
	/// weight array.
	/// </summary>
	public enum Bonus
	{
		Headstart,
		Heart,
		Magnet,
		Protection,
		HighJump,
		Rocket,
		Dice,
		NOTIHNG
	}
	
	/// <summary>
	/// Set to 1 at each start and raised by one per accepted continue.
	/// </summary>
	public int ContinuesInRow { get; set; }
	public bool IsGameStarted { get; private set; }
    public bool IsNight { get; private set; }

    public event Action OnGameOver = null;
    /// <summary>
    /// Raised at most once per watcher, when the distance first reaches HEADSTART_BORDER.
    /// </summary>
    public event Action OnCantUseHeadstart = null;

    
	public float minGameSpeed = 0.9f;
	public float maxGameSpeed = 1.7f;
	public float rocketTimeScale = 2;
	/// <summary>
	/// Recomputed every frame during a run and reset to minGameSpeed in FinishGame.
	/// </summary>
	public float GameTimeScale = 0;
	public float forwardForce = 10.0f;
	public float sideForce = 10.0f;

    /// <summary>
    /// Compared with prevScore, which is distance before Account.ScoreMultiplier is applied.
    /// </summary>
    private const int HEADSTART_BORDER = 50;
    private const int BLOCK_LENGTH = 48;
    /// <summary>
    /// The next block is placed once the player comes within 33 units of its z: with the next z at
    /// 96, placement happens at player z 63.
    /// </summary>
    private const int BORDER = 33;
    private const int DAY_TIME = 120;
    private const int NIGHT_TIME = 60;
    private const int DUSK_DOWN_TIME = 30;
	public const float PLAYER_OFFSET = 2.1f;
	public const int PLAYER_CENTER = 50;
	public const int INITIAL_Z_OFFSET = 15;
    
    
	public Bonus? BonusToSpawn
	{
		get; set;
	}
    
	/// <summary>
	/// Random.Range with ints excludes the maximum, so a zone lasts 5 to 29 blocks.
	/// </summary>
	public int minZoneBlocks = 5;
	public int maxZoneBlocks = 30;
    
	public float jumpHeight = 1.512f;
	public float jumpDownForce = 550f;
	public float jumpSpeed = 5;
	public float jumpTime = 0.6f;
    
	public GameObject gameLight;
    
	private float zPosition = 0;
	/// <summary>
	/// Starts one block ahead of the scenery (48 against 0), so the first scenery block gets no
	/// obstacle block.
	/// </summary>
	private float zPositionObstacles = 0;
    
	private PlayerController player;
	private Transform playerTransform;
    
	private enum CityZone
	{
		City,
		Village
	}
    
	private CityZone cityZone;
	private int cityZoneCount = 0;
	
	private int prevScore;
	
	private int dices = 0;
	
	/// <summary>
	/// Kept so a new run can stop the previous run's watcher.
	/// </summary>
	private IEnumerator canUseHeadstartWatcher;
	
	/// <summary>
	/// Filled with 361 weighted entries, one drawn uniformly per RandomizeNextBonus.
	/// </summary>
	private List<Bonus> bonusProbability = new List<Bonus>();
    
	private GameObject[] blocksCity;
	private GameObject[] blocksVillage;
	private GameObject[] obstacleBlocks;
    
	/// <summary>
	/// After each placement this holds at most two blocks, the newest and the one before it.
	/// </summary>
	private List<GameObject> usedBlocks = new List<GameObject>();
	/// <summary>
	/// OnPlayerHitObstacle logs its second-to-last entry.
	/// </summary>
	private List<int> usedObstacleBlocksIndexes = new List<int>();
    
	private float playerJumpStartTime;

	private float timeSinceStart;

	private float scoreBeforeContinue = 0;
	
	private bool isFirstLaunch;

	private bool isBeatHighscore;
    
	void Start() 
	{
		// create bonus chance list
		FillBonusProbability();
		
		// The pool must be filled first, since this indexes into it.
		RandomizeNextBonus();
		
		cityZone = UnityEngine.Random.Range(0, 2) == 0 ? CityZone.City : CityZone.Village;
		
		blocksCity = GameObject.FindGameObjectsWithTag("BlockCity");
		blocksVillage = GameObject.FindGameObjectsWithTag("BlockVillage");
		obstacleBlocks = GameObject.FindGameObjectsWithTag("ObstaclesBlock");
        
        // Every pooled block starts hidden; only placed blocks are shown.
        foreach (GameObject block in blocksCity)
        {
            block.SetActive(false);
        }

        foreach (GameObject block in blocksVillage)
        {
            block.SetActive(false);
        }

        foreach (GameObject block in obstacleBlocks)
        {
            block.SetActive(false);
        }
        
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		player.OnPlayerDead += OnPlayerHitObstacle;
        
		playerTransform = player.transform;
		
		// Builds the first blocks before any run, so the first OnStartGame only prepares the
		// player.
		PrepareGame();
		
		isFirstLaunch = true;
		
		// UpdateScore idles while no run is going; UpdateDayTime keeps cycling regardless.
		StartCoroutine(UpdateDayTime());
		StartCoroutine(UpdateScore());
        
		MainScreen.Instance().OnStartGame += OnStartGame;
		MainScreen.Instance().OnFinishGame += OnFinishGame;

		MainScreen.Instance().GetContinueScreen().OnClosePressed += ContinueScreenClosed;
		MainScreen.Instance().GetContinueScreen().OnOkPressed += ContinueScreenOnOkPressed;
		MainScreen.Instance().GetGameOverScreen().OnScreenClosed += GameOverScreenClosed;
	}

	private void OnStartGame()
	{
		// Every later start rebuilds the level through RestartGame.
		if(isFirstLaunch) {
			player.PreparePlayer();
			isFirstLaunch = false;
		} else
			RestartGame();
		
		// FinishGame removes this handler, so there is one subscription per run as long as each
		// start is matched by a finish.
		MainScreen.Instance().GetDiceScreen().OnScreenClosed += DiceScreenClosed;
		
		IsGameStarted = true;
		
		isBeatHighscore = false;

		ContinuesInRow = 1;

		prevScore = 0;
		scoreBeforeContinue = 0;

		Account.CurrentScore = 0;

		// A run that ended before the headstart border leaves its watcher running; it stops here.
		if (canUseHeadstartWatcher != null)
			StopCoroutine(canUseHeadstartWatcher);
		canUseHeadstartWatcher = UpdateCanUseHeadstart();
		StartCoroutine(canUseHeadstartWatcher);

		if (!Account.IsTutorialShown)
		{
			Account.IsTutorialShown = true;
			MainScreen.Instance().ShowTutorialScreen();
		}

		FlurryController.Instance().LogGameStarted();
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		// Saves whenever the app goes to the background.
		if (pauseStatus)
			Account.Save();
	}
    
	private void PrepareGame()
	{
		player.PreparePlayer(); 
		
		// Obstacles begin one block ahead of the scenery.
		zPositionObstacles = BLOCK_LENGTH;
		zPosition = 0;

		FirstConstructLevel();
	}
    
	void FixedUpdate() 
	{
		// At most one scenery block and one obstacle block are placed per physics step.
		if(IsGameStarted == true)
			ConstructLevel();
	}

	void Update()
	{
		if (IsGameStarted)
			IncreaseGameSpeed();
	}
    
	private IEnumerator UpdateScore()
	{
		while (true)
		{
			if (IsGameStarted)
			{
				// With player z 115, offset 15 and 200 banked, newScore is 300; if prevScore was
				// 280, 20 times the multiplier is added. Only the increase is multiplied, so a new
				// multiplier applies from then on.
				int newScore = (int)(playerTransform.position.z - INITIAL_Z_OFFSET + scoreBeforeContinue);
				Account.CurrentScore += (newScore - prevScore) * Account.ScoreMultiplier;
				prevScore = newScore;

				// Fires once per run and not at all while the high score is still 0.
				if (isBeatHighscore == false && Account.CurrentScore > Account.HighScore && Account.HighScore != 0)
				{
					isBeatHighscore = true;
					MainScreen.Instance().ShowNotification(I18n.GetString("ui.new_highscore"));
                    SoundController.Instance().Cheer();
				}
			}

			yield return new WaitForSeconds(0.2f);
		}
	}

    private IEnumerator UpdateDayTime()
    {
        int dayState = 0;
        var tweenColor = gameLight.GetComponent<TweenColor>();

        while (true)
        {
            float waitSec = 0;
            // Day lasts 120 s, then dusk starts a 30 s tween but waits only 30 - 30/2 = 15 s.
            // Night then lasts 60 s, and dawn plays the tween in reverse, again waiting 15 s. A
            // full cycle takes 210 s, and each tween is still playing during the first 15 s of the
            // following phase.
            switch (dayState)
            {
                case 0:
                    waitSec = DAY_TIME;
                    IsNight = false;
                    dayState = 1;
                    break;
                case 1:
                    waitSec = DUSK_DOWN_TIME - DUSK_DOWN_TIME / 2;
                    tweenColor.duration = DUSK_DOWN_TIME;
                    tweenColor.PlayForward();
                    dayState = 2;
                    break;
                case 2:
                    waitSec = NIGHT_TIME;
                    IsNight = true;
                    dayState = 3;
                    break;
                case 3:
                    waitSec = DUSK_DOWN_TIME - DUSK_DOWN_TIME / 2;
                    tweenColor.duration = DUSK_DOWN_TIME;
                    tweenColor.PlayReverse();
                    dayState = 0;
                    break;
            }
            yield return new WaitForSeconds(waitSec);
        }
    }
	
	private void IncreaseGameSpeed()
	{
		// Reset only in FinishGame, so continues and invulnerable restarts keep the speed reached.
		timeSinceStart += Time.deltaTime;
		
		// With minGameSpeed 0.9 and a time scale of 1, 100 s gives 0.9 + 100/200 = 1.4, and the
		// 1.7 cap is reached at 160 s; the rocket overrides this with rocketTimeScale.
		GameTimeScale = player.IsRocketEnabled() ? 
			rocketTimeScale : Mathf.Clamp(minGameSpeed + (Time.timeScale * (timeSinceStart / 200)), minGameSpeed, maxGameSpeed);
	}
    
	private void RestartGame()
	{
		foreach (GameObject block in blocksCity) {
			// Moves every pooled block off the track at x -500, so nothing from the old level
			// stays in place while PrepareGame rebuilds from z 0.
			block.transform.position = new Vector3(-500f, 0, 0);
		}

		foreach (GameObject block in blocksVillage) {
			block.transform.position = new Vector3(-500f, 0, 0);
		}

		foreach (GameObject block in obstacleBlocks) {
			block.transform.position = new Vector3(-500f, 0, 0);
		}

		// Clearing these lets any block be picked again for the new level.
		usedBlocks.Clear();
		usedObstacleBlocksIndexes.Clear();

		PrepareGame();
	}

	private void OnPlayerHitObstacle(bool isInvulnerable) 
	{
		// Uses the second-to-last obstacle index when two or more are recorded, otherwise index 0.
		FlurryController.Instance().LogPlayerDead(usedObstacleBlocksIndexes[usedObstacleBlocksIndexes.Count > 1 ? usedObstacleBlocksIndexes.Count - 2 : 0]);

		if (isInvulnerable) {
			// Banks the distance run so far, so the level rebuilt from z 0 carries on from the
			// same total.
			scoreBeforeContinue = prevScore;
			RestartGame();
		} else {
			player.TurnOffBonuses ();
			IsGameStarted = false;
			MainScreen.Instance().ShowContinueScreen();
		}
	}

	private void ContinueScreenOnOkPressed()
	{
		// Banks the distance so far, the same way as the invulnerable branch of
		// OnPlayerHitObstacle.
		ContinuesInRow++;
		scoreBeforeContinue = prevScore;
		RestartGame ();
		IsGameStarted = true;
	}

	private void ContinueScreenClosed()
	{
		ShowDiceOrGameOverScreen();
	}
	
	private void DiceScreenClosed()
	{
		ShowDiceOrGameOverScreen();
	}

	private void ShowDiceOrGameOverScreen()
	{
		// Each closing of the dice screen comes back here, so one dice screen is shown per
		// collected dice, followed by the game over screen.
		if(dices > 0)
		{
			dices--;
			StartCoroutine(Actions.DelayCall (delegate {
				MainScreen.Instance().ShowDiceScreen();
			}, 0.01f));
		}
		else
			MainScreen.Instance().ShowGameOverScreen();
	}

	private void GameOverScreenClosed()
	{
		FinishGame();
	}

	private void OnFinishGame()
	{
		// Unlike GameOverScreenClosed, this also rebuilds the level.
		FinishGame();
		
		RestartGame();
	}

	private void FinishGame()
	{
		MainScreen.Instance().GetDiceScreen().OnScreenClosed -= DiceScreenClosed;
		
		IsGameStarted = false;
		GameTimeScale = minGameSpeed;
		timeSinceStart = 0;
		
		// Raised before the save and before OnGameOver, so handlers of the event see the new high
		// score.
		if(Account.CurrentScore > Account.HighScore) {
			Account.HighScore = Account.CurrentScore;
		}
		
		// Dice picked in a run that was quit give no dice screen after the next one.
		dices = 0;
		
		Account.Save();
		
		if(OnGameOver != null)
		{
			OnGameOver();
		}
	}
    
	private void FirstConstructLevel()
	{
		PlaceBlock();
		PlaceBlock();
	}

	private void ConstructLevel() 
	{
		PlaceBlock();
		PlaceObstacleBlock();
	}
	
	private void PlaceBlock()
	{
		if (playerTransform.position.z < zPosition - BORDER) {return;}

		// The zone flips whenever its count runs out; since the count starts at 0, the first
		// placement flips the randomly chosen zone.
		if(cityZoneCount <= 0) {
			cityZoneCount = UnityEngine.Random.Range(minZoneBlocks, maxZoneBlocks);
			cityZone = cityZone == CityZone.City ? CityZone.Village : CityZone.City;
		}

		var currentZone = cityZone == CityZone.City ? blocksCity : blocksVillage;

		cityZoneCount--;

		int blockIndex = UnityEngine.Random.Range(0, currentZone.Length);
		
		// Redraws until a block not in usedBlocks comes up; each zone needs at least three blocks,
		// or this loop can draw forever.
		while (usedBlocks.Contains(currentZone[blockIndex])) {
			blockIndex = UnityEngine.Random.Range(0, currentZone.Length);
		}

		usedBlocks.Add(currentZone[blockIndex]);

		// Trims to the newest two, deactivating the oldest.
		if(usedBlocks.Count >= 3)
		{
			usedBlocks[0].SetActive(false);
			usedBlocks.RemoveAt(0);
		}

		currentZone[blockIndex].SetActive(true);
		// Calls PrepareBlock on the block's components before the block is moved into place.
		currentZone[blockIndex].SendMessage ("PrepareBlock");
		currentZone[blockIndex].transform.position = new Vector3 (0, 0, zPosition);
		
		zPosition += BLOCK_LENGTH;
	}
	
	private void PlaceObstacleBlock()
	{
		if (playerTransform.position.z < zPositionObstacles - BORDER) {return;}
		
		int obstacleIndex = UnityEngine.Random.Range(0, obstacleBlocks.Length);
		
		// With three or fewer obstacle blocks an index may repeat, so the loop cannot spin
		// forever.
		while (usedObstacleBlocksIndexes.Contains(obstacleIndex) && obstacleBlocks.Length > 3) {
			obstacleIndex = UnityEngine.Random.Range(0, obstacleBlocks.Length);
		}

		usedObstacleBlocksIndexes.Add(obstacleIndex);
		
		if(usedObstacleBlocksIndexes.Count >= 3)
		{
			obstacleBlocks[usedObstacleBlocksIndexes[0]].SetActive(false);
			usedObstacleBlocksIndexes.RemoveAt(0);
		}

		// Activated after the trim, so if the new index equals the one just removed, the block
		// ends up active.
		obstacleBlocks[obstacleIndex].SetActive(true);
		obstacleBlocks[obstacleIndex].SendMessage ("PrepareBlock");
		obstacleBlocks[obstacleIndex].transform.position = new Vector3 (0, 0, zPositionObstacles);
		zPositionObstacles += BLOCK_LENGTH;
	}
	
	public void AddDice()
	{
		dices++;
	}
	
	public bool CanUseHeadstart()
	{
		// True while under 50 units of raw distance.
		return prevScore < HEADSTART_BORDER;
	}
    
	private IEnumerator UpdateCanUseHeadstart()
	{
		// Checks once a second, raises OnCantUseHeadstart once, then ends.
		while(CanUseHeadstart())
		{
			yield return new WaitForSeconds(1);
		}
		
		if (OnCantUseHeadstart != null)
		{
			OnCantUseHeadstart();
		}
	}
	
	public void RandomizeNextBonus()
	{
		BonusToSpawn = bonusProbability[UnityEngine.Random.Range(0, bonusProbability.Count)];
		// A rocket is replaced by NOTIHNG while a headstart is still possible.
		if (BonusToSpawn == Bonus.Rocket && CanUseHeadstart())
			BonusToSpawn = Bonus.NOTIHNG;
	}

	// create bonus chance list
	private void FillBonusProbability()
	{
		// each bonus is added to the list as many times as its weight
		int[] bonusWeights = 
		{
			2,  // headstart
			2,  // heart
			50, // magnet
			20, // protection
			50, // hight jump
			35, // rocket
			2,  // dice
			200 // NOTHING
		};
		
		// Bonus i gets bonusWeights[i] entries, so the weights must follow the enum order. The total
		// is 361: magnet 50/361, about 14%; NOTIHNG 200/361, about 55%.
		for(int i = 0; i < bonusWeights.Length; i++)
		{
			for (int j = 0; j< bonusWeights[i]; j++)
			{
				bonusProbability.Add((Bonus)i);
			}
		}
	}
}
