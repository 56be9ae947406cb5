/*
 * Wraps Unity Ads for the game: Awake initializes the SDK when the platform supports it, and two
 * rewarded-ad methods try three zones in a fixed order. Rewards arrive through result callbacks,
 * where a finished coins ad credits the account and a finished live ad raises OnAdLiveEarned.
 * Start hooks game over to an interstitial whose odds fall with each ad shown. Both Start and
 * Instance need an object tagged GameController holding these components.
 */
using UnityEngine; 
using UnityEngine.Advertisements;

public class UnityAdsController : MonoBehaviour
{
    private const int COINS_REWARD = 5000;
    /// <summary>
    /// Counts game-over ads actually shown; it indexes adProbabilities, clamped so every ad from
    /// the third on keeps using the last entry.
    /// </summary>
    private int adsShown = 0;
    public bool isTestMode = true;
	/// <summary>
	/// Percent chance per game-over ad: 100 for the first, 60 for the second, 25 for each later
	/// one.
	/// </summary>
	private int[] adProbabilities = {100, 60, 25};

    /// <summary>
    /// Raised only when a live ad finishes; with no subscribers the reward is dropped.
    /// </summary>
    public event System.Action OnAdLiveEarned;

	void Awake() 
	{
    	if (Advertisement.isSupported) 
    	{
     		Advertisement.allowPrecache = true;
      		Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", isTestMode);
    	} 
    	else 
    	{
      		Debug.Log("Platform not supported");
    	}
  	}

    void Start() 
    {
        GameObject.FindWithTag("GameController").GetComponent<GameController>().OnGameOver += ShowGameOverAd;
    }

    public static UnityAdsController Instance()
    {
        return GameObject.FindWithTag("GameController").GetComponent<UnityAdsController>();
    }

    public void ShowCoinsRewardedVideo()

	{

    	ShowOptions optionsShow = new ShowOptions();

    	// Asks Unity Ads to pause the game while the ad plays.
    	optionsShow.pause = true;

    	optionsShow.resultCallback += RewardWithCoins;

		// The first ready zone is shown; if none is ready, a localized notice appears and no
		// reward callback runs.
		if (Advertisement.isReady("rewardedVideoZone"))
    	{
      		Advertisement.Show("rewardedVideoZone", optionsShow);
    	}
		else if (Advertisement.isReady("defaultVideoAndPictureZone"))
        {
            Advertisement.Show("defaultVideoAndPictureZone", optionsShow);
        }
		else if (Advertisement.isReady("pictureZone"))
        {
            Advertisement.Show("pictureZone", optionsShow);
        }
        else
        {
            MainScreen.Instance().ShowNotification(I18n.GetString("ui.notification.no_ads"));
        }
	}

	void RewardWithCoins(ShowResult result) 
	{

		// Skipped or failed ads leave the coin balance unchanged.
		if (result == ShowResult.Finished) 
		{
            Account.Coins += COINS_REWARD;
            MainScreen.Instance().ShowNotification(string.Format(I18n.GetString("ui.ad_reward"), COINS_REWARD));
        }
	}

    public void ShowLiveRewardedVideo()

    {

        ShowOptions optionsShow = new ShowOptions();

        optionsShow.pause = true;

        optionsShow.resultCallback += RewardWithLive;

        if (Advertisement.isReady("rewardedVideoZone"))
        {
            Advertisement.Show("rewardedVideoZone", optionsShow);
        }
        else if (Advertisement.isReady("defaultVideoAndPictureZone"))
        {
            Advertisement.Show("defaultVideoAndPictureZone", optionsShow);
        }
        else if (Advertisement.isReady("pictureZone"))
        {
            Advertisement.Show("pictureZone", optionsShow);
        }
        else
        {
            MainScreen.Instance().ShowNotification(I18n.GetString("ui.notification.no_ads"));
        }

    }

    void RewardWithLive(ShowResult result)
    {

        if (result == ShowResult.Finished && OnAdLiveEarned != null)
        {
            OnAdLiveEarned();
        }
    }

    private void ShowGameOverAd()
    {
        // Random.Range with ints excludes 100, so the roll is 0..99; a value of 100 always passes
        // and 25 passes on 25 of 100 rolls. One roll serves both zones.
        int roll = Random.Range(0, 100);
        // For example, with adsShown at 1 the chance is 60, so a roll of 59 shows an ad and 60
        // does not.
        if (Advertisement.isReady("defaultVideoAndPictureZone")
            && adProbabilities[Mathf.Clamp(adsShown, 0, adProbabilities.Length - 1)] > roll)
        {
            // Only a shown ad advances the odds, so game overs without an ad leave them as they
            // are.
            adsShown++;
            Advertisement.Show("defaultVideoAndPictureZone");
        }
        else if (Advertisement.isReady("pictureZone")
            && adProbabilities[Mathf.Clamp(adsShown, 0, adProbabilities.Length - 1)] > roll)
        {
            adsShown++;
            Advertisement.Show("pictureZone");
        }
    }
}
