/*
 * Runs a one-shot dice reward. OnEnable parks a kinematic die at its anchor and resets the six
 * reward backgrounds. The first roll, close or Escape press throws the die, Update waits for it to
 * settle, and ProcessValue reads which face points up to grant one reward and highlight it. After
 * the result, the next press closes the screen, and OnDisable raises OnScreenClosed.
 */
using System;
using UnityEngine;

public class DiceScreen : MonoBehaviour
{
	private bool isRolled, isRollCompleted;
	
	private float time;

	public GameObject dice, diceAnchor;

	public UITexture[] rewardBgTextures;

	public Texture highlighted, usual;

	public ScaleOnEnable scaleOnEnable;
	
	public event Action OnScreenClosed;

	private void OnEnable()
	{
		MainScreen.Instance().OnEscButton += OnEscButton;
		
		time = 0;
		isRollCompleted = isRolled = false;
		
		dice.rigidbody.isKinematic = true;	
		dice.transform.position = diceAnchor.transform.position;
		dice.transform.rotation = diceAnchor.transform.rotation;

		foreach(UITexture t in rewardBgTextures)
		{
			t.mainTexture = usual;
		}
	}
	
	private void OnDisable()
	{
		if (OnScreenClosed != null)
		{
			OnScreenClosed();
		}
	}

	#region Handlers

	/// <summary>
	/// Escape follows the same roll-then-close path as the buttons.
	/// </summary>
	private bool OnEscButton()
	{
		RollDiceOrClose();
		
		return false;
	}

	private void OnDiceRoll()
	{
		RollDiceOrClose();
	}

	private void RollDiceOrClose()
	{
		// A press while the die is still moving matches neither branch and is ignored.
		if (!isRolled && !isRollCompleted)
		{
			isRolled = true;
			
			SoundController.Instance().RollDice();
			
			dice.rigidbody.isKinematic = false;
			
			// Force ranges from 3000 to 5000, applied along a random direction whose y part (0.8
			// to 1) keeps it mostly upward.
			float force = 1000 * UnityEngine.Random.Range(3f, 5f);
			
    		dice.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(.8f, 1f), UnityEngine.Random.Range(-1f, 1f)) * force);
    		dice.rigidbody.AddTorque(Vector3.forward * 10000f);
		} 
		else if (isRollCompleted)
		{
			SoundController.Instance().ButtonClick();
			MainScreen.Instance().OnEscButton -= OnEscButton;
			MainScreen.Instance().HideTopScreen();
		}
	}

	void Update()
	{
		if (isRolled)
		{
			// The result is read once 1.5 s have passed and the die is slow (squared speed under
			// 5), or after 5 s even if it is still moving.
			if (time > 1.5f)
			{
				if (dice.rigidbody.velocity.sqrMagnitude < 5 || time > 5f)
				{
					isRolled = false;
					ProcessValue();
				}
			}
			
			time += Time.deltaTime;
		}
	}

	void ProcessValue()
	{
		isRollCompleted = true;
		
		// Checks run in order, and the first axis within about 26 degrees of vertical (dot beyond
		// 0.9) decides. A die resting tilted with no such axis falls to the last case, 1000 coins.
		// rewardBgTextures needs six entries.
		if (Vector3.Dot(Vector3.up, dice.transform.up) < -0.9f)
		{
			rewardBgTextures[1].mainTexture = highlighted;
			Account.Coins += 750;
			StartCoroutine(SoundCoins());
		}
		else if (Vector3.Dot(Vector3.up, dice.transform.up) > 0.9f)
		{
			rewardBgTextures[4].mainTexture = highlighted;
			Account.Headstarts++;
			SoundController.Instance().PickBonus();
		}
		else if (Vector3.Dot(Vector3.up, dice.transform.right) < -0.9f)
		{
			rewardBgTextures[3].mainTexture = highlighted;
			Account.Coins += 1250;
			StartCoroutine(SoundCoins());
		}
		else if (Vector3.Dot(Vector3.up, dice.transform.right) > 0.9f)
		{
			rewardBgTextures[5].mainTexture = highlighted;
			Account.Hearts++;
			SoundController.Instance().PickBonus();
		}
		else if (Vector3.Dot(Vector3.up, dice.transform.forward) < -0.9f)
		{
			rewardBgTextures[0].mainTexture = highlighted;
			Account.Coins += 500;
			StartCoroutine(SoundCoins());
		}
		else
		{
			rewardBgTextures[2].mainTexture = highlighted;
			Account.Coins += 1000;
			StartCoroutine(SoundCoins());
		}
	}

	void OnClosePressed()
	{
		RollDiceOrClose();
	}
	
	#endregion

	/// <summary>
	/// Plays the coin pickup sound seven times, 0.15 s apart.
	/// </summary>
	System.Collections.IEnumerator SoundCoins()
	{
		SoundController.Instance().PlayPickCoin(false);
		yield return new WaitForSeconds(0.15f);
		SoundController.Instance().PlayPickCoin(false);
		yield return new WaitForSeconds(0.15f);
		SoundController.Instance().PlayPickCoin(false);
		yield return new WaitForSeconds(0.15f);
		SoundController.Instance().PlayPickCoin(false);
		yield return new WaitForSeconds(0.15f);
		SoundController.Instance().PlayPickCoin(false);
		yield return new WaitForSeconds(0.15f);
		SoundController.Instance().PlayPickCoin(false);
		yield return new WaitForSeconds(0.15f);
		SoundController.Instance().PlayPickCoin(false);
		yield return new WaitForSeconds(0.15f);	
	}
}
