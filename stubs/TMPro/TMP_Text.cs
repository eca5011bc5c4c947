// Stand-in for TextMeshPro's TMP_Text: the string it shows.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";

        public virtual string text { get => m_text; set => m_text = value; }
    }
}
