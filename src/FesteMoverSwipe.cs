/*
 * Lets the player drag a character toward a target with a pan gesture, using the Swipe gameplay
 * hooks. SwipeStarted fixes the direction toward the target. SwipeInProcess moves along that
 * direction by the pan's horizontal step and completes once the character is close enough. Update
 * stops the moving animation and sound when the character has stayed still for delayToStop
 * seconds.
 */
using System;
using UnityEngine;
using TouchScript;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;

public class FesteMoverSwipe : Swipe
{
	[Header("Feste Mover Swipe")]
	public GameObject feste = null;
	public GameObject target = null;
	public float delayToStop = 0.3f;
	public string animationActive = null;
	public string animationIdle = null;
	public AudioClip movingSound = null;

	private Vector3 vector;
	private Vector2 accuracy;
	private Character festeCharacter = null;
	private Vector2 prevPosition;
	private float timeToStop;
	private bool isMoving;

#region Gameplay
	public override void onPlay()
	{
		// On fast-forward the object is snapped onto the target and a swipe started there, so the
		// one unit step fed in keeps it on the target and completes the gameplay at once.
		if (isFastForward)
		{
			feste.transform.position = target.transform.position;
			SwipeStarted();
			SwipeInProcess(Vector2.one);
		}
		else
		{
			prevPosition = feste.transform.position;
			isMoving = false;
			ArrowFrom = feste.transform.position;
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
	#endregion

#region Unity
	protected void Awake ()
	{
		base.Awake();
		festeCharacter = feste.GetComponent<Character>();
		// The completion distance is the diagonal of the target's box collider; for example, a 1
		// by 1 box gives about 1.41.
		accuracy = target.GetComponent<BoxCollider2D>().size;
	}
#endregion

#region Swipe
	public override bool SwipeStarted()
	{
		vector = target.transform.position - feste.transform.position;
		// Flattened before normalizing so the movement stays in the 2D plane.
		vector.z = 0f;
		vector.Normalize();
		return true;
	}

	public override bool SwipeInProcess(Vector2 delta)
	{
		// Only the horizontal pan step moves the character, used as a distance along the
		// direction. A delta of (0.2, 0.5) moves 0.2 units toward the target, and a leftward pan
		// does nothing.
		if (0 < delta.x)
		{
			if (!isMoving)
			{
				StartMoving();
			}
			feste.transform.position =  feste.transform.position + delta.x * vector;
			float distance = Vector2.Distance(feste.transform.position, target.transform.position);
			if (distance < accuracy.magnitude)
			{
				target.SetActive(false);
				Complete();
			}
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
	#endregion

	public void StartMoving()
	{
		if (null != movingSound)
		{
			Sound.Instance.PlayLoop(movingSound);
		}
		isMoving = true;
		festeCharacter.Anim(animationActive);
	}
	public void StopMoving()
	{
		if (null != movingSound)
		{
			Sound.Instance.StopLoop(movingSound);
		}
		festeCharacter.Anim(animationIdle);
		isMoving = false;
		ArrowFrom = feste.transform.position;
		ArrowTo = target.transform.position;
	}

	protected void Update()
	{
		if (isMoving)
		{
			Vector2 position = feste.transform.position;
			// The stop countdown starts only after a position change, so it begins counting once
			// movement pauses.
			if (position == prevPosition)
			{
				if (0 < timeToStop)
				{
					timeToStop -= Time.deltaTime;
					if (timeToStop <= 0)
					{
						StopMoving();
					}
				}
			}
			else
			{
				timeToStop = delayToStop;
				prevPosition = position;
			}
		}
	}
}
