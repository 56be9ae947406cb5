using UnityEngine;

public class LeaderboardItem : MonoBehaviour
{
    public string UserId { get; set; }

    public int height;

	/// <summary>
	/// Each setter looks up a child by its exact name, so renaming a child in the prefab leads to a
	/// null reference here.
	/// </summary>
	public void SetPortrait(Texture texture)
	{
		// Hides the spinner once a portrait has arrived.
		transform.Find ("LoadingSpin").gameObject.SetActive(false);
		var findPortrait = transform.Find ("Portrait Texture");
		var component = findPortrait.GetComponent<UITexture> ();
		component.mainTexture = texture;
	}

	public void SetName(string name)
	{
		var findLabel = transform.Find ("Name Label");
		var component = findLabel.GetComponent<UILabel> ();
		component.text = name;
	}

	public void SetScore(string score)
	{
		var findLabel = transform.Find ("Score Label");
		var component = findLabel.GetComponent<UILabel> ();
		component.text = score;
	}
}
