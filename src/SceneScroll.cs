/*
 * Scrolls the "Game Scene" object with pan gestures, clamped so that the camera's BoxCollider2D
 * view stays inside this object's background collider. When isEnabled is set, OnEnable subscribes
 * the handler, computes the bounds and clamps the current position. Each pan then moves the scene
 * by the gesture delta through backgroudPan.
 */
using UnityEngine;
using TouchScript.Gestures.Simple;

public class SceneScroll : MonoBehaviour
{
    public bool isEnabled;
    private GameObject gameScene;
    Vector2 pointMin;
    Vector2 pointMax;

    void OnEnable() 
    {
        if (isEnabled)
        {
            // Removing the handler first keeps it from being attached twice.
            GetComponent<SimplePanGesture>().Panned -= pannedHandler;
            GetComponent<SimplePanGesture>().Panned += pannedHandler;
            BoxCollider2D cameraRegion = GameObject.Find("Main Camera").GetComponent<BoxCollider2D>();
            gameScene = GameObject.Find("Game Scene");
            Vector2 cameraSize = cameraRegion.size/2;
            BoxCollider2D backgroundRegion = GetComponent<BoxCollider2D>();    
            Vector3 currentMaxPoint = backgroundRegion.size / 2 - cameraSize;
            Vector3 cameraPos = cameraRegion.transform.position;
            Vector3 currentPos = transform.position;
            // For example, a 20x10 background with a 10x6 camera gives currentMaxPoint (5, 2).
            // With both objects at the origin, the scene may range over x from -5 to 5 and y from
            // -2 to 2.
            pointMax = cameraPos + currentMaxPoint - currentPos;
            pointMin = cameraPos - currentMaxPoint - currentPos;
            backgroudPan(gameScene.transform.position);
        }
    }
    
    void OnDisable() 
    {
        if (isEnabled)
        {
            // If isEnabled changed since OnEnable, this check no longer matches the subscription
            // made there; OnEnable drops a subscription left over before it subscribes again.
            GetComponent<SimplePanGesture>().Panned -= pannedHandler;
        }
    }


    /// <summary>
    /// Only the flag changes here. Subscription and bounds wait for the next OnEnable, while
    /// pannedHandler checks the flag on every event.
    /// </summary>
    public void SetEnabledOn()
    {
        isEnabled = true;
    }

    public void SetEnabledOff()
    {
        isEnabled = false;
    }

    void pannedHandler(object sender, System.EventArgs e)
    {
        if (isEnabled)
        {
            var gesture = sender as SimplePanGesture;
            Vector3 point = gesture.WorldTransformCenter;
            Vector3 prevPoint = gesture.PreviousWorldTransformCenter;
            backgroudPan(gameScene.transform.position + point - prevPoint);
        }
    }


    public void backgroudPan(Vector3 newPosition)
    {
        // Each axis is clamped into the range from pointMin to pointMax, and the scene's own z is
        // kept.
        newPosition.x = pointMin.x < newPosition.x ? newPosition.x : pointMin.x;
        newPosition.x = newPosition.x < pointMax.x ? newPosition.x : pointMax.x;
        newPosition.y = pointMin.y < newPosition.y ? newPosition.y : pointMin.y;
        newPosition.y = newPosition.y < pointMax.y ? newPosition.y : pointMax.y;
        newPosition.z = gameScene.transform.position.z;
        gameScene.transform.localPosition = newPosition;
    }
}
