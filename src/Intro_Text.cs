/*
 * Draws its text in an IMGUI label whose top edge sits at this object's screen position, centred
 * and two thirds of the screen wide.
 */
using UnityEngine;

public class Intro_Text : MonoBehaviour
{
    public GUIStyle style;
    public string text = " ";
    void OnGUI()
    {
        GUI.skin.label = style;
        Vector3 target = Camera.main.WorldToScreenPoint(transform.position);
        GUI.Label(new Rect(target.x - Screen.width / 3, Screen.height - target.y, Screen.width / 1.5f, 300), text);
    }
}
