// Stand-in for the Unity engine: UnityEngine.UI components (Graphic, Image, Text, Button, ScrollRect) holding their values.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField]
        private Color m_color = Color.white;

        public virtual Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField]
        private Sprite m_sprite;
        [SerializeField]
        private float m_fillAmount = 1f;

        public Sprite sprite
        {
            get { return m_sprite; }
            set { m_sprite = value; }
        }

        /// <summary>
        /// Kept within 0..1.
        /// </summary>
        public float fillAmount
        {
            get { return m_fillAmount; }
            set { m_fillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Text : Graphic
    {
        [SerializeField]
        private string m_text = string.Empty;

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }
    }

    /// <summary>
    /// The tints of a button in its states.
    /// </summary>
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
    }

    public class Button : MonoBehaviour
    {
        /// <summary>
        /// Starts as a default struct, so normalColor is transparent black, whereas Unity's Button
        /// starts from ColorBlock.defaultColorBlock, whose normal colour is white.
        /// </summary>
        [SerializeField]
        private ColorBlock m_colors;

        public ColorBlock colors
        {
            get { return m_colors; }
            set { m_colors = value; }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        [SerializeField]
        private float m_verticalNormalizedPosition;

        public float verticalNormalizedPosition
        {
            get { return m_verticalNormalizedPosition; }
            set { m_verticalNormalizedPosition = value; }
        }
    }
}
