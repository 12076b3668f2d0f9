/*
 * Describes a cutscene as a serialized list of stages and acts as an IAct. Play records the start
 * with Historian, stores the callback and hands itself to the shared CutscenePlayer. Complete
 * notifies the caller and records the finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CutsceneDesc: Desc, IAct
{
	public enum StageIteration
	{
		DontWait,
		WaitForAct,
		WaitForTap,
		WaitForSec,
		WaitForFrame,
		WaitForSecOrTap
	}

	[Serializable]
	public class Stage
	{
		public string Tag;
		public string Act;
		public string String;
		public string Sound;
		public float Time;
		public string TempText;
		public int LocalizationTextID;
		public Vector2 Vector;
		public StageIteration Iteration;
		public float Duration;
	}

	public List<Stage> Stages;

	private string callbackObject;
	private string callbackFunction;
#region IAct impelementation
	public void ResetState()
	{
	}
	public void Pause()
	{
	}
	public void Play(string callbackObject, string callbackFunction, bool fastForward)
	{
		Historian.CutsceneStart(name);
		this.callbackObject = callbackObject;
		this.callbackFunction = callbackFunction;

		CutscenePlayer.Instance.Play(this, fastForward);
	}

	public string GetName()
	{
		return name;
	}
	#endregion

	public void Complete()
	{
		// cutscene finish
		if (!string.IsNullOrEmpty(callbackObject) && !string.IsNullOrEmpty(callbackFunction))
		{
			// The callback is found by object name and invoked through SendMessage; if either part
			// is empty, no one is notified.
			GameObject obj = GameObject.Find(callbackObject);
			obj.SendMessage(callbackFunction);
		}
		Historian.CutsceneFinish(name);
	}
}
