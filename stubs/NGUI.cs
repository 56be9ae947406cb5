// Stand-in for NGUI: the widgets keep what they are given, the carousel centres on a child, and the
// tweens run over the frames on their own object.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public float alpha = 1;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public float fillAmount = 1;
}

public class UIPanel : MonoBehaviour
{
	public Vector4 baseClipRegion;
}

public class UIProgressBar : MonoBehaviour
{
	public float value;
}

/// <summary>A carousel: it centres on one of its children and says when it is done.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public Action onFinished;

	public GameObject centeredObject { get; private set; }

	public void CenterOn(Transform target)
	{
		centeredObject = target.gameObject;
		if (onFinished != null)
			onFinished();
	}

	/// <summary>Centres again on the centred child, or on the first one.</summary>
	public void Recenter()
	{
		CenterOn(centeredObject != null ? centeredObject.transform : transform.GetChild(0));
	}
}

/// <summary>A method to call by name on a behaviour, private ones too.</summary>
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public void Execute()
	{
		if (target != null)
			Engine.Invoke(target, methodName);
	}
}

/// <summary>
/// Runs from 0 to 1 (forward) or back (reverse) over duration seconds after delay, in unscaled time
/// where ignoreTimeScale; when done it disables itself and executes onFinished.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1, delay;
	public bool ignoreTimeScale = true;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public float tweenFactor { get; private set; }

	int direction = 1;
	bool begun;
	float waited;

	public void PlayForward() { Play(1); }
	public void PlayReverse() { Play(-1); }

	void Play(int dir)
	{
		direction = dir;
		enabled = true;
	}

	/// <summary>Back to the start of the current direction; the delay counts again.</summary>
	public void ResetToBeginning()
	{
		begun = false;
		tweenFactor = direction > 0 ? 0 : 1;
		OnUpdate(animationCurve.Evaluate(tweenFactor));
	}

	void Update()
	{
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!begun)
		{
			begun = true;
			waited = 0;
		}
		if (waited < delay)
		{
			waited += dt;
			return;
		}
		tweenFactor = Mathf.Clamp01(tweenFactor + direction * dt / Math.Max(duration, 1e-4f));
		OnUpdate(animationCurve.Evaluate(tweenFactor));
		if (direction > 0 ? tweenFactor >= 1 : tweenFactor <= 0)
		{
			enabled = false;
			foreach (EventDelegate d in onFinished.ToList())
				d.Execute();
		}
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void OnUpdate(float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;
	protected override void OnUpdate(float f) { transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, f)); }
}

/// <summary>Fades the widget on its object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1, to = 1;

	protected override void OnUpdate(float f)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.alpha = Mathf.Lerp(from, to, f);
	}
}

public class TweenColor : UITweener
{
	public Color from, to, value;
	protected override void OnUpdate(float f) { value = Color.Lerp(from, to, f); }
}

/// <summary>Moves its object from one transform's place to another's.</summary>
public class TweenTransform : UITweener
{
	public Transform from, to;

	protected override void OnUpdate(float f)
	{
		if (to != null)
			transform.position = Vector3.Lerp(from != null ? from.position : transform.position, to.position, f);
	}
}
