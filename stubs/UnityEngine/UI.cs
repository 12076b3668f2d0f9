// Stand-in for Unity's UI components (UnityEngine.UI): Graphic, Text, Image, Button, Slider as plain state; nothing is drawn.
using UnityEngine;

namespace UnityEngine.UI
{
    /// <summary>Base of the drawn UI parts; it lives on an object with a RectTransform.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public RectTransform rectTransform { get { return gameObject.GetComponent<RectTransform>(); } }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Button : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Slider : Behaviour
    {
        private const float minValue = 0f;
        private float sliderMax = 1f;
        private float sliderValue;

        /// <summary>Kept within 0..maxValue.</summary>
        public float value
        {
            get { return sliderValue; }
            set { sliderValue = Mathf.Clamp(value, minValue, sliderMax); }
        }

        /// <summary>Changing it clamps the current value into the new range.</summary>
        public float maxValue
        {
            get { return sliderMax; }
            set
            {
                sliderMax = value;
                sliderValue = Mathf.Clamp(sliderValue, minValue, sliderMax);
            }
        }
    }
}
