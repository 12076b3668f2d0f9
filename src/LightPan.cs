/*
 * Lets the player drag this object. The shadow shows during the pan, and on release the object
 * snaps back to where it stood at enable time.
 */
using UnityEngine;
using TouchScript.Gestures.Simple;


public class LightPan : MonoBehaviour {
    public GameObject fire;
    public GameObject shadow;


    Vector3 pointStart;

    void OnEnable()
    {
        // The home position is captured on each enable.
        pointStart = transform.position;
        shadow.SetActive(false);
        GetComponent<SimplePanGesture>().PanStarted += onPanStarted;
        GetComponent<SimplePanGesture>().Panned += onPanned;
        GetComponent<SimplePanGesture>().PanCompleted += onPanCompleted;
    }

    void OnDisable()
    {
        GetComponent<SimplePanGesture>().PanStarted -= onPanStarted;
        GetComponent<SimplePanGesture>().Panned -= onPanned;
        GetComponent<SimplePanGesture>().PanCompleted -= onPanCompleted;
    }

    void onPanStarted(object sender, System.EventArgs e)
    {
        shadow.SetActive(true);
    }

    void onPanned(object sender, System.EventArgs e)
    {
        var gesture = sender as SimplePanGesture;
        Vector3 point = gesture.WorldTransformCenter;
        Vector3 prevPoint = gesture.PreviousWorldTransformCenter;
        // Adding the frame-to-frame delta, rather than jumping to the touch point, keeps the
        // offset at which the object was grabbed.
        transform.position = transform.position + point - prevPoint;
    }

    void onPanCompleted(object sender, System.EventArgs e)
    {
        transform.position = pointStart;
        shadow.SetActive(false);
    }
}
