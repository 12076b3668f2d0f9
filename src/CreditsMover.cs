/*
 * Moves the credits object from a start to a finish position over movingTime once StartMoving is
 * called, handing "CreditsEnd" to the animation helper.
 */
using UnityEngine;

public class CreditsMover : MonoBehaviour 
{
    
    public Vector3 positionStart;
    public Vector3 positionFinish;
    public float movingTime = 50;
    
    public float appearTime = 5;
    

    private float startTime;

	// Use this for initialization
	protected void Start () 
    {
	}
	
    public void StartMoving()
    {
        StandardAnimations.DoMoveFromToTime(gameObject, positionStart, positionFinish, movingTime, "CreditsEnd", false);
    }

    protected void CreditsEnd()
    {
    }

}
