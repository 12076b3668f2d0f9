using UnityEngine;

/// <summary>
/// Вид курсора мыши. The static calls work with or without a cursor object in the scene; without
/// one only the state is kept, and the cursor object shows it when it wakes.
/// </summary>
public class CustomCursor : MonoBehaviour
{
	public enum CursorState
	{
		Usual,
		Uninteractive
	}

	public Texture2D usualTexture;
	public Texture2D interactiveTexture;     // над тем, с чем можно взаимодействовать
	public Texture2D uninteractiveTexture;

	private static CustomCursor instance;
	private static CursorState state;
	private static bool isInteractive;

	public static void SetState(CursorState value)
	{
		state = value;
		Apply();
	}
	public static CursorState GetState()
	{
		return state;
	}
	/// <summary>
	/// Whether the pointer is over something interactive.
	/// </summary>
	public static void SetIsInteractiveStatic(bool value)
	{
		isInteractive = value;
		Apply();
	}
	/// <summary>
	/// Pointer enter and exit on the object switch the interactive look on and off.
	/// </summary>
	public static void SetTriggetTo(GameObject go)
	{
		go.AddComponent<Trigger>();
	}

	/// <summary>
	/// The uninteractive state wins; else the interactive look while over something interactive.
	/// </summary>
	private static void Apply()
	{
		if (null != instance)
		{
			Texture2D texture;
			if (CursorState.Uninteractive == state)
			{
				texture = instance.uninteractiveTexture;
			}
			else if (isInteractive)
			{
				texture = instance.interactiveTexture;
			}
			else
			{
				texture = instance.usualTexture;
			}
			Cursor.SetCursor(texture, new Vector2(0f, 0f), CursorMode.Auto);
		}
	}

	void Awake()
	{
		instance = this;
		Apply();
	}

	/// <summary>
	/// Added by SetTriggetTo; the engine sends it the mouse messages.
	/// </summary>
	private class Trigger : MonoBehaviour
	{
		void OnMouseEnter()
		{
			SetIsInteractiveStatic(true);
		}
		void OnMouseExit()
		{
			SetIsInteractiveStatic(false);
		}
	}
}
