/*
 * Plays a one-shot arrow hint from one 2D point toward another. The sprite starts a fixed
 * StartOffset along that direction, is rotated to face it, and slides a fixed Distance over
 * Duration seconds. Meanwhile its color fades from StartColor through MiddleColor to FinishColor,
 * and at the end the sprite is hidden. StartAnimation stops any running slide first, so only one
 * plays at a time.
 */
using UnityEngine;
using System.Collections;

public class ArrowAnimator : MonoBehaviour
{
	[SerializeField] private SpriteRenderer Sprite;
	[SerializeField] private float Duration = 1.0f;
	[SerializeField] private float StartOffset = 1.0f;
	[SerializeField] private float Distance = 2.0f;
	[SerializeField] private Color StartColor = new Color(1.0f, 1.0f, 1.0f, 0.8f);
	[SerializeField] private Color MiddleColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	[SerializeField] private Color FinishColor = new Color(1.0f, 1.0f, 1.0f, 0.3f);

    /// <summary>
    /// Searches the scene on every get rather than caching, and yields null when no ArrowAnimator
    /// exists.
    /// </summary>
    public static ArrowAnimator Instance
    {
        get
        {
            return FindObjectOfType<ArrowAnimator>();
        }
    }

	private void Start()
	{
		Sprite.enabled = false;
	}

	Coroutine movingCoroutine;
	public void StartAnimation(Vector2 from, Vector2 to)
	{
		// Points under 0.1 apart give no usable direction, so no arrow is shown.
		if (Vector2.Distance(from, to) < 0.1f) return;
		if (movingCoroutine != null) StopCoroutine(movingCoroutine);
		movingCoroutine = StartCoroutine(Moving(from, to));
	}

	IEnumerator Moving(Vector2 from2D, Vector2 to2D)
	{
		Vector3 from = from2D;
		from.z = transform.position.z;
		Vector3 to = to2D;
		to.z = transform.position.z;

		var direction = (to - from);
		direction.Normalize();

		// The target only sets the direction. With defaults, from (0,0) to (10,0) the arrow starts
		// at (1,0) and ends at (3,0).
		from += direction * StartOffset;
		to = from + direction * Distance;

		Sprite.enabled = true;
		Sprite.color = StartColor;
		transform.position = from;
		var angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
		transform.rotation = Quaternion.Euler(0.0f, 0.0f, angle);

		// Waits one frame after placing the arrow, so timing starts at the first frame's deltaTime
		// rather than zero.
		yield return null;

		var t = Time.deltaTime;
		while (t < Duration)
		{
			// The color changes only in the first and last thirds. With Duration 1, at t=0.5 the
			// color stays as last set near MiddleColor.
			if (t < Duration / 3)
				Sprite.color = Color.Lerp(StartColor, MiddleColor, t / (Duration / 3));
			if (t > Duration * 2 / 3)
				Sprite.color = Color.Lerp(MiddleColor, FinishColor, (t - Duration * 2 / 3) / (Duration / 3));
			transform.position = Vector3.Lerp(from, to, t / Duration);
			yield return null;
			t += Time.deltaTime;
		}

		// The loop exits before t reaches Duration, so the final color and position are set
		// explicitly before hiding.
		Sprite.color = FinishColor;
		transform.position = to;
		Sprite.enabled = false;
		movingCoroutine = null;
	}
}
