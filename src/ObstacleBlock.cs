/*
 * Reuses an obstacle block across passes. Awake records each coin child's local position and every
 * UITweener on the tween objects. PrepareBlock restores the coins, rescales and restarts the
 * tweens for the controller's time scale, clears old bonuses and may spawn the chosen bonus. It
 * then stores the scale it used.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleBlock : MonoBehaviour {
	public GameObject[] coins;
	public GameObject[] tweenObjects;
	public GameObject[] bonusSpawn;
	private GameController gameController;
	
	private Dictionary<GameObject,Vector3> coinsPositions = new Dictionary<GameObject, Vector3>();
	private List<UITweener> tweens = new List<UITweener>();
	private float lastGameTimeScale = 1.0f;
	
	public void Awake ()
	{
		gameController = GameObject.FindWithTag("GameController").GetComponent<GameController>();
		
		foreach(GameObject tweenObject in tweenObjects)
		{
			foreach(UITweener tween in tweenObject.GetComponents<UITweener>())
			{
				tweens.Add(tween);
			}
		}
		
		foreach(GameObject coin in coins)
		{
			// GetComponentInChildren returns the coin's own Transform, so this walks the coin's
			// direct children.
			foreach(Transform child in coin.GetComponentInChildren<Transform>())
			{
				coinsPositions.Add(child.gameObject, child.localPosition);
			}
		}
	}
	
	public void PrepareBlock ()
	{
		foreach(KeyValuePair<GameObject, Vector3> position in coinsPositions)
		{
			// Removes any TweenTransform left on a coin so it cannot drag it away from the
			// restored position.
			Destroy(position.Key.GetComponent<TweenTransform>());
			position.Key.SetActive(true);
			position.Key.transform.localPosition = position.Value;
		}
		
		foreach(UITweener tween in tweens)
		{
			// Undoes the previous scaling, then applies the current one: a 2s base stored as 1.33s
			// at scale 1.5 becomes 2s, then 1s at scale 2.
			tween.duration = tween.duration * lastGameTimeScale;
			tween.delay = tween.delay * lastGameTimeScale;
			tween.duration = tween.duration / gameController.GameTimeScale;
			tween.delay = tween.delay / gameController.GameTimeScale;
			tween.ResetToBeginning();
			tween.PlayForward();
		}
			
		foreach(GameObject spawn in bonusSpawn)
		{
			foreach(Transform child in spawn.transform)
			{
				// Hidden at once because Destroy only takes effect at the end of the frame.
				child.gameObject.SetActive(false);
				Destroy(child.gameObject);
			}
		}
			
		if(gameController.BonusToSpawn != null)
		{
			GameObject bonus = null;
			switch (gameController.BonusToSpawn)
			{
				case GameController.Bonus.Headstart:
					bonus = Instantiate(Resources.Load("Bonuses/Lightning")) as GameObject;
					break;
				case GameController.Bonus.Heart:
					bonus = Instantiate(Resources.Load("Bonuses/Heart")) as GameObject;
					break;
				case GameController.Bonus.Magnet:
					bonus = Instantiate(Resources.Load("Bonuses/Diamond")) as GameObject;
					break;
				case GameController.Bonus.Protection:
					bonus = Instantiate(Resources.Load("Bonuses/Halo")) as GameObject;
					break;
				case GameController.Bonus.HighJump:
					bonus = Instantiate(Resources.Load("Bonuses/Potion")) as GameObject;
					break;
				case GameController.Bonus.Rocket:
					bonus = Instantiate(Resources.Load("Bonuses/Rocket")) as GameObject;
					break;
				case GameController.Bonus.Dice:
					bonus = Instantiate(Resources.Load("Bonuses/Dice")) as GameObject;
					break;
			}
			if(bonus != null && bonusSpawn.Length > 0)
			{
				// The integer Range excludes its upper bound, so idx is always a valid index.
				int idx = Random.Range(0, bonusSpawn.Length);
				bonus.transform.position = bonusSpawn[idx].transform.position + Vector3.up;
				bonus.transform.parent = bonusSpawn[idx].transform;
			}
		}
		
		gameController.RandomizeNextBonus();
		lastGameTimeScale = gameController.GameTimeScale;
	}
}
