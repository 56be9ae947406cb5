/*
 * Drives a three-lane runner character. Update carries it forward, slides it toward the lane
 * chosen by swipes, runs the jump phases and ticks four power-up timers (protection, magnet, high
 * jump, rocket or headstart), reporting them through the timer events. FixedUpdate casts rays for
 * obstacles and ground, which trigger death and set the run animation. The power-ups share
 * rocketTime, highJumpTime, jumpHeight and the coin trigger box, so switching one off checks the
 * others before restoring shared settings. PreparePlayer resets position, bonuses and the visible
 * model before a run.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	#region Variables

	/// <summary>
	/// The player's height above the ground, also the length of the ground-probe ray.
	/// </summary>
	private const float WALK_HEIGHT = 0.3f;

	public PlayerPosition playerPosition;

	private AnimationHash hash;

	private Animator playerAnimator;

	private GameController gameController;

	private Transform cachedTransform;

	/// <summary>
	/// One tween serves both the turn lean and the death spin; each starts it only when it is not
	/// already playing.
	/// </summary>
	private TweenRotation playerRotation;

	private SlidePanel slidePanel;

	private ScreenOrientation screenOrientation;
	
	private Rigidbody cachedRigidbody;

	private GameObject invulHalo, coinsMagnet, coinsTrigger, rocket;

	/// <summary>
	/// A jump rises until isJumpDone, holds at jumpHeight, and then EndJump clears both flags.
	/// </summary>
	private bool isJumpStarted, isJumpDone, isHeadStartActive;

	// Rocket
	private float jumpHeight;

	/// <summary>
	/// Seconds spent holding at the peak, scaled by GameTimeScale. jumpHeight above is an absolute
	/// target y, not a height above the current position.
	/// </summary>
	private float jumpTime;

	/// <summary>
	/// Seconds of rocket left; IsRocketEnabled is true only while this is above zero.
	/// </summary>
	private float rocketTime;

	// Energy protection
	private float currentProtectionTime;

	/// <summary>
	/// Handle of the running halo blink, or null when none is running, so UpdateProtection starts
	/// only one.
	/// </summary>
	private IEnumerator disablingProtection;

	// Magnet
	private float magnetTime;
	
	private float highJumpTime;

	public AnimationCurve turnCurve;

	public AnimationCurve deathCurve;

	public GameObject[] models;

	/// <summary>
	/// True from a protection grant until the post-expiry blink ends or an obstacle is hit.
	/// </summary>
	public bool IsInvulnerable { get; private set; }

	#endregion

	#region Events

	public event Action<bool> OnPlayerDead;

	public event Action OnJumpPerformed;

	public event Action OnDodgePerformed;

	public event Action OnHeadstartFinished;


	public event Action OnProtectionActivated;

	public event Action<float> OnTimerRocketChanged;

	public event Action<float> OnTimerProtectionChanged;

	public event Action<float> OnTimerHighJumpChanged;
	

	public event Action<float> OnTimerMagnetChanged;

	#endregion

	#region MonoBehaviour

	/// <summary>
	/// Requires an object named SlidePanel, objects tagged GameController and CoinsTrigger, and
	/// child objects Halo, CoinsMagnet and Rocket.
	/// </summary>
	void Awake()
	{
		playerAnimator = GetComponentInChildren<Animator>();
		cachedRigidbody = rigidbody;
		
		slidePanel = GameObject.Find("SlidePanel").GetComponent<SlidePanel>();
		slidePanel.OnSlideDone += OnSlideDone;
		
		cachedTransform = transform;
		invulHalo = cachedTransform.FindChild("Halo").gameObject;
		coinsMagnet = cachedTransform.FindChild("CoinsMagnet").gameObject;
		rocket = cachedTransform.FindChild("Rocket").gameObject;

		gameController = GameObject.FindWithTag("GameController").GetComponent<GameController>();
		hash = gameController.gameObject.GetComponent<AnimationHash>();

		playerRotation = GetComponentInChildren<TweenRotation>();
		
		coinsTrigger = GameObject.FindWithTag("CoinsTrigger");
		coinsTrigger.GetComponent<CoinsTrigger>().OnBonusPicked += OnBonusPicked;

		MainScreen.Instance().OnProtectionEnabled += OnProtectionEnabled;
		MainScreen.Instance().OnHeadstartEnabled += ActivateHeadstart;
	}

	void FixedUpdate()
	{
		if (gameController.IsGameStarted)
		{
			CheckCollision();
		}

		// The run animation and camera size update even before the game starts; the Speed
		// parameter then stays 0.
		MoveAnimation();
		UpdateCameraSize();
	}
	
	private void ActivateInvulnerability(bool value)
	{
		if (value)
		{
			// Protection lasts a fixed PROTECTION_TIME, while the other power-ups read their duration
			// from Account's upgrade tables.
			currentProtectionTime = Account.PROTECTION_TIME;
			if (OnProtectionActivated != null)
			{
				OnProtectionActivated();
			}
		}
		else
		{
			currentProtectionTime = 0;
			if (OnTimerProtectionChanged != null)
			{
				OnTimerProtectionChanged(0);
			}
		}
		
		IsInvulnerable = value;
		invulHalo.SetActive(value);

		// Stopping the running blink and clearing its handle lets UpdateProtection start a fresh
		// blink coroutine after protection is renewed.
		if (disablingProtection != null)
			StopCoroutine(disablingProtection);
		disablingProtection = null;
	}

	void Update()
	{
		// Movement and all power-up timers run only while the game is started, so they pause
		// otherwise.
		if (gameController.IsGameStarted)
		{
			MovePlayer();

			UpdateProtection();
			UpdateMagnet();
			UpdateHighJump();
			UpdateRocket();
		}
	}

	void UpdateMagnet()
	{
		if (magnetTime > 0)
		{	
			magnetTime -= Time.deltaTime;
			if (OnTimerMagnetChanged != null)
			{
				OnTimerMagnetChanged(magnetTime);
			}
			
			if (magnetTime <= 0)
			{
				ActivateMagnet(false);
				SoundController.Instance().EndBonus();
			}
		}
	}
	
	void UpdateProtection()
	{
		if (IsInvulnerable)
		{
			currentProtectionTime -= Time.deltaTime;
			if (OnTimerProtectionChanged != null)
			{
				OnTimerProtectionChanged(currentProtectionTime);
			}
			
			// When time runs out, the halo blinks for 1.2 s before protection ends, and the player
			// stays invulnerable throughout. The null check keeps a single blink running.
			if (currentProtectionTime <= 0 && disablingProtection == null)
			{
				disablingProtection = DisableProtection();
				StartCoroutine(disablingProtection);
			}
		}
	}
	
	void UpdateHighJump()
	{
		if (IsHighJumpEnabled())
		{	
			highJumpTime -= Time.deltaTime;
			if (OnTimerHighJumpChanged != null)
			{
				OnTimerHighJumpChanged(highJumpTime);
			}
			
			if (highJumpTime <= 0)
			{
				ActivateHighJump(false);
				SoundController.Instance().EndBonus();
			}
		}
	}
	
	void UpdateRocket()
	{
		if (IsRocketEnabled())
		{
			rocketTime -= Time.deltaTime;
			// Timer events are withheld during a headstart; the flag clears when rocket time runs
			// out.
			if (!isHeadStartActive)
			{
				if (OnTimerRocketChanged != null)
				{
					OnTimerRocketChanged(rocketTime);
				}
			}
			
			if (rocketTime <= 0)
			{
				isHeadStartActive = false;
				ActivateRocket(false);
				SoundController.Instance().EndBonus();
			}
		}
	}

	private IEnumerator DisableProtection()
	{
		invulHalo.SetActive(false);
		yield return new WaitForSeconds(0.3f);
		invulHalo.SetActive(true);
		yield return new WaitForSeconds(0.3f);
		invulHalo.SetActive(false);
		yield return new WaitForSeconds(0.3f);
		invulHalo.SetActive(true);
		yield return new WaitForSeconds(0.3f);

		// Protection ends after four 0.3 s toggles, and only if its time is still at or below
		// zero.
		if (currentProtectionTime <= 0)
		{
			invulHalo.SetActive(false);
			ActivateInvulnerability(false);

			disablingProtection = null;
			SoundController.Instance().EndBonus();
		}
	}

	void UpdateCameraSize()
	{
		// The size changes only when the orientation differs from the previous step: 6 in
		// landscape and 10 in portrait. Other orientations keep the current size.
		if (screenOrientation != Screen.orientation)
		{
			if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
			{
				Camera.main.orthographicSize = 6.0f;
			}
			else if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
			{
				Camera.main.orthographicSize = 10.0f;
			}
		}
		screenOrientation = Screen.orientation;
	}

	#endregion

	#region Public

	public void PreparePlayer()
	{
		// Middle lane is x 50, the centre target MovePlayer steers to.
		cachedTransform.position = new Vector3(50, WALK_HEIGHT, 15);
		playerPosition = PlayerPosition.Middle;

		PlayerDead(false);
		TurnOffBonuses();
		foreach (GameObject model in models)
		{
			model.SetActive(false);
		}
		
		// Account.PlayerIndex must index models. The animator is fetched again because
		// GetComponentInChildren finds components only on active objects, so this picks up the
		// chosen model's animator.
		models[Account.PlayerIndex].SetActive(true);
		playerAnimator = GetComponentInChildren<Animator>();
	}
	
	public void TurnOffBonuses()
	{
		ActivateInvulnerability(false);
		ActivateMagnet(false);
		ActivateRocket(false);
		ActivateHighJump(false);
	}

	void MoveAnimation()
	{
		// Speed is 1 only during a run while a WALK_HEIGHT ray downward hits ground, so it drops
		// to 0 in the air.
		playerAnimator.SetFloat(hash.Speed, gameController.IsGameStarted && Physics.Raycast(cachedTransform.position, cachedTransform.TransformDirection(-Vector3.up), WALK_HEIGHT) ? 1 : 0);
		playerAnimator.speed = gameController.GameTimeScale;
	}

	void PlayerDead(bool value)
	{
		if (value)
		{
			playerAnimator.SetFloat(hash.Speed, 0);
			
			if (!playerRotation.enabled)
			{
				playerRotation.animationCurve = deathCurve;
				playerRotation.from = Vector3.zero;
				playerRotation.to = new Vector3(0, 75, 0);
	
				playerRotation.ResetToBeginning();	
				playerRotation.PlayForward();
			}
		
			if (OnPlayerDead != null)
			{
				OnPlayerDead(IsInvulnerable);
			}
		}
		else
		{
			playerRotation.enabled = false;
			playerRotation.transform.rotation = Quaternion.Euler(Vector3.zero);
		}

		playerAnimator.SetBool(hash.Dead, value);
	}

	void AnimatePlayerTurn(bool isLeft)
	{	
		// MovePlayer calls this every frame while changing lanes; the enabled check keeps the lean
		// from restarting each frame.
		StartCoroutine(Actions.AnimateOnceFloat(playerAnimator, hash.TurnAngle, isLeft ? -1 : 1));
		
		if (!playerRotation.enabled)
		{
			playerRotation.animationCurve = turnCurve;
			playerRotation.from = Vector3.zero;
			playerRotation.to = new Vector3(0, isLeft ? -15 : 15, 0);

			playerRotation.ResetToBeginning();			
			playerRotation.PlayForward();
		}
	}
	
	#endregion
	
	#region Handlers
	
	private void OnSlideDone(SlidePanel.SlideDirection direction)
	{
		if (gameController.IsGameStarted)
		{
			switch (direction)
			{
				case SlidePanel.SlideDirection.Left:

					// The player moves one lane only if not already at the edge and a 2-unit
					// sideways ray, cast from 2.1 ahead and 1 up, hits nothing. Otherwise it only
					// plays the lean.
					if (playerPosition != PlayerPosition.Left && 
					    !Physics.Raycast(cachedTransform.position + cachedTransform.forward * 2.1f + cachedTransform.up * 1f, cachedTransform.TransformDirection(-Vector3.right), 2f))
					{
						playerPosition--;
						if (OnDodgePerformed != null)
						{
							OnDodgePerformed();						
						}
					}
					else
					{
						AnimatePlayerTurn(true);
					}

					break;

				case SlidePanel.SlideDirection.Right:

					if (playerPosition != PlayerPosition.Right && 
					    !Physics.Raycast(cachedTransform.position + cachedTransform.forward * 2.1f + cachedTransform.up * 1f, cachedTransform.TransformDirection(Vector3.right), 2f))
					{
						playerPosition++;
						if (OnDodgePerformed != null)
						{
							OnDodgePerformed();
						}
					}
					else
					{
						AnimatePlayerTurn(false);
					}

					break;

				case SlidePanel.SlideDirection.Up:

					// A jump starts only from the ground and not during a rocket, and EndJump
					// first clears any leftover jump. Example: at y 0.3 with
					// gameController.jumpHeight 2 the target is 2.3, or 5.3 with high jump.
					if (Physics.Raycast(cachedTransform.position, cachedTransform.TransformDirection(-Vector3.up), WALK_HEIGHT) && !IsRocketEnabled())
					{
						EndJump();

						isJumpStarted = true;
						jumpHeight = cachedTransform.position.y + (IsHighJumpEnabled() ? 2.5f : 1f) * gameController.jumpHeight;
						cachedRigidbody.useGravity = false;
						StartCoroutine(Actions.AnimateOnce(playerAnimator, hash.Attack));
						
						if (OnJumpPerformed != null)
						{
							OnJumpPerformed();
						}
						
						if (IsHighJumpEnabled())
						{
							SoundController.Instance().HighJump();
						}
					}

					break;

				case SlidePanel.SlideDirection.Down:

					// Swiping down in the air cancels the jump and pushes down with 3 times (5
					// with high jump) the normal downward force.
					if (!Physics.Raycast(cachedTransform.position, cachedTransform.TransformDirection(-Vector3.up), WALK_HEIGHT) && !IsRocketEnabled())
					{
						EndJump(IsHighJumpEnabled() ? 5 : 3);
					}

					break;
			}
			
			// Plays for every swipe during a run, including rejected ones.
			SoundController.Instance().Swipe();
		}
	}

	void EndJump(float ratio = 1)
	{
		isJumpStarted = isJumpDone = false;
		jumpTime = 0f;
		cachedRigidbody.useGravity = true;

		// Velocity is zeroed so the push does not add to leftover motion; ForceMode.Acceleration
		// ignores the body's mass.
		cachedRigidbody.velocity = Vector3.zero;
	
		cachedRigidbody.AddForce(-Vector3.up * gameController.jumpDownForce * ratio, ForceMode.Acceleration);
	}

	void CheckCollision()
	{
		RaycastHit hit;
		Physics.Raycast(cachedTransform.position + cachedTransform.up * 1f, cachedTransform.TransformDirection(Vector3.forward), out hit, 0.5f);
		
		// Obstacles are ignored during a rocket. With protection, the hit raises
		// OnPlayerDead(true) without the death animation. Either way protection is removed, so a
		// shield absorbs one hit.
		if (hit.collider != null && hit.collider.tag == "ObstacleCollider" && !IsRocketEnabled())
		{
			SoundController.Instance().Smash();
			if (IsInvulnerable)
			{
				if (OnPlayerDead != null)
				{
					OnPlayerDead(IsInvulnerable);
				}
			}
			else
			{
				PlayerDead(true);
			}

			ActivateInvulnerability(false);
		}
	}

	void MovePlayer()
	{
		float x = cachedTransform.position.x;
		switch (playerPosition)
		{
			case PlayerPosition.Left:

				if (x > 47.9f)
				{
					x = Mathf.Clamp(x - gameController.sideForce * Time.deltaTime * gameController.GameTimeScale, 47.9f, float.MaxValue);
					AnimatePlayerTurn(true);
				}

				break;
			case PlayerPosition.Middle:

				float delta = gameController.sideForce * Time.deltaTime * gameController.GameTimeScale;
				// Snaps to 50 when within one step. Example: sideForce 10, a 0.02 s frame and
				// scale 1 give delta 0.2, so x 49.9 becomes 50 rather than 50.1.
				if (Mathf.Abs(50 - x) <= delta)
				{
					x = 50;
				}
				else if (x < 50)
				{
					x += delta;
					AnimatePlayerTurn(false);
				}
				else if (x > 50)
				{
					x -= delta;
					AnimatePlayerTurn(true);
				}
				
				break;
			case PlayerPosition.Right:

				if (x < 52.1f)
				{
					x = Mathf.Clamp(x + gameController.sideForce * Time.deltaTime * gameController.GameTimeScale, float.MinValue, 52.1f);
					AnimatePlayerTurn(false);
				}

				break;
		}

		float y = cachedTransform.position.y;
		// A rocket drives the rise and hold even without a swipe. y can pass jumpHeight by one
		// step before the hold resets it. The hold lasts gameController.jumpTime, or as long as
		// the rocket runs.
		if (isJumpStarted || IsRocketEnabled())
		{
			if (!isJumpDone)
			{
				y += (IsRocketEnabled() || IsHighJumpEnabled() ? 1.8f : 1f) * gameController.jumpSpeed * Time.deltaTime * gameController.GameTimeScale;	
				isJumpDone = y >= jumpHeight;
			}
			else if (jumpTime < gameController.jumpTime || IsRocketEnabled())
			{
				jumpTime += Time.deltaTime * gameController.GameTimeScale;
				y = jumpHeight;
			}
			else
			{
				EndJump();
			}
		}
		
		cachedTransform.position = new Vector3(x, y, cachedTransform.position.z + gameController.forwardForce * Time.deltaTime * gameController.GameTimeScale);
	}

	private void OnBonusPicked(GameController.Bonus bonus)
	{
		switch (bonus)
		{
			case GameController.Bonus.Magnet:
				ActivateMagnet(true);
				break;
			case GameController.Bonus.Protection:
				ActivateInvulnerability(true);
				break;				
			case GameController.Bonus.HighJump:
				ActivateHighJump(true);
				break;
			case GameController.Bonus.Rocket:
				ActivateRocket(true);
				break;
			default:
				break;
		}
	}

	void ActivateMagnet(bool value)
	{
		if (value)
		{
			// A new pickup restarts the timer rather than adding to it.
			magnetTime = Account.MagnetTime;
		}
		else
		{
			magnetTime = 0;
			if (OnTimerMagnetChanged != null)
			{
				OnTimerMagnetChanged(0);
			}
		}
		
		coinsMagnet.SetActive(value);
	}

	void ActivateHighJump(bool value)
	{
		if (value)
		{
			highJumpTime = Account.HighJumpTime;
			
			// High jump and rocket share the tall coin trigger box, so each restores the small box
			// only when the other is off.
			var col = coinsTrigger.GetComponent<BoxCollider>();
			col.size = new Vector3(0.5f, 6, -1.5f);
			col.center = new Vector3(0, -3, -.3f);
		}
		else
		{
			highJumpTime = 0;
			
			if (!IsRocketEnabled())
			{
				var col = coinsTrigger.GetComponent<BoxCollider>();
				col.size = new Vector3(0.5f, 1, 1.5f);
				col.center = new Vector3(0, -0.5f, -.3f);
			}
			
			if (OnTimerHighJumpChanged != null)
			{
				OnTimerHighJumpChanged(0);
			}
		}
	}

	void ActivateRocket(bool value)
	{
		rocket.SetActive(value);

		// rocketTime is read before it changes below. EndJump runs on pickup with no rocket
		// running and on expiry, but not when a rocket with time left is switched off.
		if (!IsRocketEnabled())
		{
			EndJump();
		}
		
		if (value)
		{
			SoundController.Instance().PickRocket();
			
			rocketTime = Account.RocketTime;
			
			// A plain rocket's peak is an absolute y of 3.5 times gameController.jumpHeight.
			jumpHeight = gameController.jumpHeight * 3.5f;
			cachedRigidbody.useGravity = false;

			var col = coinsTrigger.GetComponent<BoxCollider>();
			col.size = new Vector3(0.5f, 6, -1.5f);
			col.center = new Vector3(0, -3, -.3f);
		}
		else
		{
			rocketTime = 0;
			
			if (!IsHighJumpEnabled())
			{
				var col = coinsTrigger.GetComponent<BoxCollider>();
				col.size = new Vector3(0.5f, 1, 1.5f);
				col.center = new Vector3(0, -0.5f, -.3f);
			}

			// Raised whenever the rocket turns off, including plain rockets and TurnOffBonuses.
			if (OnHeadstartFinished != null)
			{
				OnHeadstartFinished();
			}
						
			if (OnTimerRocketChanged != null)
			{
				OnTimerRocketChanged(0);
			}
		}
	}

	public bool IsRocketEnabled()
	{
		return rocketTime > 0;
	}

	public bool IsHighJumpEnabled()
	{
		return highJumpTime > 0;
	}

	public bool IsMagnetEnabled()
	{
		return magnetTime > 0;
	}
	
	private void OnProtectionEnabled()
	{
		ActivateInvulnerability(true);
	}

	private void ActivateHeadstart()
	{
		isHeadStartActive = true;
		SoundController.Instance().PickRocket();
		
		rocket.SetActive(true);

		if (!IsRocketEnabled())
		{
			EndJump();
		}
		
		// A headstart adds HEADSTART_TIME seconds on top of any rocket time left and flies higher,
		// at 4.5 times jumpHeight.
		rocketTime += Account.HEADSTART_TIME;
		
		jumpHeight = gameController.jumpHeight * 4.5f;
		cachedRigidbody.useGravity = false;
	}

	#endregion

	/// <summary>
	/// Lane changes step this enum with ++ and --, so the order must stay Left, Middle, Right.
	/// </summary>
	public enum PlayerPosition
	{
		Left,
		Middle,
		Right
	}
}
