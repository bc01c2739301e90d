// Stand-in for TextMesh Pro (TMPro): UI and world texts holding their string, size and colour.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        private string m_text = string.Empty;
        [SerializeField]
        private float m_fontSize = 36f;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        // The alpha of the text colour.
        public float alpha
        {
            get { return color.a; }
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }
    }

    // Text drawn on a UI canvas.
    public class TextMeshProUGUI : TMP_Text
    {
    }

    // Text drawn in the world.
    public class TextMeshPro : TMP_Text
    {
    }
}
