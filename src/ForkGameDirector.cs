/*
 * Branches the story: on play it runs the act at index nextActWay with ActComplete as the
 * callback. The index is cleared first, so when that act returns, the director completes unless a
 * new way was set in the meantime.
 */
using UnityEngine;

public class ForkGameDirector: Gameplay
{
	public Object[] actWays;
	public int nextActWay = 0;
	
	private IAct[] actWaysObj;

	protected void Awake()
	{
		base.Awake();
		ActFunctions.ConvertObjects(actWays, ref actWaysObj);
		ResetState();
	}
	public override void onPlay()
	{
		ActComplete();
	}

	public void SetNextActWay(EventArgs args)
	{
		nextActWay = (int)args.Vector.x;
	}

	private void ActComplete()
	{
		if ((-1 < nextActWay) && (nextActWay < actWaysObj.Length))
		{
			IAct act = actWaysObj[nextActWay];
			nextActWay = -1;
			act.ResetState();
			act.Play(name, "ActComplete", isFastForward);
		}
		else
		{
			Complete();
		}
	}
}
