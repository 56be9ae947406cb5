/*
 * Replays every alpha and scale tween from its start whenever the object is enabled. When the
 * first scale tween finishes, it deactivates the object again, ready for the next replay.
 */
using UnityEngine;

public class TransitionScreen : MonoBehaviour {

	public TweenScale[] tweensScale;
	public TweenAlpha[] tweensAlpha;

    EventDelegate tweenDelegate = new EventDelegate();

	void OnEnable () {

        // The target is set on the first enable, so the finish handler is added only once and
        // later enables do not stack duplicates.
        if (tweenDelegate.target == null)
        {
            tweenDelegate.target = this;
            tweenDelegate.methodName = "EndTween";
            tweensScale[0].onFinished.Add(tweenDelegate);
        }

		foreach (TweenAlpha tween in tweensAlpha)
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}

        foreach (TweenScale tween in tweensScale)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
	}

	/// <summary>
	/// Called by name through tweenDelegate.
	/// </summary>
	void EndTween () 
	{
		this.gameObject.SetActive(false);
	}
}
