// Stand-in for Unity's rendering and animation types (UnityEngine): plain state only, nothing is drawn or animated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public Material() { }
        public Material(Material source) { color = source.color; name = source.name; }
    }

    public class Texture : Object
    {
        internal int texWidth;
        internal int texHeight;
    }

    public enum TextureFormat
    {
        RGB24 = 3,
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            texWidth = width;
            texHeight = height;
        }

        /// <summary>Nothing is ever rendered, so there are no pixels to copy.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>No graphics device to upload to.</summary>
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            texWidth = width;
            texHeight = height;
        }

        public static RenderTexture active { get; set; }

        /// <summary>Host side: no active render texture.</summary>
        internal static void ResetState() { active = null; }
    }

    public class Sprite : Object
    {
        private Rect rect;
        private Vector2 pivot;
        private float pixelsPerUnit;

        private Sprite() { }

        /// <summary>pivot is relative to the rect: (0.5, 0.5) is its centre.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.rect = rect;
            s.pivot = pivot;
            s.pixelsPerUnit = pixelsPerUnit;
            return s;
        }

        /// <summary>Local bounds in world units: the rect divided by pixels per unit, around the pivot.</summary>
        public Bounds bounds
        {
            get
            {
                float w = rect.width / pixelsPerUnit, h = rect.height / pixelsPerUnit;
                return new Bounds(new Vector3((0.5f - pivot.x) * w, (0.5f - pivot.y) * h, 0f), new Vector3(w, h, 0f));
            }
        }
    }

    public class Renderer : Component
    {
        private bool isEnabled = true;
        private Material ownMaterial;
        [NonSerialized] private bool materialIsOwn;

        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        /// <summary>This renderer's own material, made on first use (a copy of the one it was cloned with, if any).</summary>
        public Material material
        {
            get
            {
                if (!materialIsOwn)
                {
                    ownMaterial = ownMaterial == null ? new Material() : new Material(ownMaterial);
                    materialIsOwn = true;
                }
                return ownMaterial;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public Sprite sprite { get; set; }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] private string playedState;
        [NonSerialized] private Dictionary<string, bool> bools;
        [NonSerialized] private float playSpeed = 1f;

        public float speed { get { return playSpeed; } set { playSpeed = value; } }

        public void Play(string stateName) { playedState = stateName; }

        public void SetBool(string name, bool value)
        {
            if (bools == null) bools = new Dictionary<string, bool>();
            bools[name] = value;
        }

        /// <summary>A parameter never set reads false.</summary>
        public bool GetBool(string name)
        {
            bool value;
            return bools != null && bools.TryGetValue(name, out value) && value;
        }

        /// <summary>Host side (not Unity): the state last asked for with Play, or null.</summary>
        public string PlayedState { get { return playedState; } }
    }

    public class AnimationState
    {
        public bool enabled { get; set; }
        public float weight { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
    }

    public class Animation : Behaviour
    {
        [NonSerialized] private Dictionary<string, AnimationState> states;

        /// <summary>The state of the clip with this name, made on first use.</summary>
        public AnimationState this[string name]
        {
            get
            {
                if (states == null) states = new Dictionary<string, AnimationState>();
                AnimationState state;
                if (!states.TryGetValue(name, out state))
                {
                    state = new AnimationState();
                    states.Add(name, state);
                }
                return state;
            }
        }
    }

    public enum CursorMode
    {
        Auto = 0,
    }

    public static class Cursor
    {
        private static Texture2D currentTexture;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            currentTexture = texture;
        }

        /// <summary>Host side (not Unity): the texture last given to SetCursor; null is the system cursor.</summary>
        public static Texture2D CurrentTexture { get { return currentTexture; } }

        /// <summary>Host side: back to the system cursor.</summary>
        internal static void ResetState() { currentTexture = null; }
    }
}
