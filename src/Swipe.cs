/*
 * Turns a pan gesture into swipe hooks for gameplays. Events are subscribed only while the
 * component is enabled and handled only while the gameplay is in process. A pan counts only after
 * its centre moves farther than activationThreshold from the start point. Each pan step is divided
 * by frictionForce per axis before it reaches SwipeInProcess. Releasing the pan while still in
 * process cancels the gameplay, so subclasses must complete it during the pan.
 */
using System;
using TouchScript.Gestures.Simple;
using UnityEngine;

public class Swipe:Gameplay
{
	public float activationThreshold;
	private Vector3 startPosition;
	public Vector2 frictionForce = Vector2.one;

	protected void OnEnable()
	{
		base.OnEnable();
		GetComponent<SimplePanGesture>().PanStarted += onPanStarted;
		GetComponent<SimplePanGesture>().Panned += onPanned;
		GetComponent<SimplePanGesture>().PanCompleted += onPanCompleted;
	}

	protected void OnDisable()
	{
		base.OnDisable();
		GetComponent<SimplePanGesture>().PanStarted -= onPanStarted;
		GetComponent<SimplePanGesture>().Panned -= onPanned;
		GetComponent<SimplePanGesture>().PanCompleted -= onPanCompleted;
	}

	public virtual void onPanStarted(object sender, System.EventArgs e) {
		switch (GameplayStatus) {
			case Gameplay.Status.NotStart:
				break;
			case Gameplay.Status.InProcess:
			{
				SimplePanGesture pan = sender as SimplePanGesture;
				// The activation threshold is measured from this world-space point.
				startPosition = pan.WorldTransformCenter;
				SwipeStarted();
			} break;
			case Gameplay.Status.Complete:
				break;
		}
	}
	public virtual void onPanned(object sender, System.EventArgs e)
	{
		switch (GameplayStatus) {
			case Gameplay.Status.NotStart:
				break;
			case Gameplay.Status.InProcess:
			{
				SimplePanGesture pan = sender as SimplePanGesture;
				float distanceToStart = Vector2.Distance(pan.WorldTransformCenter, startPosition);
				if (activationThreshold < distanceToStart)
				{
					Vector2 delta = pan.WorldTransformCenter - pan.PreviousWorldTransformCenter;
					// Friction of (2, 1) halves horizontal movement and leaves vertical movement
					// unchanged.
					delta.x /= frictionForce.x;
					delta.y /= frictionForce.y;
					SwipeInProcess(delta);
				}
			} break;
			case Gameplay.Status.Complete:
				break;
		}
	}
	public virtual void onPanCompleted(object sender, System.EventArgs e)
	{
		switch (GameplayStatus) {
			case Gameplay.Status.NotStart:
				break;
			case Gameplay.Status.InProcess:
				SwipeCanceled();
				Cancel();
				break;
			case Gameplay.Status.Complete:
				break;
		}
	}
	public virtual bool SwipeStarted()
	{
		return true;
	}
	public virtual bool SwipeInProcess(Vector2 delta) {return true;}
	public virtual bool SwipeCanceled() {return true;}
	public virtual bool SwipeCompleted() {return true;}
}
