/*
 * Returns a copy of a Color with the alpha replaced and red, green and blue kept.
 */
using UnityEngine;

public static class ColorExtension {
	public static Color GetColor(this Color color, float alpha) {
		return new Color(color.r, color.g, color.b, alpha);
	}
}
