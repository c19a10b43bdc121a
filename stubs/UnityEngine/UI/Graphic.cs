// Stand-in for UnityEngine.UI.Graphic, Text, Image and RawImage (Unity UI), written for this project's callers.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        // A UI object's Transform is a RectTransform; a plain one is turned into it on first use.
        public RectTransform rectTransform
        {
            get
            {
                if (!(transform is RectTransform))
                    gameObject.AddComponent<RectTransform>();
                return transform as RectTransform;
            }
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }
}
