using UnityEngine;

public class SnowController : MonoBehaviour
{
    // Use this for initialization
	void Start () {
        // Draws the snow in the UI sorting layer.
        this.GetComponent<Renderer>().sortingLayerName = "UI";
	}
}
