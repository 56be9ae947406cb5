/*
 * Holds the player's preference flags and login streak, copied to and from PlayerPrefs with one
 * key per field. Load builds a new instance and gives each missing key a default. Save writes
 * every field back, storing bools as 1 or 0.
 */
using UnityEngine;

public class AccountStorablePrefs
{
	public bool isLoggedFB;
	public bool isDoubleCoins;
	public string lastLoginDate;
    public int loginDaysRow;
    public bool isSfxEnabled;
    public bool isTutorialShown;
    public bool isShopTutorialShown;

    public AccountStorablePrefs()
    {
    }
	
	/// <summary>
	/// Uses only the PlayerPrefs setters, so when the values reach disk is left to PlayerPrefs.
	/// </summary>
	public void Save()
	{
		PlayerPrefs.SetInt("isLoggedFB", isLoggedFB ? 1 : 0);
		PlayerPrefs.SetInt("isDoubleCoins", isDoubleCoins ? 1 : 0);
		PlayerPrefs.SetString("lastLoginDate", lastLoginDate);
        PlayerPrefs.SetInt("isSfxEnabled", isSfxEnabled ? 1 : 0);
        PlayerPrefs.SetInt("isTutorialShown", isTutorialShown ? 1 : 0);
        PlayerPrefs.SetInt("isShopTutorialShown", isShopTutorialShown ? 1 : 0);
        PlayerPrefs.SetInt("loginDaysRow", loginDaysRow);
	}
	
	/// <summary>
	/// Defaults on a first run are sound on, the login date set to now, other flags false and a
	/// streak of 0. Any stored int other than 1 reads as false.
	/// </summary>
	public static AccountStorablePrefs Load()
	{
		AccountStorablePrefs storablePrefs = new AccountStorablePrefs();
		
		if (PlayerPrefs.HasKey("isLoggedFB"))	{
			storablePrefs.isLoggedFB = PlayerPrefs.GetInt("isLoggedFB") == 1;
		}
		else storablePrefs.isLoggedFB = false;
		
		if (PlayerPrefs.HasKey("isDoubleCoins"))	{
			storablePrefs.isDoubleCoins = PlayerPrefs.GetInt("isDoubleCoins") == 1;
		}
		else storablePrefs.isDoubleCoins = false;

		// With no stored date, the current time is written in its default string form, so
		// LastLoginDate reads the time of this load.
		if (PlayerPrefs.HasKey("lastLoginDate")) {
			storablePrefs.lastLoginDate = PlayerPrefs.GetString("lastLoginDate");
		} else storablePrefs.lastLoginDate = System.DateTime.Now.ToString();

        if (PlayerPrefs.HasKey("isSfxEnabled"))	{
			storablePrefs.isSfxEnabled = PlayerPrefs.GetInt("isSfxEnabled") == 1;
		} else storablePrefs.isSfxEnabled = true;

        if (PlayerPrefs.HasKey("isTutorialShown"))	{
			storablePrefs.isTutorialShown = PlayerPrefs.GetInt("isTutorialShown") == 1;
		} else storablePrefs.isTutorialShown = false;

        if (PlayerPrefs.HasKey("isShopTutorialShown"))	{
            storablePrefs.isShopTutorialShown = PlayerPrefs.GetInt("isShopTutorialShown") == 1;
		} else storablePrefs.isShopTutorialShown = false;

        if (PlayerPrefs.HasKey("loginDaysRow"))	{
            storablePrefs.loginDaysRow = PlayerPrefs.GetInt("loginDaysRow");
		} else storablePrefs.loginDaysRow = 0;
		
		return storablePrefs;
	}
}
