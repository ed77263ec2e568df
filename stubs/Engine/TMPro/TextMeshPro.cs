// Stand-in for TextMesh Pro (namespace TMPro), written for this project: a text component that keeps its text and
// colour; nothing is laid out or drawn. (TextMesh Pro's TMP_Text derives from UI's MaskableGraphic; here it is a
// plain MonoBehaviour, as the scripts use only text, color and the component's GameObject.)
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_Text : MonoBehaviour
    {
        [SerializeField] private string m_text = "";
        [SerializeField] private Color m_fontColor = Color.white;

        public virtual string text { get => m_text; set => m_text = value; }
        public virtual Color color { get => m_fontColor; set => m_fontColor = value; }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
