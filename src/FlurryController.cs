/*
 * Sends gameplay, purchase and social analytics events through a NerdFlurry wrapper held by the
 * component on the "GameController" object. Callers reach it through the static Instance(), which
 * creates the wrapper and starts a session the first time, so the Log methods rely on Init having
 * run. Start subscribes to MainScreen's protection and headstart events to count their uses.
 * Pausing reports and resets those counts and ends the session, and resuming starts a new one.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlurryController : MonoBehaviour {
	/// <summary>
	/// Order matters: an int index is cast to this enum and its name is sent, so index 2 becomes
	/// "Stag"; an index with no member is sent as its number.
	/// </summary>
	public enum CharacterNames {
		Goat,
		Cow,
		Stag,
		Boar,
		Fox,
		Wolf,
		Bear,
		Zebra,
		Lion
	}

	public enum IAPNames {
		coins55k,
		coins200k,
		coins500k,
		hearts30,
		hearts115,
		hearts300,
		starter_pack,
		double_coins
	}

	public enum UpgradeNames {
		Rocket,
		HighJump,
		CoinsMagnet
	}

	private NerdFlurry mNerdFlurry;
	private int protectionsUsed = 0;
	private int headstartsUsed = 0;
	private string FLURRY_API_KEY = "YOUR_FLURRY_API_KEY";

	/// <summary>
	/// Safe to call repeatedly; only the first call creates the wrapper and starts a session.
	/// </summary>
	private void Init() {
		if (mNerdFlurry != null) {
			return;
		}
		mNerdFlurry = new NerdFlurry ();
		StartSession ();
	}
	
	// Use this for initialization
	void Start () {
		MainScreen.Instance ().OnProtectionEnabled += OnProtectionActivated;
		MainScreen.Instance ().OnHeadstartEnabled += OnHeadstartEnabled;
	}
	
	private void StartSession ()
	{
		mNerdFlurry.StartSession (FLURRY_API_KEY);
	}
	
	private void EndSession ()
	{
		mNerdFlurry.EndSession ();
	}

	/// <summary>
	/// Goes through Instance() so that Init has created the wrapper before the end-of-session event
	/// is logged.
	/// </summary>
	private void OnApplicationPause(bool pause) {
		if (pause) {
			Instance().LogEndSession();
			Instance().EndSession();
		} else if (mNerdFlurry != null) {
			// Before the first Instance() there is no session to start; Init starts one then.
			StartSession();
		}
	}

	/// <summary>
	/// Looks the component up on every call instead of keeping it in a field.
	/// </summary>
	public static FlurryController Instance () {
		FlurryController sInstance = GameObject.Find ("GameController").GetComponent<FlurryController> ();
		sInstance.Init ();
		return sInstance;
	}

	public void LogGameStarted() {
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		// Account.PlayerIndex 4 is logged as "Fox".
		parameters.Add ("Character", (CharacterNames)Account.PlayerIndex + "");
		mNerdFlurry.LogEvent ("GameStarted", parameters, true);
	}

	public void LogPlayerDead(int blockId) {
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add ("Block id", blockId + "");
		// Closes the timed GameStarted event before PlayerDead is logged, so the event's duration
		// spans the whole run.
		mNerdFlurry.EndTimedEvent ("GameStarted");
		mNerdFlurry.LogEvent ("PlayerDead", parameters, false);
	}

	public void LogSocialButtonPressed(string socialNetworkName) {
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add ("Social network name", socialNetworkName);
		mNerdFlurry.LogEvent ("SocialButtonPressed", parameters, false);
	}

	public void LogCharacterBought(int charIndex) {
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add ("Character", (CharacterNames)charIndex + "");
		mNerdFlurry.LogEvent ("CharacterBought", parameters, false);
	}

	public void LogUpgradeBought(int upgradeNameIndex, int level) {
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		// Index 1 with level 3 is logged as Upgrade "HighJump" and Level "3".
		parameters.Add ("Upgrade", (UpgradeNames)upgradeNameIndex + "");
		parameters.Add ("Level", level + "");
		mNerdFlurry.LogEvent ("UpgradeBought", parameters, false);
	}

	public void LogIAPInitiated(string iapName) {
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add ("IAP", iapName);
		mNerdFlurry.LogEvent ("IAPInitiated", parameters, false);
	}

	public void LogIAPConfirmed(string iapName) {
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add ("IAP", iapName);
		mNerdFlurry.LogEvent ("IAPConfirmed", parameters, false);
	}

	public void LogReviveButtonPressed(int reviveCountInRow) {
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add ("Continue count in row", reviveCountInRow + "");
		mNerdFlurry.LogEvent ("ContinueButtonPressed", parameters, false);
	}

	private void OnHeadstartEnabled() {
		headstartsUsed++;
	}

	private void OnProtectionActivated() {
		protectionsUsed++;
	}

	public void LogEndSession() {
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add ("Coins", Account.Coins + "");
		parameters.Add ("Protections used", protectionsUsed + "");
		parameters.Add ("Headstarts used", headstartsUsed + "");
		parameters.Add ("FB friends", FBController.Instance().fbFriendsCount + "");
		// Both counters are reset after their values have gone into the parameters, so the next
		// session counts from zero.
		protectionsUsed = 0;
		headstartsUsed = 0;
		mNerdFlurry.LogEvent ("EndSession", parameters, false);
	}

	public void LogEndMission(string missionName) {
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add ("Mission name", missionName);
		mNerdFlurry.LogEvent ("EndMission", parameters, false);
	}
}
