/*
 * A text dialog that reports its OK and close buttons through events, with a click sound on each
 * press.
 */
using System;
using UnityEngine;

public class DialogScreen : MonoBehaviour
{
	[SerializeField]
	private UILabel label;

	public event Action OnOkPressed, OnClosePressed;

	public void SetText(string text)
	{
		label.text = text;
	}

	private void OnDisable()
	{
		// Listeners are dropped whenever the dialog is disabled, so callers subscribe again for
		// every showing.
		OnOkPressed = null;
		OnClosePressed = null;
	}

	#region Handlers

	private void ClosePressed()
	{
		SoundController.Instance().ButtonClick();
		if (OnClosePressed != null)
		{
			OnClosePressed();			
		}
	}

	private void OkPressed()
	{
		SoundController.Instance().ButtonClick();
		if (OnOkPressed != null)
		{
			OnOkPressed();			
		}
	}
	
	#endregion
}
