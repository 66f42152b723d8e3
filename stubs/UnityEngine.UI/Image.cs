// Stand-in for UnityEngine.UI.Image: keeps its sprite, fill and settings; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum OriginHorizontal { Left, Right }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        [SerializeField] private int m_FillOrigin;
        [SerializeField] private float m_PixelsPerUnitMultiplier = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public int fillOrigin { get => m_FillOrigin; set => m_FillOrigin = value; }
        public float pixelsPerUnitMultiplier { get => m_PixelsPerUnitMultiplier; set => m_PixelsPerUnitMultiplier = value; }

        /// <summary>
        /// Uses raw pixel size; Unity scales it by pixels per unit and sets anchorMax to anchorMin.
        /// </summary>
        public void SetNativeSize()
        {
            RectTransform rt = rectTransform;
            if (m_Sprite != null && rt != null) rt.sizeDelta = m_Sprite.rect.size;
        }
    }
}
