/*
 * Shows a timed offer to continue play, priced in hearts equal to the game controller's
 * ContinuesInRow. Each enable restarts a countdown that drains the timer icon, and both expiry and
 * disable route into one guarded close that restores time scale and raises OnClosePressed. With
 * enough hearts, accepting deducts them and raises OnOkPressed; with too few, time pauses and a
 * dialog can lead to the shop.
 */
using UnityEngine;
using System;

public class ContinueScreen : MonoBehaviour {

	/// <summary>
	/// Countdown in seconds, also the divisor turning remaining time into the icon fill.
	/// </summary>
	const int SHOW_TIME = 4;

	bool isClosed;

	float showTime;

	public event Action OnOkPressed;
	public event Action OnClosePressed;

	[SerializeField]
	UITexture timerIcon;

	[SerializeField]
	UILabel priceLabel;

	GameController gameController;

	void OnEnable(){
		if (gameController == null)
			gameController = GameObject.FindWithTag ("GameController").GetComponent<GameController>();
		isClosed = false;
		showTime = SHOW_TIME;

		priceLabel.text = gameController.ContinuesInRow.ToString ();
	}

	void OnDisable(){
		ClosePressed ();
	}

	void Update(){
		showTime -= Time.deltaTime;
		// For example, 1 second left gives a fill of 0.25.
		timerIcon.fillAmount = showTime / SHOW_TIME;
		if (showTime <= 0){
			ClosePressed ();
		}
	}

	void ClosePressed(){
		if (!isClosed) {
			isClosed = true;
			
			Time.timeScale = 1;
			
			MainScreen.Instance().HideTopScreen();
			
			if(OnClosePressed != null){
				OnClosePressed();
			}
		}
	}

	void OkPressed(){
		if (Account.Hearts >= gameController.ContinuesInRow) {
			Account.Hearts -= gameController.ContinuesInRow;
			// Marked closed so the later close from OnDisable raises no OnClosePressed.
			isClosed = true;
			
			MainScreen.Instance().HideTopScreen();
			
			// Logged before OnOkPressed raises ContinuesInRow, so the count is the continue just bought.
			FlurryController.Instance().LogReviveButtonPressed(gameController.ContinuesInRow);
			
			if(OnOkPressed != null){
				OnOkPressed();
			}
		} else {
			// A zero time scale also freezes this countdown, since Update subtracts scaled delta
			// time.
			Time.timeScale = 0.0f;
			ShowBuyHeartsScreen();
		}
	}

	void ShowBuyHeartsScreen(){
		DialogScreen dialog = MainScreen.Instance().GetDialogScreen();
		dialog.OnOkPressed += BuyCoinsOnOkPressed;
		dialog.OnClosePressed += BuyCoinsClosed;
		dialog.SetText(I18n.GetString("ui.shop.not_enough_hearts"));
		MainScreen.Instance().SetActiveScreen(dialog.gameObject, false);
	}

	void BuyCoinsClosed(){
		Time.timeScale = 1.0f;
		// Returning from the dialog gives the player a full countdown again.
		showTime = SHOW_TIME;
		MainScreen.Instance().HideTopScreen();
	}

	void BuyCoinsOnOkPressed(){
		MainScreen.Instance().HideTopScreen();
		MainScreen.Instance().ShowShopPremiumTab();
		MainScreen.Instance().GetShopScreen().OnScreenClosed += ShopScreenClosed;
	}

	void ShopScreenClosed(){
		Time.timeScale = 1.0f;
		showTime = SHOW_TIME;
	}
}
