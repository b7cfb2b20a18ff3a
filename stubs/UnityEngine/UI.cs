// Stands in for the Unity engine's UI: images, texts, sliders, input fields and canvases, placed in screen pixels.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Slider : Behaviour
    {
        public float value { get; set; } = 1f;
        public float maxValue { get; set; } = 1f;
    }

    public class InputField : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class Canvas : Behaviour { }
}
