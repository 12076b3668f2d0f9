/*
 * Holds scene-wide settings through the static instance, which is set in Awake and cleared to null
 * in OnDestroy; cutsceneMode defaults to BubbleTap.
 */
using UnityEngine;

public class Settings : MonoBehaviour
{
	public enum CutsceneTapMode
	{
		None = 0,
		BubbleTap,
		ScreenTap,
		ButtonTap
	};

	public static Settings instance;

	public CutsceneTapMode cutsceneMode = CutsceneTapMode.BubbleTap;
    public Material materialDefault;
    public Material materialColoring;
    public Color colorHelp;

	private CutsceneTapMode cutsceneModePrev;

	protected void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}
}
