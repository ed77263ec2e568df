/*
 * Shows a reusable one-button message panel. Awake caches the button's text and hides the panel.
 * Activate fills in the message, button label and callback. ClickButton runs the callback, then
 * hides the panel and clears the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ErrorGUI : MonoBehaviour
{
	[SerializeField]
	private Button functionButton;
	[SerializeField]
	private Text messageText;
	private Text functionButtonText;
	private Action buttonFunction;

	private void Awake ()
	{
		functionButtonText = functionButton.GetComponentInChildren<Text>();
		gameObject.SetActive(false);

	}
	public void Activate(string message, string buttonString, Action buttonFunction )
	{
		gameObject.SetActive(true);

		messageText.text=message;
		functionButtonText.text = buttonString;
		this.buttonFunction = buttonFunction;
	}

	public void Deactivate()
	{
		gameObject.SetActive(false);
		buttonFunction = null;
	}
	public void ClickButton()
	{
		if(buttonFunction!=null)
		{
			buttonFunction();
		}
		// Runs after the callback, so if the callback reopens the panel, it is hidden again and
		// the new callback is cleared.
		Deactivate();
	}
}
