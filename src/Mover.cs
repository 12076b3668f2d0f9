/*
 * Drag-to-target interaction built on Swipe. Each delta is projected onto the line from
 * movingObject toward target. The object snaps to the target and completes when near it or past
 * it. A loop sound plays while moving, and Update stops it after delayToStop seconds without
 * motion. ArrowFrom and ArrowTo are reset to object and target on play and each stop.
 */
using UnityEngine;

public class Mover : Swipe
{
	[Header("Mover")]
	public GameObject movingObject = null;
	public GameObject target;
	public AudioClip movingSound;
	public bool onlyForward = true;
	public float delayToStop = 0.3f;

	private Vector3 vector;
	private Vector2 accuracy;
	private Vector2 movingObjectStartPosition;

	private Vector2 prevPosition;
	private float timeToStop;

	private bool isMoving;

	public override void onPlay()
	{
		if (null == movingObject)
		{
			// Without an assigned object, this object is the one dragged.
			movingObject = gameObject;
		}

		// Fast forward jumps straight to the target and completes with no drag.
		if (isFastForward)
		{
			movingObject.transform.position = target.transform.position;
			Complete();
		}
		else
		{
			prevPosition = movingObject.transform.position;
			isMoving = false;
			ArrowFrom = movingObject.transform.position;
			ArrowTo = target.transform.position;
		}
	}

	public override void onComplete()
	{
		if (isMoving)
		{
			StopMoving();
		}
	}

	public void StartMoving()
	{
		if (movingSound != null)
		{
			Sound.Instance.PlayLoop(movingSound);
		}

		isMoving = true;
	}

	public void StopMoving()
	{
		if (movingSound != null)
		{
			Sound.Instance.StopLoop(movingSound);
		}

		isMoving = false;
		ArrowFrom = movingObject.transform.position;
		ArrowTo = target.transform.position;
	}

	public override bool SwipeStarted()
	{
		movingObjectStartPosition = movingObject.transform.position;
		vector = target.transform.position - movingObject.transform.position;
		vector.z = 0; // if not 0 then can be precision calculation and vector isn't normalized
		vector.Normalize();

		var collider = target.GetComponent<BoxCollider2D>();
		// The target must carry a BoxCollider2D; its size's length is the snap radius, e.g. (1,1)
		// gives about 1.41.
		accuracy = collider.size;

		return true;
	}

	public override bool SwipeInProcess(Vector2 delta)
	{
		if (delta.x == 0 && delta.y == 0)
		{
			return true;
		}
		// Sideways motion is dropped: with the line along (1,0), a delta of (0.3,0.5) moves the
		// object 0.3 along x.
		Vector3 deltaProj = Vector3.Project(delta, vector);

		// A backward projection points opposite the line (angle 180), so it is ignored when
		// onlyForward is set.
		if (onlyForward && Vector2.Angle(deltaProj, vector) >= 90)
		{
			return true;
		}

		if (!isMoving) StartMoving();

		movingObject.transform.position += deltaProj;

		float distanceToTarget = Vector2.Distance(movingObject.transform.position, target.transform.position);
		float distanceFromStart = Vector2.Distance(movingObject.transform.position, movingObjectStartPosition);
		float targetDistance = Vector2.Distance(movingObjectStartPosition, target.transform.position);

		// Snaps when near the target or overshot: nearer the target than the start, the sum of both
		// distances exceeding 1.1 times the path means it went past.
		if (distanceToTarget < accuracy.magnitude || (distanceToTarget < distanceFromStart && 1.1f * targetDistance < distanceToTarget + distanceFromStart))
		{
			movingObject.transform.position = target.transform.position;
			Complete();
		}

		return true;
	}

	public override bool SwipeCanceled()
	{
		StopMoving();
		return base.SwipeCanceled();
	}

	public override bool SwipeCompleted()
	{
		StopMoving();
		return base.SwipeCompleted();
	}

	protected void Update()
	{
		if (isMoving)
		{
			Vector2 curPosition = movingObject.transform.position;
			// Any movement restarts the countdown, so with delayToStop 0.3 the sound stops 0.3 s
			// after the last motion.
			if (curPosition != prevPosition)
			{
				timeToStop = delayToStop;
				prevPosition = curPosition;
			}
			else if (0 < timeToStop)
			{
				timeToStop -= Time.deltaTime;
				if (timeToStop <= 0)
				{
					StopMoving();
				}
			}
		}
	}
}
