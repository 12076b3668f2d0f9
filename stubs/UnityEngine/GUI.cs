// Stand-in for Unity's immediate-mode GUI (UnityEngine): GUI, GUISkin, GUIStyle, GUIStyleState as plain state; nothing is drawn.
namespace UnityEngine
{
    [System.Serializable]
    public class GUIStyleState
    {
        [SerializeField] private Color text = new Color(0f, 0f, 0f, 1f);

        public Color textColor { get { return text; } set { text = value; } }
    }

    /// <summary>Serializable, so a script's style field is copied with the script.</summary>
    [System.Serializable]
    public class GUIStyle
    {
        [SerializeField] private GUIStyleState normalState = new GUIStyleState();

        public GUIStyleState normal { get { return normalState; } }
    }

    public class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    public static class GUI
    {
        private static GUISkin currentSkin;

        public static GUISkin skin
        {
            get { return currentSkin ?? (currentSkin = new GUISkin()); }
        }

        /// <summary>Nothing is drawn.</summary>
        public static void Label(Rect position, string text) { }

        /// <summary>Host side: a fresh skin.</summary>
        internal static void ResetState()
        {
            currentSkin = null;
        }
    }
}
