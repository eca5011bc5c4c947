// Stand-in for UnityEngine.UI.Text: the string it shows.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";

        public virtual string text { get => m_Text; set => m_Text = value; }
    }
}
