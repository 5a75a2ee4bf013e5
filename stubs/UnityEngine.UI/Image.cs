// Stand-in for UnityEngine.UI.Image (Unity UI); keeps the fill amount the code reads and writes.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [Range(0, 1)]
        [SerializeField] private float m_FillAmount = 1.0f;

        // Kept between 0 and 1.
        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                float clamped = Mathf.Clamp01(value);
                if (m_FillAmount == clamped)
                    return;
                m_FillAmount = clamped;
                SetVerticesDirty();
            }
        }
    }
}
