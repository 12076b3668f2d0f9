using UnityEngine;

/// <summary>
/// Plays the scene's acts one after another from Start. Acts before the one the SceneManager
/// resumes at are played with fast forward; that act is taken once, at Start.
/// </summary>
public class SceneController : MonoBehaviour
{
	public Object[] acts;                    // акты сцены по порядку
	private IAct[] actsObj;
	private int actCurrent;
	private int fastForwardToAct = -1;

	void Awake()
	{
		ActFunctions.ConvertObjects(acts, ref actsObj);
	}

	void Start()
	{
		if (null != SceneManager.instance)
		{
			fastForwardToAct = SceneManager.instance.fastForwardToAct;
			SceneManager.instance.fastForwardToAct = -1;
			SceneManager.instance.HideLoadingScreen();
		}
		PlayAct(0);
	}

	private void PlayAct(int index)
	{
		actCurrent = index;
		if (actCurrent < actsObj.Length)
		{
			bool fastForward = actCurrent < fastForwardToAct;
			Game.SetCurrentAct(actCurrent);
			actsObj[actCurrent].ResetState();
			actsObj[actCurrent].Play(name, "ActComplete", fastForward);
		}
	}

	/// <summary>
	/// The current act calls it back when it completes.
	/// </summary>
	private void ActComplete()
	{
		PlayAct(actCurrent + 1);
	}

	/// <summary>
	/// Помощь: every gameplay in process shows its hint.
	/// </summary>
	public void ShowHelp()
	{
		Gameplay[] gameplays = FindObjectsOfType<Gameplay>();
		for (int i = 0, n = gameplays.Length; i < n; i++)
		{
			if (Gameplay.Status.InProcess == gameplays[i].GameplayStatus)
			{
				gameplays[i].ShowHint();
			}
		}
	}
}
