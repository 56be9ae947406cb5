/*
 * Scales its window in on enable; CloseWindow plays the scale in reverse and deactivates the
 * parent once it finishes.
 */
using UnityEngine;

public class ScaleOnEnable : MonoBehaviour
{
	EventDelegate onClose = new EventDelegate();

	private void OnEnable()
	{
		if (!GetComponent<TweenScale>().enabled)
		{
			// Removing the close callback keeps a forward tween's finish from hiding the window.
			GetComponent<TweenScale>().onFinished.Remove(onClose);
		}

		GetComponent<TweenScale>().PlayForward();
	}

	private void CloseWindow()
	{
		if (onClose.target == null)
		{
			onClose.target = this;
			onClose.methodName = "Close";
		}
		GetComponent<TweenScale>().PlayReverse();
		GetComponent<TweenScale>().onFinished.Add(onClose);
	}

	private void Close()
	{
		transform.parent.gameObject.SetActive(false);
	}
}
