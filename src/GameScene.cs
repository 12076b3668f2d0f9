/*
 * Positions the scene by panning sceneScroll when assigned, otherwise by moving itself.
 */
using UnityEngine;

public class GameScene : Character
{
	public SceneScroll sceneScroll;

	public override void SetPosition(Vector3 position)
	{
		if (sceneScroll != null)
		{
			sceneScroll.backgroudPan(position);
		}
		else
		{
			transform.localPosition = position;
		}
	}
}
