// Stand-in for Unity's InputField (UnityEngine.UI): the text the player types, shown in its
// textComponent (the child Text the prefab names) as in Unity. No caret, keyboard or validation.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected string m_Text = "";

        public Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; }
        }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? "";
                if (m_TextComponent != null) m_TextComponent.text = m_Text;
            }
        }
    }
}
