/*
 * Turning the winch scrubs three paused animations with a shared time value in the range 0 to 1.
 * The mirror and the object's own Rotation move forward with time, while the bird moves in
 * reverse.
 */
using UnityEngine;

public class WinchSpine : Spine
{
    public Animation    mirror;
    public Animation    bird;
    private float       anglePrev;
    /// <summary>
    /// time starts at 1, so the first turn begins from the end pose.
    /// </summary>
    private float       time = 1f;

    public override void SpineStarted()
    {
        anglePrev = 0f;
    }
    public override bool SpineInProcess(float angle)
    {
        // With angleTarget 90, moving from 0 to -45 shifts time from 1 to 0.5. An out-of-range
        // value is clamped to 0 or 1, and that call skips the animation update.
        time += (angle - anglePrev)/angleTarget;
        anglePrev = angle;
        if(0f<=time && time<=1f)
        {
            mirror["MirrorMove"].enabled = true;
            mirror["MirrorMove"].weight = 1f;
            mirror["MirrorMove"].speed = 0f;
            mirror["MirrorMove"].time = time;
            bird["VerticalMove"].enabled = true;
            bird["VerticalMove"].weight = 1f;
            bird["VerticalMove"].speed= 0f;
            bird["VerticalMove"].time = 1f - time;
            GetComponent<Animation>()["Rotation"].enabled = true;
            GetComponent<Animation>()["Rotation"].weight = 1f;
            GetComponent<Animation>()["Rotation"].speed = 0f;
            GetComponent<Animation>()["Rotation"].time = time;
        }
        else
        if(time<0f)
            time = 0f;
        else
        if(1f<time)
            time = 1f;
         // Always returns false.
         return false;
    }
    public override void SpineCanceled()
    {
    }
    public override void SpineCompleted()
    {
        Complete();
    }
}
