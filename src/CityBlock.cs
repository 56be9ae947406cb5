/*
 * Switches a block's child projectors on at night and off by day, following GameController.IsNight
 * each time PrepareBlock is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class CityBlock : MonoBehaviour
{
	GameController gameController;
	List<Projector> projectors = new List<Projector>();

	public CityBlock ()
	{
	}

	public void Awake ()
	{
		gameController = GameObject.FindWithTag(Tags.gameController).GetComponent<GameController>();

		// GetComponentsInChildren without includeInactive skips inactive objects, so only
		// projectors active at Awake are toggled.
		foreach (var projector in GetComponentsInChildren<Projector>())
		{
			projectors.Add(projector);
		}
	}

	public void PrepareBlock ()
	{
		foreach (var projector in projectors)
		{
			projector.gameObject.SetActive(gameController.IsNight);
		}
	}
}
