/*
 * Shows the Facebook friends leaderboard. It waits for the SDK to finish initializing, then shows
 * either the login panel or the score panel, and asks FBController for scores once the user is
 * logged in. When scores arrive, the row objects are rebuilt from FBController.UserList. Portraits
 * come from the shared friendImages cache, or are filled in as each image loads later. The first
 * login on an account grants a one-time coin bonus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook;

public class LeaderboardScreen : MonoBehaviour {

	public GameObject loginButtonLoadingSpin;
	public GameObject loginPanel;
	public GameObject scorePanel;
	public GameObject scoreTable;
	public UIPanel scoreTablePanel;
	public GameObject scoreTableItem;

	/// <summary>
	/// Keyed by userId and owns the row GameObjects, so a rebuild can destroy them and a late
	/// portrait can find its row.
	/// </summary>
	private Dictionary<string, GameObject> tableItems = new Dictionary<string, GameObject>();

	private void Awake() {
		// These handlers are subscribed once, in Awake, so they run even while the screen is
		// inactive.
		FBController.Instance().FbLoginDelegate += OnFbLogin;
		FBController.Instance().OnScoreRead += OnFbScoreRead;
		FBController.Instance().OnImageLoaded += OnImageLoaded;
		StartCoroutine(CheckIsInit());
	}

	private void OnEnable() {
		loginButtonLoadingSpin.SetActive(!FB.IsInitialized);
		CheckIfLoggedIn();
	}

	private IEnumerator CheckIsInit() {
		// Polls twice a second until the SDK reports it is initialized, then refreshes the panels
		// once.
		while (!FB.IsInitialized) {
			yield return new WaitForSeconds(.5f);
		}

		StopAllCoroutines();
		OnFbInit();
	}

	private void CheckIfLoggedIn() {
		bool isLoggedIn = FB.IsLoggedIn;
		loginButtonLoadingSpin.SetActive(!FB.IsInitialized);
		loginPanel.SetActive(!isLoggedIn);
		scorePanel.SetActive(isLoggedIn);
		if(isLoggedIn) {
			FBController.Instance().ReadScore();
		}
	}

	private void OnClosePressed() {
		SoundController.Instance().ButtonClick();
		MainScreen.Instance().HideTopScreen();
	}

	private void OnLoginPressed() {
		SoundController.Instance().ButtonClick();
		if(FB.IsInitialized && !FB.IsLoggedIn) {
			// FbLoginDelegate carries OnFbLogin, added in Awake, so the login result comes back to
			// this screen.
			FB.Login("user_friends, publish_actions", FBController.Instance().FbLoginDelegate);
		}
	}

	private void OnInviteFriendsPressed() {
		SoundController.Instance().ButtonClick();
		FBController.Instance().PostFacebook();
	}

	private void OnFbInit() {
		Debug.Log("LeaderboardScreen init delegate call");
		CheckIfLoggedIn();
	}

	private void OnFbLogin(FBResult result) {
		Debug.Log("FB Login delegate: " + result.Text);
		if(FB.IsLoggedIn) {
			// The persisted flag makes the 5000-coin reward a one-time grant, while later logins
			// only refresh the panels.
			if(!Account.IsLoggedFB) {
				Account.IsLoggedFB = true;
				Account.Coins += 5000;
				Account.Save();
				SoundController.Instance().Cheer();
			}
			CheckIfLoggedIn();
		}
	}

	private void OnFbScoreRead() {
		// The table is rebuilt only when scores changed, except that an empty table is always
		// built.
		if(!FBController.Instance().IsScoreUpdated && tableItems.Count > 0) {
			return;
		}

		foreach(string key in tableItems.Keys) {
			Destroy(tableItems[key]);
		}
		tableItems.Clear();

		// Starting at 2 puts the first row two steps below baseClipRegion.z, with each step being
		// the row height plus 5; a height of 40 puts rows at z-90, z-135, z-180.
		int i = 2;

		foreach(FBUserData entry in FBController.Instance().UserList) {
			GameObject listItem = Instantiate(scoreTableItem) as GameObject;
			LeaderboardItem lItem = listItem.GetComponent<LeaderboardItem>();
			
			listItem.transform.parent        = scoreTable.transform;
			listItem.transform.localPosition = new Vector3(0, scoreTablePanel.baseClipRegion.z - (lItem.height + 5) * i, 0);
			listItem.transform.localScale    = Vector3.one;
			i++;

			lItem.SetName(entry.userName);
			lItem.SetScore(entry.userScore);
			lItem.UserId = entry.userId;

			if(FBController.Instance().friendImages.ContainsKey(entry.userId) && FBController.Instance().friendImages[entry.userId] != null) {
				lItem.SetPortrait(FBController.Instance().friendImages[entry.userId]);
			}

			tableItems[entry.userId] = listItem;
		}
	}

	private void OnImageLoaded(string id, Texture texture) {
		// A portrait that comes before its row waits in friendImages for the next table build.
		if(tableItems.ContainsKey(id)) {
			tableItems[id].GetComponent<LeaderboardItem>().SetPortrait(texture);
		}
	}
}
