/*
 * Runs a 3x3 tile puzzle whose parts are indexed row by row, so index = column + 3 × row. While it
 * plays, the goal panel is blocked. Each tile rotation ends in DoTest, which compares every pair
 * of touching edges by sprite and updates the strokes. When all pairs match, it plays the complete
 * sound and fades out, and the fade then calls Complete.
 */
using UnityEngine;

/// <summary>
/// Головоломка Ларец
/// </summary>
public class PuzzleChest : Gameplay {

	#region enumerations
	#endregion


	#region variables
	[Header("Puzzle Chest")]
	public GameObject back;
	public PuzzleChestPart[] parts;
	public float rotateTime;
	#region sounds
	public AudioClip soundRotate;
	#endregion
	#endregion

	/// <summary>
	/// Fast-forward completes the puzzle without ever showing it.
	/// </summary>
	public override void onPlay() {
		if(isFastForward) {
			Complete();
		}
		else {
			var goal = GameObject.Find("Goal").GetComponent<Goal>();
			goal.SetBlock(true);
			gameObject.SetActive(true);
			DoTest();
			StandardAnimations.DoAppearance(gameObject, 1, "AppearanceFinish");
		}
	}
	/// <summary>
	/// Called by name when the appearance animation ends, so the parts only start once the chest is
	/// fully visible.
	/// </summary>
	public void AppearanceFinish() {
		for(int i = 0, length = parts.Length; length > i; ++i) {
			var part = parts[i];
			part.Play();
		}
	}

	public override void onComplete() {
		gameObject.SetActive(false);
		var goal = GameObject.Find("Goal").GetComponent<Goal>();
		goal.SetBlock(false);
	}

	/// <summary>
	/// The outer edges have no neighbour, so they are first marked right. The inner pairs below
	/// decide the result, and parts must hold at least nine entries.
	/// </summary>
	public void DoTest() {
		bool isRight = true;
		for(int i = 0; 3 > i; ++i) {
			parts[0 + i].EdgeUp.StrokeShow();
		}
		for(int i = 6; 9 > i; ++i) {
			parts[0 + i].EdgeDown.StrokeShow();
		}
		for(int i = 0; 9 > i; i += 3) {
			parts[0 + i].EdgeLeft.StrokeShow();
		}
		for(int i = 2; 9 > i; i += 3) {
			parts[0 + i].EdgeRight.StrokeShow();
		}
		for (int j = 0; 3 > j; ++j) {
			for(int i = 0; 2 > i; ++i) {
				// Here j is the column and i the row. For example, column 1, row 0 gives me = 1
				// and down = 4.
				var me = j + 3 * (0 + i);
				var down = j + 3 * (1 + i);
				// down
				if(!parts[me].EdgeDown.test(parts[down].EdgeUp)) {
					isRight = false;
					parts[me].EdgeDown.StrokeHide();
					parts[down].EdgeUp.StrokeHide();
				}
				else {
					parts[me].EdgeDown.StrokeShow();
					parts[down].EdgeUp.StrokeShow();
				}
			}
		}
		for (int j = 0; 2 > j; ++j) {
			for(int i = 0; 3 > i; ++i) {
				var me = j + 3 * (0 + i);
				// For example, column 1, row 2 gives me = 7 and right = 8.
				var right = j + 1 + 3 * (0 + i);
				// right
				if(!parts[me].EdgeRight.test(parts[right].EdgeLeft)) {
					isRight = false;
					parts[me].EdgeRight.StrokeHide();
					parts[right].EdgeLeft.StrokeHide();
				}
				else {
					parts[me].EdgeRight.StrokeShow();
					parts[right].EdgeLeft.StrokeShow();
				}
			}
		}
		// Runs after every edge flag has been set, so each tile's stroke reflects all four of its
		// edges.
		for(int i = 0; 9 > i; ++i) {
			parts[i].Test();
		}
		if(isRight) {
			Sound.Instance.Play(completeSound);
			isPlayComplete = false;
			StandardAnimations.DoVanishing(gameObject, 1, "Complete");
		}
	}

	#region unity functions
	/// <summary>
	/// Hides the puzzle until onPlay, and gives every part a back-reference and the shared
	/// rotateTime. Parts need these for the rotate sound and for calling DoTest.
	/// </summary>
	void Awake()
	{
		base.Awake();
		gameObject.SetActive(false);
		for(int i = 0, length = parts.Length; length > i; ++i) {
			var part = parts[i];
			part.puzzleChest = this;
			part.rotateTime = rotateTime;
		}
	}
	#endregion
}
