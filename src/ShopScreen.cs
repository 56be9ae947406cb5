/*
 * Runs the shop screen. Each enable shows the first panel and the back button, and closing goes
 * through MainScreen. Buying the dice spends coins, tells listeners and opens the dice screen.
 */
using System;
using UnityEngine;

/// <summary>
/// The shop: tabbed panels and the dice for rent.
/// </summary>
public class ShopScreen : MonoBehaviour
{
	private const int DICE_PRICE = 1000;

	public GameObject[] panels;
	public GameObject buttonBack;

	public event Action OnScreenClosed;
	public event Action OnDiceBought;

	private void OnEnable()
	{
		ActivatePanel(0);
		buttonBack.SetActive(true);
	}

	private void OnDisable()
	{
		// Fires on any deactivation of the screen, not only on the close button.
		if (OnScreenClosed != null)
		{
			OnScreenClosed();
		}
	}

	public void ActivatePanel(int index)
	{
		for (int i = 0; i < panels.Length; i++)
		{
			panels[i].SetActive(i == index);
		}
	}

	#region Handlers

	private void OnClosePressed()
	{
		SoundController.Instance().ButtonClick();
		MainScreen.Instance().HideTopScreen();
	}

	private void OnBuyDicePressed()
	{
		// At exactly 1000 coins the purchase goes through and leaves 0.
		if (Account.Coins >= DICE_PRICE)
		{
			Account.Coins -= DICE_PRICE;
			SoundController.Instance().Purchase();

			// Listeners hear of the purchase before the dice screen opens.
			if (OnDiceBought != null)
			{
				OnDiceBought();
			}

			MainScreen.Instance().ShowDiceScreen();
		}
		else
		{
			MainScreen.Instance().ShowNotification(I18n.GetString("ui.shop.not_enough_coins"));
		}
	}

	#endregion
}
