// Stand-in for Unity's rendering assets and components (UnityEngine): they hold their settings and draw nothing.

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }
    }

    public class TextMesh : Component
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private int m_FontSize;

        public string text
        {
            get => m_Text;
            set => m_Text = value;
        }

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public int fontSize
        {
            get => m_FontSize;
            set => m_FontSize = value;
        }
    }

    public class ParticleSystem : Component
    {
        private bool playing;

        public bool isPlaying => playing;

        /// <summary>
        /// Play and Stop only set the flag behind isPlaying; no particles are emitted or simulated,
        /// unlike Unity.
        /// </summary>
        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
