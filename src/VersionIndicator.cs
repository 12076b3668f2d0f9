/*
 * Shows the text of the Resources asset named version after a fixed prefix in label, when a label
 * is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionIndicator : MonoBehaviour {

    public Text label;

	// Use this for initialization
	protected void Start ()
    {
        if (label != null)
        {
            TextAsset version = Resources.Load<TextAsset>("version");
            label.text = "ver. 1." + version.text;
        }
	}
}
