// Stand-in for Unity's Camera (UnityEngine): an orthographic view used for sizes and screen points; nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera cam in Object.FindObjectsOfType<Camera>())
                {
                    if (cam.enabled && cam.gameObject.activeInHierarchy && cam.gameObject.tag == "MainCamera") return cam;
                }
                return null;
            }
        }

        /// <summary>Width over height of the target texture, or of the screen when there is none.</summary>
        public float aspect
        {
            get
            {
                if (targetTexture != null) return targetTexture.texWidth / (float)targetTexture.texHeight;
                return Screen.width / (float)Screen.height;
            }
        }

        /// <summary>Nothing to draw.</summary>
        public void Render() { }

        /// <summary>Pixel position of a world point for this orthographic camera: (0, 0) is the bottom left,
        /// z is the distance in front of the camera. Pixels are those of the target texture, or of the screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float w = targetTexture != null ? targetTexture.texWidth : Screen.width;
            float h = targetTexture != null ? targetTexture.texHeight : Screen.height;
            float halfHeight = orthographicSize, halfWidth = orthographicSize * aspect;
            return new Vector3((position.x - cam.x) / halfWidth * (w / 2f) + w / 2f,
                               (position.y - cam.y) / halfHeight * (h / 2f) + h / 2f,
                               position.z - cam.z);
        }
    }
}
