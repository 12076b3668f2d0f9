/*
 * Enables or disables a scene button together with its preview image, which is shown only when a
 * preview sprite is assigned.
 */
using UnityEngine;

public class ButtonScene : MonoBehaviour {

    public UnityEngine.UI.Image imagePreview;
    public Sprite spritePreview;

    public bool interactable {
        set
        {
            GetComponent<UnityEngine.UI.Button>().interactable = value;
            // With no sprite set, the preview stays hidden even when the button becomes
            // interactable.
            imagePreview.enabled = value && null != spritePreview;
        }
    }
    protected void Start()
    {
        if (null != spritePreview)
        {
            imagePreview.sprite = spritePreview;
        }
        else
        {
            imagePreview.enabled = false;
        }
    }
}
