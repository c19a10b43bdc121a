// Stand-in for TMPro.TMP_Text, TextMeshProUGUI and TMP_FontAsset (TextMesh Pro), written for this project's callers.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object
    {
    }

    public abstract class TMP_Text : Graphic
    {
        public string text { get; set; } = "";
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;

        public float preferredHeight { get { return GetPreferredValues(text).y; } }

        // Plain measure: half an em per Latin character, a full em for wide (CJK) ones, one fontSize per line;
        // lines break at '\n' and where the rect's width (if any) is full.
        public Vector2 GetPreferredValues(string text)
        {
            if (string.IsNullOrEmpty(text))
                return Vector2.zero;
            RectTransform rt = transform as RectTransform;
            float limit = rt != null ? rt.rect.width : 0f;
            float width = 0f, line = 0f;
            int lines = 1;
            foreach (char c in text)
            {
                if (c == '\r')
                    continue;
                if (c == '\n')
                {
                    lines++;
                    line = 0f;
                    continue;
                }
                float w = (c < 0x2E80 ? 0.5f : 1f) * fontSize;
                if (limit > 0f && line > 0f && line + w > limit)
                {
                    lines++;
                    line = 0f;
                }
                line += w;
                if (line > width)
                    width = line;
            }
            return new Vector2(width, lines * fontSize);
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
