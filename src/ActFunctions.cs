using UnityEngine;

/// <summary>
/// Turns the objects set in the inspector into acts.
/// </summary>
public static class ActFunctions
{
	/// <summary>
	/// One act per object, in the same order; an object without an act gives null.
	/// </summary>
	public static void ConvertObjects(Object[] objects, ref IAct[] acts)
	{
		acts = new IAct[objects.Length];
		for (int i = 0, n = objects.Length; i < n; i++)
		{
			acts[i] = ConvertObject(objects[i]);
		}
	}

	/// <summary>
	/// The object itself when it is an act, else the act component on its GameObject, or null.
	/// </summary>
	public static IAct ConvertObject(Object obj)
	{
		IAct act = obj as IAct;
		if (null == act)
		{
			GameObject go = obj as GameObject;
			if (null != go)
			{
				act = go.GetComponent<IAct>();
			}
		}
		return act;
	}
}
