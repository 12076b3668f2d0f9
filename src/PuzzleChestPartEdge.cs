/*
 * Represents one side of a tile. It matches a neighbour edge when both sprites share a name, and
 * shows or hides its outline stroke while recording the result in isRight.
 */
using UnityEngine;

public class PuzzleChestPartEdge : MonoBehaviour {
	public bool isRight;
	public SpriteRenderer stroke;

	public void Start() {
		stroke.color = stroke.color.GetColor(0);
	}

	public bool test(PuzzleChestPartEdge edge) {
		return GetComponent<SpriteRenderer>().sprite.name == edge.GetComponent<SpriteRenderer>().sprite.name;
	}

	public void StrokeHide() {
		isRight = false;
		stroke.color = stroke.color.GetColor(0);
	}

	public void StrokeShow() {
		isRight = true;
		stroke.color = stroke.color.GetColor(1);
	}
}
