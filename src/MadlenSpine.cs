/*
 * Plays Madlen's animations from circular pans around this object. Each pan step adds the signed
 * angle it sweeps about transform.position. Past angleActivationThreshold one way the animator
 * plays PrepareToScream, and past it the other way it plays Heal. Idle follows two seconds later.
 * The sum resets at pan start and after each trigger.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures.Simple;

public class MadlenSpine : MonoBehaviour {
    public Animator AnimatorMadlen;


    float angleSumm = 0;

    public float angleActivationThreshold = 1080;

    void OnEnable()
    {
        GetComponent<SimplePanGesture>().PanStarted += onPanStarted;
        GetComponent<SimplePanGesture>().Panned += onPanned;
        GetComponent<SimplePanGesture>().PanCompleted += onPanCompleted;
        Debug.Log(1);
    }

    void OnDisable()
    {
        GetComponent<SimplePanGesture>().PanStarted -= onPanStarted;
        GetComponent<SimplePanGesture>().Panned -= onPanned;
        GetComponent<SimplePanGesture>().PanCompleted -= onPanCompleted;
    }

    void onPanStarted(object sender, System.EventArgs e)
    {
        angleSumm = 0;
    }


    void onPanned(object sender, System.EventArgs e)
    {
        var gesture = sender as SimplePanGesture;
        Vector2 point = gesture.WorldTransformCenter;
        Vector2 prevPoint = gesture.PreviousWorldTransformCenter;
        Vector2 center = transform.position;

        float angleDelta = SignedAngle(prevPoint - center, point - center);
        angleSumm += angleDelta;
        Debug.Log(angleSumm);

        // The default of 1080 means three full turns. Clockwise sweeps add positive angles, so
        // clockwise turns lead to PrepareToScream and counterclockwise turns to Heal.
        if (angleActivationThreshold < angleSumm)
        {
            AnimatorMadlen.Play("PrepareToScream");
            StartCoroutine(WaitAndIdle(2));
            angleSumm = 0;
        }
        else if (angleSumm < -angleActivationThreshold)
        {
            AnimatorMadlen.Play("Heal");
            StartCoroutine(WaitAndIdle(2));
            angleSumm = 0;
        }
    }

    IEnumerator WaitAndIdle(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        AnimatorMadlen.Play("Idle");
    }

    void onPanCompleted(object sender, System.EventArgs e)
    {
    }

    static float SignedAngle(Vector2 a, Vector2 b)
    {
        float angle = Vector2.Angle(a, b);
        float cross = Vector3.Cross(a, b).z;
        // A positive cross z means b lies counterclockwise of a. Negating it makes clockwise steps
        // positive.
        if (cross > 0)
            angle = -angle;
        return angle;
    }
}
