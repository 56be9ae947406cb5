/*
 * Holds a player account's saved progress, currency, consumable counts and unlocks as serializable
 * fields with starting defaults.
 */
using System.Collections.Generic;

[System.Serializable]
public class AccountStorableData
{
	/// <summary>
	/// Coins and high score are stored as strings, each starting at "0".
	/// </summary>
	public string coins = "0";
	public string highScore = "0";

	public bool isAllMissionsPassedAtLeastOnce;
	public int missionStep = 1;
	public int[] missionsTasksValues = new int[3];

	public int headstarts = 5;
	public int hearts = 5;
	public int protections = 5;

	public List<int> unlockedUnits = new List<int>();
	public int playerIndex;
	public int magnetUpgrade;
	public int rocketUpgrade;
	public int highJumpUpgrade;

	public AccountStorableData( ) 
	{
		// A new account starts with unit 0 already in its unlocked list.
		unlockedUnits.Add(0);
	}
}
