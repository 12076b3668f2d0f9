using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Стандартные анимации игры. Each one runs over its time in seconds of game time as a coroutine
/// on a holder object that outlives level loads, so deactivating the animated object does not stop
/// it. It ends exactly on its final value, then sends the callback with true to the callback
/// object, else to the animated object. An animated object destroyed meanwhile stops it quietly.
/// </summary>
public static class StandardAnimations
{
	#region constants
	private const float scaleTime = 0.2f;           // пульс: время
	private const float scaleGrowth = 0.2f;         // пульс: рост до 1.2 от размера
	private const float vibrationTime = 0.3f;       // тряска: время
	private const float vibrationAmplitude = 0.1f;  // тряска: отклонение по x
	private const int vibrationShakes = 3;          // тряска: число колебаний
	#endregion

	/// <summary>
	/// Runs the coroutines; it lives on its own object, not on the animated ones.
	/// </summary>
	private class Holder : MonoBehaviour
	{
	}

	/// <summary>
	/// Scale of an object before its pulses, so overlapping pulses all end on it.
	/// </summary>
	private class Pulse
	{
		public Vector3 scale;
		public int count;
	}

	private static Holder holder;
	private static Dictionary<GameObject, Pulse> pulses = new Dictionary<GameObject, Pulse>();

	#region appearance and vanishing
	public static void DoAppearance(GameObject go, float time, string callback, bool flag = false)
	{
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		Run(go, time, k => SetAlpha(renderers, k), go, callback);
	}
	public static void DoVanishing(GameObject go, float time, string callback, bool flag = false)
	{
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		Run(go, time, k => SetAlpha(renderers, 1f - k), go, callback);
	}
	public static void DoVanishing(GameObject go, float time, GameObject callbackObject, string callback)
	{
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		Run(go, time, k => SetAlpha(renderers, 1f - k), Receiver(callbackObject, go), callback);
	}
	public static void DoAppearanceUI(GameObject go, float time)
	{
		Image[] images = go.GetComponentsInChildren<Image>();
		Text[] texts = go.GetComponentsInChildren<Text>();
		Run(go, time, k => SetAlpha(images, texts, k), go, null);
	}
	public static void DoVanishingUI(GameObject go, float time, string callback = null)
	{
		Image[] images = go.GetComponentsInChildren<Image>();
		Text[] texts = go.GetComponentsInChildren<Text>();
		Run(go, time, k => SetAlpha(images, texts, 1f - k), go, callback);
	}
	public static void DoChangeAlpha(SpriteRenderer renderer, float time, float from, float to, string callback = null, bool flag = false)
	{
		Run(renderer, time, k => renderer.color = renderer.color.GetColor(Lerp(from, to, k)), renderer.gameObject, callback);
	}
	#endregion

	#region transform
	public static void DoMoveFromToTime(GameObject go, Vector3 from, Vector3 to, float time, string callback = null, bool flag = false)
	{
		Transform transform = go.transform;
		Run(go, time, k => transform.localPosition = Lerp(from, to, k), go, callback);
	}
	public static void DoMoveFromToTime(GameObject go, Vector3 from, Vector3 to, float time, GameObject callbackObject, string callback, bool flag = false)
	{
		Transform transform = go.transform;
		Run(go, time, k => transform.localPosition = Lerp(from, to, k), Receiver(callbackObject, go), callback);
	}
	public static void DoRotate(GameObject go, Vector3 angles, float time, string callback)
	{
		Transform transform = go.transform;
		Vector3 start = transform.localEulerAngles;
		Run(go, time, k => transform.localEulerAngles = start + angles * k, go, callback);
	}

	/// <summary>
	/// Пульс: grows to 1.2 of its scale and back within 0.2 s.
	/// </summary>
	public static void DoScale(GameObject go, string callback = null, bool flag = false)
	{
		Pulse pulse;
		if (!pulses.TryGetValue(go, out pulse))
		{
			pulse = new Pulse();
			pulse.scale = go.transform.localScale;
			pulses.Add(go, pulse);
		}
		pulse.count += 1;
		Transform transform = go.transform;
		Run(go, scaleTime, k =>
		{
			// Up during the first half, down during the second; 0 at the end.
			float grow = 1f - Mathf.Abs(2f * k - 1f);
			transform.localScale = pulse.scale * (1f + scaleGrowth * grow);
			if (1f == k)
			{
				pulse.count -= 1;
				if (0 == pulse.count)
				{
					pulses.Remove(go);
				}
			}
		}, go, callback);
	}

	/// <summary>
	/// Тряска: a fading shake along x that ends where it began.
	/// </summary>
	public static void DoVibration(GameObject go, string callback, bool flag)
	{
		Transform transform = go.transform;
		Vector3 start = transform.localPosition;
		Run(go, vibrationTime, k =>
		{
			float shake = vibrationAmplitude * (1f - k) * Mathf.Sin(k * vibrationShakes * 360f * Mathf.Deg2Rad);
			transform.localPosition = start + new Vector3(shake, 0f, 0f);
		}, go, callback);
	}
	#endregion

	#region helpers
	private static GameObject Receiver(GameObject callbackObject, GameObject go)
	{
		return null != callbackObject ? callbackObject : go;
	}

	private static void Run(Object target, float time, System.Action<float> step, GameObject receiver, string callback)
	{
		if (null == holder)
		{
			GameObject holderObject = new GameObject("Standard Animations");
			Object.DontDestroyOnLoad(holderObject);
			holder = holderObject.AddComponent<Holder>();
		}
		holder.StartCoroutine(Animate(target, time, step, receiver, callback));
	}

	/// <summary>
	/// step gets the part done, from 0 to exactly 1 at the end.
	/// </summary>
	private static IEnumerator Animate(Object target, float time, System.Action<float> step, GameObject receiver, string callback)
	{
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			step(t / time);
			yield return null;
			if (null == target)
			{
				yield break;
			}
		}
		step(1f);
		if (!string.IsNullOrEmpty(callback))
		{
			receiver.SendMessage(callback, true);
		}
	}

	private static float Lerp(float from, float to, float k)
	{
		return 1f > k ? from + (to - from) * k : to;
	}
	private static Vector3 Lerp(Vector3 from, Vector3 to, float k)
	{
		return 1f > k ? from + (to - from) * k : to;
	}

	/// <summary>
	/// Appearance and vanishing fade the materials, so the sprite colours the game sets (strokes,
	/// highlights) keep their own alpha; PuzzleRoadPart.HighlightOff restores the material after.
	/// </summary>
	private static void SetAlpha(Renderer[] renderers, float alpha)
	{
		for (int i = 0, n = renderers.Length; i < n; i++)
		{
			renderers[i].material.color = renderers[i].material.color.GetColor(alpha);
		}
	}
	private static void SetAlpha(Image[] images, Text[] texts, float alpha)
	{
		for (int i = 0, n = images.Length; i < n; i++)
		{
			images[i].color = images[i].color.GetColor(alpha);
		}
		for (int i = 0, n = texts.Length; i < n; i++)
		{
			texts[i].color = texts[i].color.GetColor(alpha);
		}
	}
	#endregion
}
