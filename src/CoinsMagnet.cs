/*
 * When a collider tagged as a coin enters this trigger, adds a TweenTransform that moves the coin
 * toward the coinsTrigger object after a 0.5 s delay, over 1 s.
 */
using UnityEngine;

public class CoinsMagnet : MonoBehaviour
{
	Transform playerTransform;
	// Use this for initialization
	void Awake ()
	{
		playerTransform = GameObject.FindGameObjectWithTag(Tags.coinsTrigger).transform;
	}

	void OnTriggerEnter (Collider other)
	{
		if (other.tag == Tags.coin)
		{
			var coin = other.transform;

			// A coin that already has a tween is left alone, so it is pulled only once.
			if (coin.gameObject.GetComponent<TweenTransform>() == null)
			{
				var tween = coin.gameObject.AddComponent<TweenTransform>();
				
				tween.ignoreTimeScale = false;
				tween.from = coin;
				tween.to = playerTransform;
				tween.delay = 0.5f;
				tween.duration = 1f;
				
				tween.PlayForward();
			}
		}
	}
}
