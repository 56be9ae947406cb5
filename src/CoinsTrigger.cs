/*
 * Handles whatever enters the player's pick-up trigger. A coin adds to Account.Coins and is
 * hidden. A bonus, chosen by its tag, is destroyed, plays the bonus sound and is reported through
 * OnBonusPicked.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's pick-up point: coins and bonuses that its trigger enters are collected here.
/// </summary>
public class CoinsTrigger : MonoBehaviour
{
	public event Action<GameController.Bonus> OnBonusPicked;

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == Tags.coin)
		{
			// Each coin counts two while Account.IsDoubleCoins is set, else one.
			Account.Coins += Account.IsDoubleCoins ? 2 : 1;
			SoundController.Instance().PlayPickCoin(true);

			// Hidden, not destroyed: ObstacleBlock.PrepareBlock shows the coin again.
			other.gameObject.SetActive(false);
			return;
		}

		GameController.Bonus bonus;
		switch (other.tag)
		{
			// Headstarts and hearts are counted in Account here and the dice goes to
			// GameController. The other bonuses only reach the event.
			case Tags.bonusLightning: bonus = GameController.Bonus.Headstart; Account.Headstarts++; break;
			case Tags.bonusHeart: bonus = GameController.Bonus.Heart; Account.Hearts++; break;
			case Tags.bonusMagnet: bonus = GameController.Bonus.Magnet; break;
			case Tags.bonusProtection: bonus = GameController.Bonus.Protection; break;
			case Tags.bonusHighJump: bonus = GameController.Bonus.HighJump; break;
			case Tags.bonusRocket: bonus = GameController.Bonus.Rocket; break;
			case Tags.bonusDice:
				bonus = GameController.Bonus.Dice;
				GameObject.FindWithTag(Tags.gameController).GetComponent<GameController>().AddDice();
				break;
			// Any other tag is left alone: nothing is destroyed, played or raised.
			default: return;
		}

		Destroy(other.gameObject);
		SoundController.Instance().PickBonus();

		if (OnBonusPicked != null)
		{
			OnBonusPicked(bonus);
		}
	}
}
