/*
 * Shows narrator lines by text id in a holder panel. Say first logs a click, with the tap sound,
 * for any line already shown (textId non-zero), then logs and shows the new one. An empty text
 * leaves the panel as it was. ShutUp logs the click, resets textId to 0 and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Monolog : MonoBehaviour 
{
	public Text textHolder;
	public GameObject holder;
	public AudioClip soundTap;
	private int textId;
	
	private void Awake()
	{
		holder.SetActive(false);
	}

	public void Say(EventArgs args)
	{
		if (textId != 0)
		{
			Sound.Instance.Play(soundTap);
			Historian.MonologClick(textId);
		}
		textId = args.TextID;
		string text = ClerkGame.GetText(textId);
		Historian.MonologSay(textId);
		if (!string.IsNullOrEmpty(text))
		{
			holder.SetActive(true);
			textHolder.text = text;
		}

		CustomCursor.SetState(CustomCursor.CursorState.Usual);
	}

	public void ShutUp(EventArgs args)
	{
		Sound.Instance.Play(soundTap);
		CustomCursor.SetState(CustomCursor.CursorState.Uninteractive);
		CustomCursor.SetIsInteractiveStatic(false);
		Historian.MonologClick(textId);
		textId = 0;
		holder.SetActive(false);
	}
}
