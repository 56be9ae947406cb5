/*
 * Fills one leaderboard row's child widgets, found by name under this transform, with portrait,
 * name and score; setting the portrait also hides the loading spinner.
 */
using UnityEngine;

public class LeaderboardItem : MonoBehaviour
{
    public string UserId { get; set; }

    public int height;

	public void SetPortrait(Texture texture)
	{
		transform.Find ("LoadingSpin").gameObject.SetActive(false);
		transform.Find ("Portrait Texture").GetComponent<UITexture> ().mainTexture = texture;
	}

	public void SetName(string name)
	{
		transform.Find ("Name Label").GetComponent<UILabel> ().text = name;
	}

	public void SetScore(string score)
	{
		transform.Find ("Score Label").GetComponent<UILabel> ().text = score;
	}
}
