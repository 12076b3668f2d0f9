/*
 * Writes each cutscene, monolog, bubble or dialog event as one Debug.Log line: "Historian: ", the
 * method's name, then its arguments. DialogChoose joins its indexes with an arrow, so ("Talk", 0,
 * 2) gives "Historian: DialogChoose Talk 0 -> 2".
 */
using UnityEngine;

/// <summary>
/// Летописец: one log line for everything the player saw and chose.
/// </summary>
public static class Historian
{
	public static void CutsceneStart(string cutsceneName)
	{
		Debug.Log("Historian: CutsceneStart " + cutsceneName);
	}
	public static void CutsceneFinish(string cutsceneName)
	{
		Debug.Log("Historian: CutsceneFinish " + cutsceneName);
	}
	public static void DialogChoose(string dialogName, int fromIndex, int toIndex)
	{
		Debug.Log("Historian: DialogChoose " + dialogName + " " + fromIndex + " -> " + toIndex);
	}
	public static void MonologSay(int textId)
	{
		Debug.Log("Historian: MonologSay " + textId);
	}
	public static void MonologClick(int textId)
	{
		Debug.Log("Historian: MonologClick " + textId);
	}
	public static void BubblePrint(int textId)
	{
		Debug.Log("Historian: BubblePrint " + textId);
	}
	public static void BubbleClick(int textId)
	{
		Debug.Log("Historian: BubbleClick " + textId);
	}
}
