/*
 * Keeps the player's account state as static properties over two stores. storableData is written
 * as a binary file under Application.persistentDataPath, and storablePrefs is kept in PlayerPrefs.
 * The static constructor loads both before first use, and Save writes both. Mission values and the
 * sound switch save at once; other setters change only memory until something calls Save. Several
 * setters raise events so UI and missions can react. The run's CurrentScore is never stored.
 */
using UnityEngine;

using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

using System.Collections.Generic;

public static class Account
{
	public const int DEFAULT_MISSION_STEP = 1;
    public const int MISSION_COIN_REWARD = 500;
    public const int PROTECTION_TIME = 40;
    public const int HEADSTART_TIME = 10;
	/// <summary>
	/// Character prices by index, with the first character free at index 0.
	/// </summary>
	public static int [] pricesForCharacters = {0, 7000, 20000, 25000, 35000, 50000, 100000, 150000, 200000};
    /// <summary>
    /// Price of the next upgrade, indexed by the current step; the slot for MAX_UPGRADE_STEP holds
    /// int.MaxValue.
    /// </summary>
    public static readonly int[] pricesForUpgrades = { 500, 1500, 5000, 10000, 30000, int.MaxValue };
    public const int MAX_UPGRADE_STEP = 5;
    public const int notificationDelay = 86100;
    
	private static int currentScore;
	
	/// <summary>
	/// Every stored property below reads from one of these two objects, filled by Load and written
	/// by Save.
	/// </summary>
	private static AccountStorableData storableData;
	private static AccountStorablePrefs storablePrefs;

    /// <summary>
    /// Power-up durations per upgrade step, read through MagnetTime, HighJumpTime and RocketTime:
    /// step 0 gives 10 and each step adds 2, up to 20 at step 5.
    /// </summary>
    static readonly int[] magnetTimeTable = { 10, 12, 14, 16, 18, 20 };
    static readonly float[] highJumpTable = { 10, 12, 14, 16, 18, 20 };
    static readonly float[] rocketTimeTable = { 10, 12, 14, 16, 18, 20 };

	 
	/// <summary>
	/// Runs before the first use of any Account member, so both stores are loaded before any getter
	/// reads them.
	/// </summary>
	static Account()
	{
		Load();
	}

	public static event System.Action<int> OnCoinsChanged;
	public static event System.Action<int> OnCoinsChangedDelta;
	public static event System.Action<int> OnCurrentScoreChanged;
	public static event System.Action<int> OnHighScoreChanged;

	/// <summary>
	/// Coins are kept as a string in the save data and parsed with Convert.ToInt32 on every read;
	/// the setter doesn't call Save.
	/// </summary>
	public static int Coins
	{
		get 
		{
			return System.Convert.ToInt32(storableData.coins);
		}
		set 
		{
            // The delta is taken against the stored value before it changes: going from 100 to 150
            // gives +50, and spending 30 gives -30. OnCoinsChangedDelta fires before the new value
            // is stored, so its handlers still read the old Coins; OnCoinsChanged fires afterwards
            // with the new total.
            int delta = value - System.Convert.ToInt32(storableData.coins);

            if (OnCoinsChangedDelta != null)
                OnCoinsChangedDelta(delta);

			storableData.coins = value.ToString();

            if (OnCoinsChanged != null)
				OnCoinsChanged(System.Convert.ToInt32(storableData.coins));
		}
	}

	/// <summary>
	/// Stores whatever value it gets, with no check that it beats the old one, then raises
	/// OnHighScoreChanged; it is written only at the next Save.
	/// </summary>
	public static int HighScore
	{
		get 
		{
            return System.Convert.ToInt32(storableData.highScore);
		}
		set 
		{
            storableData.highScore = value.ToString();
			
			if (OnHighScoreChanged != null)
				OnHighScoreChanged(value);
		}
	}

	/// <summary>
	/// Score of the current run. The event fires only on an actual change, so setting the same
	/// value twice raises nothing.
	/// </summary>
	public static int CurrentScore
	{
		get {
			return currentScore;
		}

		set {
			if (currentScore != value) 
			{
				currentScore = value;

				if (OnCurrentScoreChanged != null) 
					OnCurrentScoreChanged (currentScore);
			}
		}
	}

	/// <summary>
	/// This setter and the two mission setters below call Save right away, which writes both
	/// stores.
	/// </summary>
	public static int MissionStep
	{
		get {
			return storableData.missionStep;
		}
		set {
			storableData.missionStep = value;
			Save();
		}
	}

	public static bool IsAllMissionsPassedAtLeastOnce
	{
		get {
			return storableData.isAllMissionsPassedAtLeastOnce;
		}
		set {
			storableData.isAllMissionsPassedAtLeastOnce = value;
			Save();
		}
	}

	/// <summary>
	/// The getter hands out the stored array itself. Code that changes an element, as the missions
	/// do with ++, updates the save data in memory without going through this setter and without a
	/// Save.
	/// </summary>
	public static int[] MissionsTasksValues
	{
		get {
			return storableData.missionsTasksValues;
		}
		set {
			storableData.missionsTasksValues = value;
			Debug.Log("mission tasks progress= " + storableData.missionsTasksValues);
			Save();
		}
	}

    /// <summary>
    /// Looks up the table entry for the current upgrade step; for example, magnetUpgrade 2 gives
    /// 14.
    /// </summary>
    public static int MagnetTime
    {
        get {
            return magnetTimeTable[storableData.magnetUpgrade];
        }
    }

    public static float HighJumpTime
    {
        get {
            return highJumpTable[storableData.highJumpUpgrade];
        }
    }

    public static float RocketTime
    {
        get {
            return rocketTimeTable[storableData.rocketUpgrade];
        }
    }

    public static int MagnetUpgradeStep
    {
        get {
            return storableData.magnetUpgrade;
        }
        set {
            storableData.magnetUpgrade = Mathf.Clamp(value, 0, 6);
        }
    }
    public static int HighJumpUpgradeStep
    {
        get {
            return storableData.highJumpUpgrade;
        }
        set {
            storableData.highJumpUpgrade = Mathf.Clamp(value, 0, 6);
        }
    }
    public static int RocketUpgradeStep
    {
        get {
            return storableData.rocketUpgrade;
        }
        set {
            storableData.rocketUpgrade = Mathf.Clamp(value, 0, 6);
        }
    }

    public static int PlayerIndex
    {
        get {
            return storableData.playerIndex;
        }
        set {
            storableData.playerIndex = value;
        }
    }

    public static List<int> UnlockedUnits
    {
        get {
            return storableData.unlockedUnits;
        }
        set {
            storableData.unlockedUnits = value;
        }
    }

    /// <summary>
    /// Not stored: read from the device's system language on each call.
    /// </summary>
    public static SystemLanguage Language
    {
        get {
            return Application.systemLanguage;
        }
    }

    // Preference settings

	public static bool IsLoggedFB
	{
		get {
			return storablePrefs.isLoggedFB;
		}
		set {
			storablePrefs.isLoggedFB = value;
		}
	}

	public static bool IsDoubleCoins
	{
		get {
			return storablePrefs.isDoubleCoins;
		}
		set {
			storablePrefs.isDoubleCoins = value;
		}
	}

	/// <summary>
	/// Round-trips through DateTime.ToString and DateTime.Parse, both using the current culture's
	/// format; the getter throws if the stored text doesn't parse.
	/// </summary>
	public static System.DateTime LastLoginDate
	{
		get {
			return System.DateTime.Parse(storablePrefs.lastLoginDate);
		}
		set {
			storablePrefs.lastLoginDate = value.ToString();
		}
    }

    public static int LoginDaysRow
    {
        get {
            return storablePrefs.loginDaysRow;
        }
        set {
            storablePrefs.loginDaysRow = value;
        }
    }


    /// <summary>
    /// Raised by IsSfxEnabled; SoundController listens so it can start or stop the music.
    /// </summary>
    public static event System.Action OnMusicChanged;

    public static bool IsSfxEnabled
    {
        get {
            return storablePrefs.isSfxEnabled;
        }
        // One switch covers both music and effects. The event lets SoundController restart or stop
        // the theme, and then both stores are saved.
        set {
            storablePrefs.isSfxEnabled = value;
            if (OnMusicChanged != null) OnMusicChanged();
            Save();
        }
    }

    public static bool IsTutorialShown
    {
        get {
            return storablePrefs.isTutorialShown;
        }
        set {
            storablePrefs.isTutorialShown = value;
        }
    }

    public static bool IsShopTutorialShown
    {
        get {
            return storablePrefs.isShopTutorialShown;
        }
        set {
            storablePrefs.isShopTutorialShown = value;
        }
    }

	// ====================
	// Events

	public static event System.Action<int> OnHeadstartsChanged;
	public static event System.Action<int> OnProtectionsChanged;
	public static event System.Action<int> OnHeartsChanged;

	// ====================

    public static int ScoreMultiplier
    {
        get {
			// Once every mission has been passed the multiplier is fixed at 10; before that it
			// equals the mission step, so step 3 gives 3.
			return storableData.isAllMissionsPassedAtLeastOnce ? 10 : storableData.missionStep;
        }
    }

	/// <summary>
	/// The power-up count setters raise their event with the new value but don't save.
	/// </summary>
	public static int Headstarts
	{
		get {
			return storableData.headstarts;
		}
		set {
			storableData.headstarts = value;
			
			if (OnHeadstartsChanged != null) 
				OnHeadstartsChanged (value);
		}
	}
	
	public static int Hearts
	{
		get {
			return storableData.hearts;
		}
		set {
			storableData.hearts = value;
			
			if (OnHeartsChanged != null) 
				OnHeartsChanged (value);
		}
	}
	
	public static int Protections
	{
		get {
			return storableData.protections;
		}
		set {
			storableData.protections = value;
			
			if (OnProtectionsChanged != null) 
				OnProtectionsChanged (value);
		}
	}

	/// <summary>
	/// File.Create replaces any earlier save file. The data is written whole with BinaryFormatter,
	/// and then the prefs are written to PlayerPrefs.
	/// </summary>
	public static void Save()
	{
		BinaryFormatter bf = new BinaryFormatter();
		FileStream save = File.Create (Application.persistentDataPath + "/savegoat.ass");
		
		bf.Serialize (save, storableData);
		save.Close ();
		
		storablePrefs.Save ();
	}

	/// <summary>
	/// Prefs load first. Any failure reading the file, including a type rejected by SaveDataBinder,
	/// is caught and replaced by fresh default data, so a save that can't be read starts a new
	/// account.
	/// </summary>
	static void Load()
	{
		try {
			storablePrefs = AccountStorablePrefs.Load();

			if (File.Exists (Application.persistentDataPath + "/savegoat.ass")) {
				BinaryFormatter bf = new BinaryFormatter ();
				// The binder limits which types the formatter may create while reading.
				bf.Binder = new SaveDataBinder ();
				// Closed however the read ends, so a save that can't be read doesn't keep the file open.
				using (FileStream load = File.Open (Application.persistentDataPath + "/savegoat.ass", FileMode.Open))
					storableData = (AccountStorableData)bf.Deserialize (load);
			}
			else storableData = new AccountStorableData();
		}
		catch {
			storableData = new AccountStorableData();
		}
	}

	// Only the types that make up the saved account data may be read back.
	sealed class SaveDataBinder : System.Runtime.Serialization.SerializationBinder
	{
		/// <summary>
		/// Resolves the type from its name plus assembly. A name that doesn't resolve gives null,
		/// which matches none of the three allowed types and is rejected too.
		/// </summary>
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			System.Type type = System.Type.GetType(typeName + ", " + assemblyName);

			if (type == typeof(AccountStorableData) || type == typeof(List<int>) || type == typeof(int[]))
				return type;

			// The exception ends Deserialize and is caught in Load.
			throw new System.Runtime.Serialization.SerializationException("Unexpected type in save data: " + typeName);
		}
	}
}
