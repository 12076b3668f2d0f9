/*
 * Completes the gameplay when the player drags around the object through a target total angle.
 * Each pan step adds the signed angle it sweeps around the transform position to angleSumm.
 * SpineInProcess decides whether the running total has passed angleTarget, and SpineCompleted then
 * calls Complete. The handlers act only while the status is InProcess.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

using TouchScript.Gestures;
using TouchScript.Gestures.Simple;

public class Spine : Gameplay
{
    private float   angleSumm;
    /// <summary>
    /// The sign picks the direction. 360 needs more than one full clockwise turn, and -360 one
    /// counterclockwise; a value of 0 never completes.
    /// </summary>
    public float    angleTarget = 360f;
    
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
            // Each new pan restarts the count, so lifting the finger loses progress.
            angleSumm = 0f;
            SpineStarted();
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
            Vector2 position = transform.position;
            float angle = SignedAngle(prev-position, current-position);
            angleSumm += angle;
            
            if(SpineInProcess(angleSumm))
                SpineCompleted();
            
            break;
            case Status.Complete:
            break;
        }
    }
    private static float SignedAngle(Vector2 a, Vector2 b)
    {
        float angle = Vector2.Angle(a, b);
        // The Vector2 values become Vector3 with z = 0. A positive cross z means a
        // counterclockwise turn from a to b, which is negated, so clockwise motion adds positive
        // angle.
        if(0 < Vector3.Cross(a, b).z)
            angle = -angle;
        return angle;
    }
    public virtual void onPanCompleted(object sender, System.EventArgs e)
    {
        switch(GameplayStatus)
        {
            case Status.NotStart:
            break;
            case Status.InProcess:
            SpineCanceled();
            break;
            case Status.Complete:
            break;
        }
    }
    
    public virtual void SpineStarted()
    {

    }
    public virtual bool SpineInProcess(float angle)
    {
        // && binds before ||. The total must pass the target in the target's own direction, so
        // angleSumm 370 completes target 360 while -370 does not.
        if(angleTarget<0f && angle<angleTarget || 0f<angleTarget && angleTarget<angle)
            return true;
        return false;
    }
    public virtual void SpineCanceled()
    {

    }
    public virtual void SpineCompleted()
    {
        Complete();
    }
}
