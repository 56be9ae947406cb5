/*
 * For every descendant with a Coin/Quad child, casts a ray down from the quad's parent and places
 * the quad 0.001 units above the hit.
 */
using UnityEngine;

public class FixCoinsShadow : MonoBehaviour {
	public void Fix ()
	{
		Transform[] allTransforms = gameObject.GetComponentsInChildren<Transform>();
		foreach(Transform child in allTransforms)
		{
			Transform quad = child.Find("Coin/Quad");
			if(quad != null)
			{
				RaycastHit hit;
				int tries = 0;
				while(true)
				{
					Physics.Raycast(quad.parent.position, -Vector3.up, out hit);
					if(hit.collider != null)
						quad.position = quad.parent.position - new Vector3(0,hit.distance - 0.001f,0);
					
					++tries;
					// A miss leaves the distance at zero, so the loop runs all 50 tries.
					if(hit.distance != 0 || tries >= 50)
						break;
				}
			}
		}
	}
}
