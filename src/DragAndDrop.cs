using UnityEngine;
using TouchScript.Gestures.Simple;

/// <summary>
/// Base for drag'n'drop gameplays: while in process the object follows its pan gesture. Over its
/// place DragnDropCompleted decides whether it snaps there and completes; the release goes to
/// DragnDropCanceled.
/// </summary>
public class DragAndDrop : Gameplay
{
	[Header("Drag'n'Drop")]
	public GameObject targetPosition;
	public float targetTolerance = 0.5f;   // насколько близко к месту надо отпустить
	public AudioClip soundStartDrag;

	protected new void OnEnable()
	{
		base.OnEnable();
		GetComponent<SimplePanGesture>().PanStarted += onPanStarted;
		GetComponent<SimplePanGesture>().Panned += onPanned;
		GetComponent<SimplePanGesture>().PanCompleted += onPanCompleted;
	}

	protected new void OnDisable()
	{
		base.OnDisable();
		GetComponent<SimplePanGesture>().PanStarted -= onPanStarted;
		GetComponent<SimplePanGesture>().Panned -= onPanned;
		GetComponent<SimplePanGesture>().PanCompleted -= onPanCompleted;
	}

	private void onPanStarted(object sender, System.EventArgs e)
	{
		if (Status.InProcess == GameplayStatus)
		{
			DragnDropStarted();
		}
	}
	private void onPanned(object sender, System.EventArgs e)
	{
		if (Status.InProcess == GameplayStatus)
		{
			SimplePanGesture pan = sender as SimplePanGesture;
			// Only x and y follow the finger, the depth stays.
			Vector2 delta = pan.WorldTransformCenter - pan.PreviousWorldTransformCenter;
			transform.position += (Vector3)delta;
			if (targetPositionTest(transform.position) && DragnDropCompleted())
			{
				transform.position = targetPosition.transform.position;
				Complete();
			}
		}
	}
	private void onPanCompleted(object sender, System.EventArgs e)
	{
		if (Status.InProcess == GameplayStatus)
		{
			DragnDropCanceled();
		}
	}

	public virtual bool DragnDropStarted()
	{
		return true;
	}
	public virtual bool DragnDropCompleted()
	{
		return true;
	}
	public virtual bool DragnDropCanceled()
	{
		return true;
	}

	/// <summary>
	/// Whether the point is on the target's place: within targetTolerance of it in the plane.
	/// </summary>
	protected bool targetPositionTest(Vector3 position)
	{
		return Vector2.Distance(position, targetPosition.transform.position) <= targetTolerance;
	}
}
