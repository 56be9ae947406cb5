/*
 * Plays the game's music and sound effects, all gated by Account.IsSfxEnabled. Awake finds the
 * music and coin audio sources by object name and hooks PlayMusic to Account.OnMusicChanged, so
 * toggling sound starts or stops the theme. OnDestroy unhooks it and clears the cached instance.
 * Other code gets the component through Instance and calls the clip methods. Coin pickups share
 * one source whose pitch climbs on quick repeats.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
	#region Constants

	const float DEFAULT_PITCH = 0.5f;
	const int DEFAULT_VOLUME = 1;

	const float PITCH_DELAY = 0.5f;

	#endregion

	#region Instance

	static SoundController instance;

	#endregion

	#region Values

	[SerializeField] AudioClip mainTheme;
	[SerializeField] AudioClip buttonClick;
	[SerializeField] AudioClip pickCoin;
	[SerializeField] AudioClip carEngine1;
	[SerializeField] AudioClip carEngine2;
	[SerializeField] AudioClip cheer;
	[SerializeField] AudioClip pickBonus;
	[SerializeField] AudioClip endBonus;
	[SerializeField] AudioClip highJump;
	[SerializeField] AudioClip pickRocket;
	[SerializeField] AudioClip smash;
	[SerializeField] AudioClip swipe;
	[SerializeField] AudioClip tireScratch;
	[SerializeField] AudioClip rollDice;
	[SerializeField] AudioClip purchase;

    AudioSource musicSource;
    AudioSource coinsSource;
	float coinsPitch = DEFAULT_PITCH;
	int pitchIndex;
	float coinsPitchTimer;
	/// <summary>
	/// Multipliers applied to DEFAULT_PITCH in order, one per pickup in a quick streak.
	/// </summary>
	float[] pitchValues = new float[]{ 1.0f, 1.122462f, 1.2599211f, 1.3348398f, 1.4983071f, 1.6817929f, 1.8877486f, 2.0f };

	#endregion


	#region MonoBehaviour

	void Awake ()
	{
        musicSource = GameObject.Find("MusicAudioSource").GetComponent<AudioSource>();
        coinsSource = GameObject.Find("CoinsAudioSource").GetComponent<AudioSource>();

        Account.OnMusicChanged+= PlayMusic; 
		PlayMusic();
	}

	void OnDestroy()
	{
        Account.OnMusicChanged-= PlayMusic;
        instance = null;
	}

	void Update()
	{
		// Once PITCH_DELAY passes with no pitched pickup, the streak ends and the next coin starts
		// again at the base pitch.
		if (coinsPitchTimer > 0)
		{
			coinsPitchTimer -= Time.deltaTime;
		}
		else if (coinsPitch != DEFAULT_PITCH)
		{
			coinsPitch = DEFAULT_PITCH;
			pitchIndex = 0;
		}
	}

	#endregion

	#region Class methods

	/// <summary>
	/// Finds the component on the GameController-tagged object on first call and caches it. Because
	/// OnDestroy clears the cache, the next call looks it up again in a reloaded scene.
	/// </summary>
	public static SoundController Instance ()
	{
		if (instance == null) {
			instance = GameObject.FindGameObjectWithTag (Tags.gameController).GetComponent<SoundController> ();
		}

		return instance;
	}

	#endregion

	#region Methods

	void PlayMusic()
	{
        if (Account.IsSfxEnabled) 
        {
            musicSource.clip = mainTheme;
            musicSource.loop = true;
            // Play restarts the theme from the beginning each time sound is switched on.
            musicSource.Play();
        } 
        else 
        {
            musicSource.Stop();
        }
	}
	
	public void PlayPickCoin(bool canSoundPitch)
	{
		if (Account.IsSfxEnabled == false) return;

		if (canSoundPitch)
		{
			// Each quick pickup steps the pitch up: 0.5 × 1.0 = 0.5 first, then 0.5 × 1.122462 ≈
			// 0.561. From the eighth pickup on, the clamp holds it at 0.5 × 2.0 = 1.0.
			coinsPitch = DEFAULT_PITCH * pitchValues[Mathf.Clamp(pitchIndex, 0, pitchValues.Length - 1)];
			pitchIndex++;
			coinsPitchTimer = PITCH_DELAY;
		}
		else 
		{
			// An unpitched pickup also resets the streak.
			coinsPitch = DEFAULT_PITCH;
			pitchIndex = 0;
		}

		coinsSource.pitch = coinsPitch;
		coinsSource.PlayOneShot(pickCoin);
	}

	public void PlayClip(AudioClip clip)
	{
        if (Account.IsSfxEnabled) 
        {
            // Plays as a one-shot on a temporary object at the camera, where the listener is, so
            // the sound keeps its volume however far the run has gone.
            AudioSource.PlayClipAtPoint(clip, Camera.main.transform.position);
        }
	}

	public void ButtonClick()
	{
		PlayClip(buttonClick);
	}

	public void Cheer()
	{
		PlayClip(cheer);
	}

	public void PickBonus()
	{
		PlayClip(pickBonus);
	}

	public void EndBonus()
	{
		PlayClip(endBonus);
	}

	public void HighJump()
	{
		PlayClip(highJump);
	}

	public void Swipe()
	{
		PlayClip(swipe);
	}

	public void Smash()
	{
		PlayClip(smash);
	}

	public void PickRocket()
	{
		PlayClip(pickRocket);
	}

	public void RollDice()
	{
		PlayClip(rollDice);
	}

	public void Purchase()
	{
		PlayClip(purchase);
	}

	#endregion
}
