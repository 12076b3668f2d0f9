/*
 * Moves the object along the direction from positionStart to positionFinish while isRun. It jumps
 * back to positionStart once within 2·velocity of the finish, so the motion loops. Start copies
 * the start's y and z but keeps its own x.
 */
using UnityEngine;

public class MovingObject : MonoBehaviour
{
	public Transform positionStart;
	public Transform positionFinish;
	public bool isRun = false;
	public float velocity = 1;

	public void Run(EventArgs args)
	{
		isRun = true;
	}

	public void Stop(EventArgs args)
	{
		isRun = false;
	}

	public void SetVelocity(EventArgs args)
	{
		// The speed is the sum of the vector's components, so either x or y can carry it.
		velocity = args.Vector.x + args.Vector.y;
	}

	protected void Start ()
	{
		transform.position = new Vector3(transform.position.x, positionStart.position.y, positionStart.position.z);
	}

	protected void Update()
	{
		if (isRun)
		{
			Vector3 p0 = positionStart.position;
			Vector3 p1 = positionFinish.position;
			Vector3 p = transform.position;
			float distP = Vector2.Distance(p, p1);
			if (Mathf.Abs(distP) < Mathf.Abs(2 * velocity))
			{
				transform.position = p0;
			}
			else
			{
				Vector2 v = p1 - p0;
				v.Normalize();
				// Velocity 1 at a deltaTime of 0.015 moves one unit per frame.
				v *= velocity * Time.deltaTime / 0.015f;
				p.Set(p.x + v.x, p.y + v.y, p.z);
				transform.position = p;
			}
		}
	}
}
