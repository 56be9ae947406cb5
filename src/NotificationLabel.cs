/*
 * Restarts the label's tween on each enable and hides the label three seconds later.
 */
using UnityEngine;

public class NotificationLabel : MonoBehaviour
{
	void OnEnable()
	{
		UITweener tween = GetComponent<UITweener>();
		tween.ResetToBeginning();
		tween.PlayForward();
		
		StartCoroutine(Actions.DelayCall(() => gameObject.SetActive(false), 3f));
	}
}
