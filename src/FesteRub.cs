/*
 * Makes Feste jump when he is rubbed with a pan gesture. Pan moves that touch his box collider add
 * to rubSumm, and once the sum passes rubActivationThreshold the animator plays Jump. Releasing
 * the pan returns him to Idle and zeroes the sum.
 */
using UnityEngine;
using TouchScript.Gestures.Simple;

public class FesteRub : MonoBehaviour {

    public Animator animatorFeste;

    public float rubForse = 0.1f;           // Минимальный сдвиг, после которого идёт подсчёт
    float rubSumm = 0;

    public float rubActivationThreshold = 10;

    enum FesteRubStates
    {
        Idle,
        Jump
    }
    FesteRubStates state;

    void OnEnable()
    {
        GetComponent<SimplePanGesture>().Panned += onPanned;
        GetComponent<SimplePanGesture>().PanCompleted += onPanCompleted;
        state = FesteRubStates.Idle;
    }

    void OnDisable()
    {
        GetComponent<SimplePanGesture>().Panned -= onPanned;
        GetComponent<SimplePanGesture>().PanCompleted -= onPanCompleted;
    }

    void onPanned(object sender, System.EventArgs e)
    {
        var gesture = sender as SimplePanGesture;
        Vector2 point = gesture.WorldTransformCenter;
        Vector2 prevPoint = gesture.PreviousWorldTransformCenter;
        
        float dist = -1;
        var coll = GetComponent<BoxCollider2D>();
        if (coll.OverlapPoint(point) || coll.OverlapPoint(prevPoint) || IntersectionTest(point, prevPoint, transform.position, coll.size))
        {
            dist = Vector2.Distance(point, prevPoint);
            if (rubForse <= dist)
            {
                // Only moves of at least rubForse count. For example, a move of 0.3 adds 3, so the
                // default threshold of 10 needs just over one world unit of rubbing.
                rubSumm += dist / rubForse;
            }
        }
        // The state check keeps Jump from restarting on every later pan step of the same rub.
        if (state == FesteRubStates.Idle)
            if (rubActivationThreshold < rubSumm)
            {
                animatorFeste.Play("Jump");
                state = FesteRubStates.Jump;
            }
    }

    void onPanCompleted(object sender, System.EventArgs e)
    {
        if(state == FesteRubStates.Jump)
        {
            animatorFeste.Play("Idle");
            state = FesteRubStates.Idle;
        }
        rubSumm = 0;
    }

    static bool IntersectionTest(Vector2 a, Vector2 b, Vector2 c, Vector2 size)
    {
        // Sine of the angle at a, times the length from a to c, gives c's distance from the line
        // through a and b. That distance is compared with half the box's diagonal.
        float angle = Vector2.Angle(c - a, b - a);
        float sin = Mathf.Sin(angle * Mathf.Deg2Rad);
        float dist = sin * Vector2.Distance(a, c);
        return dist < (Mathf.Sqrt(Mathf.Pow(size.x, 2) + Mathf.Pow(size.y, 2)) / 2);
    }
}
