/*
 * Completes the gameplay once the player has rubbed across the object far enough. Pan gesture
 * events from SimplePanGesture drive it, and the handlers act only while the status is InProcess.
 * Each pan step touching the collider adds its length to rubSumm. When the total passes
 * rubActivationThreshold, RubCompleted runs. Subclasses can override the virtual Rub hooks.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

using TouchScript.Gestures;
using TouchScript.Gestures.Simple;

public class Rub : Gameplay
{
    /// <summary>
    /// Distance rubbed in the current pan, reset only when a new pan starts.
    /// </summary>
    private float   rubSumm;
    /// <summary>
    /// Minimum step length that counts, so slow tiny movements add nothing.
    /// </summary>
    public float    rubForse = 0.1f;
    public float    rubActivationThreshold = 10f;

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
    
    public virtual void onPanStarted(object sender, System.EventArgs e)
    {
        switch(GameplayStatus)
        {
            case Status.NotStart:
                break;
            case Status.InProcess:
                rubSumm = 0f;
                break;
            case Status.Complete:
                break;
        }
    }
    public virtual void onPanned(object sender, System.EventArgs e)
    {
        switch(GameplayStatus)
        {
            case Status.NotStart:
                break;
            case Status.InProcess:
                SimplePanGesture gesture = sender as SimplePanGesture;
                Vector2 current = gesture.WorldTransformCenter;
                Vector2 prev = gesture.PreviousWorldTransformCenter;
                float rubDistanceCurrent = -1f;

                BoxCollider2D collider = GetComponent<BoxCollider2D>();
                // A step counts if either endpoint lies inside the box, or if its line passes near
                // the center.
                if(collider.OverlapPoint(current) || collider.OverlapPoint(prev)
                   || IntersectionTest(current, prev, transform.position, collider.size))
                {   rubDistanceCurrent = Vector2.Distance(current, prev);
                    if(rubForse<=rubDistanceCurrent)
                        rubSumm += rubDistanceCurrent; }

                // A strict comparison: with threshold 10 and steps of 0.5, the 21st step
                // completes, because 20 steps give exactly 10.
                if(rubActivationThreshold<rubSumm)
                    RubCompleted();
                else
                RubInProcess();

                break;
            case Status.Complete:
                break;
        }
    }
    private static bool IntersectionTest(Vector2 a, Vector2 b, Vector2 c, Vector2 size)
    {
        // The sine of the angle at a, times the distance from a to c, gives the perpendicular
        // distance from c to the line through a and b.
        float angle = Vector2.Angle(c - a, b - a);
        float sin = Mathf.Sin(angle * Mathf.Deg2Rad);
        float distToSeg = sin*Vector2.Distance(a, c);
        // Compares that distance with half the box diagonal, the radius of a circle around the
        // center that covers the box.
        return distToSeg < Mathf.Sqrt(Mathf.Pow(size.x, 2) + Mathf.Pow(size.y, 2))/2;
    }
    public virtual void onPanCompleted(object sender, System.EventArgs e)
    {
        switch(GameplayStatus)
        {
            case Status.NotStart:
                break;
            case Status.InProcess:
                // rubSumm is kept here, and only the next pan start clears it.
                RubCanceled();
                break;
            case Status.Complete:
                break;
        }
    }

    public virtual void RubStarted()
    {

    }
    public virtual void RubInProcess()
    {

    }
    public virtual void RubCanceled()
    {

    }
    public virtual void RubCompleted()
    {
        Complete();
    }
}
