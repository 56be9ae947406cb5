/*
 * Handles daily login bookkeeping. ShowDailyRewardWindow replaces any pending reminder
 * notification with a new one, compares today with the saved last login to grow or reset the login
 * streak, then stamps today and saves. When the streak grows it shows the reward window, whose
 * OnEnable dims every day highlight, lights the current day and grants that day's coins.
 */
using System;
using UnityEngine;

public class DailyRewardScreen : MonoBehaviour
{
	public GameObject[] highlights;

	public static event Action OnLoginNextDays;
    public static void ShowDailyRewardWindow(GameObject rewardWindow)
    {
        Debug.Log("Last login date " + Account.LastLoginDate);
    	
		int notificationId = 1488;
		EtceteraAndroid.cancelAllNotifications();
		EtceteraAndroid.cancelNotification(notificationId);

		int id = EtceteraAndroid.scheduleNotification(Account.notificationDelay, I18n.GetString("notification.title"), I18n.GetString("notification.subtitle"), string.Empty, string.Empty, notificationId);
		Debug.Log ("Set notification id= " + id);

    	// OnLoginNextDays fires on the first call of any later day, whether the streak then grows
    	// or resets.
    	if (DateTime.Today >= Account.LastLoginDate.AddDays(1))
    	{
    		if (OnLoginNextDays != null)
    		{
    			OnLoginNextDays();
    		}
    	}    	

    	if (DateTime.Today == Account.LastLoginDate.AddDays(1))
    	{
    		Account.LoginDaysRow++;
    		MainScreen.Instance().SetActiveScreen(rewardWindow, true);
    	}
    	else if (DateTime.Today > Account.LastLoginDate.AddDays(1))
    	{
    		Account.LoginDaysRow = 0;
    	}
    	
    	Debug.Log("Account.LoginDaysRow " + Account.LoginDaysRow);
    	
    	// Today is stored only after both date tests, so a second call on the same day changes
    	// nothing. Example: with the last login on Monday, a Tuesday call adds one and shows the
    	// window, and a Thursday call resets the streak to 0.
    	Account.LastLoginDate = DateTime.Today;
    	
    	Account.Save();
    }

	void OnEnable()
	{
        foreach (GameObject highlight in highlights)
    	{
   			highlight.GetComponent<UITexture>().alpha = 0.5f;
    	}

       	// Day one maps to index 0, and streaks past four days stay on the last slot. LoginDaysRow
       	// 0 or 1 gives 500 coins and 6 gives index 3 with 5000, so highlights needs at least four
       	// entries.
       	int n = Mathf.Clamp(Account.LoginDaysRow - 1, 0, 3);
   		highlights[n].GetComponent<UITexture>().alpha = 1f;
   		
   		switch (n) {
   			case 0: Account.Coins += 500; break;
   			case 1: Account.Coins += 750; break;
   			case 2: Account.Coins += 1000; break;
   			case 3: Account.Coins += 5000; break;
   			default: break;
   		}
	}
	
	#region Handlers

	private void OnClosePressed()
	{
		SoundController.Instance().ButtonClick();
		MainScreen.Instance().HideTopScreen();
	}
	
	#endregion
}
