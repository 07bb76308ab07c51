// Stand-in for Unity's Image (UnityEngine.UI): sprite, overrideSprite (reads back the sprite shown),
// type, fillAmount (0..1); SetNativeSize sizes the RectTransform to the shown sprite's pixel rect.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] float m_FillAmount = 1f;
        Sprite m_OverrideSprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
            set { m_OverrideSprite = value; }
        }

        public Type type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp(value, 0f, 1f); }
        }

        /// <summary>
        /// Unity divides this pixel size by the image's pixelsPerUnit; this stub does not.
        /// </summary>
        public void SetNativeSize()
        {
            Sprite shown = overrideSprite;
            if (shown == null) return;
            RectTransform rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(shown.rect.width, shown.rect.height);
        }
    }
}
