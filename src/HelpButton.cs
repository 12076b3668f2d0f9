/*
 * On click, opens help through SceneController only while the pause button reports gameplay
 * enabled; both are found by object name in Start.
 */
using UnityEngine;

public class HelpButton : MonoBehaviour 
{
	SceneController sceneController;
	PauseButton	pauseButton;

    private void Start()
	{
		sceneController = GameObject.Find("SceneController").GetComponent<SceneController>();
		pauseButton = GameObject.Find("Pause Button").GetComponent<PauseButton>();
	}
	
	public void OnClicked()
	{
		if (pauseButton.IsEnabledGameplay)
		{
			sceneController.ShowHelp();
		}
	}
}
