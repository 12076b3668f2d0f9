/*
 * Represents one rotatable puzzle tile. A tap animates a 90° turn in the tile's direction and
 * plays the chest's rotate sound. When the animation ends, AfterRotate shifts the four edge
 * references so that EdgeUp and the others name the faces now on those sides, then asks the chest
 * to retest. The tile's own stroke is visible only when all four edges are marked right.
 */
using UnityEngine;

public class PuzzleChestPart : Tap {
	#region enumerations
	public enum Directions {
		None,
		Clockwise,
		AntiClockwise
	}
	public enum Edges {
		None,
		Ring,
		Circle,
		Diamond,
		Square
	}
	#endregion

	#region variables
	public PuzzleChestPartEdge EdgeUp;
	public PuzzleChestPartEdge EdgeRight;
	public PuzzleChestPartEdge EdgeDown;
	public PuzzleChestPartEdge EdgeLeft;
	[Header("Puzzle Chest Part")]
	public Directions direction = Directions.Clockwise;
	public SpriteRenderer stroke;
	public PuzzleChest puzzleChest;
	public float rotateTime;
	#endregion

	/// <summary>
	/// Replaces the base tap counting entirely, so taps never complete this object through Tap. A
	/// direction of None ignores taps and plays no sound.
	/// </summary>
	public override void OnTapped (object obj, System.EventArgs e) {
		var isAcceptedTap = true;
		switch(direction) {
		case Directions.Clockwise :
			StandardAnimations.DoRotate(gameObject, new Vector3(0,0,-90), rotateTime, "AfterRotate");
			break;
		case Directions.AntiClockwise :
			StandardAnimations.DoRotate(gameObject, new Vector3(0,0,+90), rotateTime, "AfterRotate");
			break;
		default:
			isAcceptedTap = false;
			break;
		}
		if(isAcceptedTap) {
			Sound.Instance.Play(puzzleChest.soundRotate);
		}
	}

	/// <summary>
	/// Reads the isRight flags that DoTest has just set on the edges.
	/// </summary>
	public void Test() {
		bool isRight = EdgeUp.isRight && EdgeRight.isRight && EdgeDown.isRight && EdgeLeft.isRight;
		if(isRight) {
			stroke.color = stroke.color.GetColor(1);
		}
		else {
			stroke.color = stroke.color.GetColor(0);
		}
	}

	#region unity functions
	void Awake() {
		base.Awake();
		stroke.color = stroke.color.GetColor(0);
	}
	#endregion

	/// <summary>
	/// After a clockwise turn, the old left edge is on top, the old down edge on the left, the old
	/// right edge at the bottom, and the old up edge on the right. Anticlockwise is the reverse.
	/// Retesting must follow this shift, or the comparisons would use stale sides.
	/// </summary>
	void AfterRotate() {
		switch(direction) {
		case Directions.Clockwise :
			var temporaryClockwise = EdgeUp;
			EdgeUp = EdgeLeft;
			EdgeLeft = EdgeDown;
			EdgeDown = EdgeRight;
			EdgeRight = temporaryClockwise;
			break;
		case Directions.AntiClockwise :
			var temporaryAntiClockwise = EdgeUp;
			EdgeUp = EdgeRight;
			EdgeRight = EdgeDown;
			EdgeDown = EdgeLeft;
			EdgeLeft = temporaryAntiClockwise;
			break;
		default:
			break;
		}
		puzzleChest.DoTest();
	}
}
