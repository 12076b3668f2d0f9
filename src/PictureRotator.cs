/*
 * Scrubs the "Picture Rotation" animation by swipe distance: speed 0 freezes it and its time is
 * set directly.
 */
using UnityEngine;

public class PictureRotator : Swipe
{
    private float time;

    public override bool SwipeInProcess(Vector2 delta)
    {
        time += delta.x;
        // Wraps the time into 0..1, so 1.3 becomes 0.3 and -0.2 becomes 0.8.
        while (time < 0) { time += 1; }
        while (time > 1) { time -= 1; }

        gameObject.GetComponent<Animation>()["Picture Rotation"].enabled = true;
        gameObject.GetComponent<Animation>()["Picture Rotation"].weight = 1;
        gameObject.GetComponent<Animation>()["Picture Rotation"].speed = 0;
        gameObject.GetComponent<Animation>()["Picture Rotation"].time = time;
        return true;
    }
}
