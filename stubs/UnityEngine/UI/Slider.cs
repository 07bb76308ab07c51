// Stand-in for Unity's Slider (UnityEngine.UI): value, clamped to the range (0..1 unless the
// serialized m_MinValue/m_MaxValue say otherwise).
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;

        public virtual float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); }
        }
    }
}
