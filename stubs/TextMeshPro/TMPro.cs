// Stand-in for TextMesh Pro (TMPro): text components that hold their text and colour; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [UnityEngine.SerializeField] protected string m_text = "";

        public virtual string text { get => m_text; set => m_text = value ?? ""; }
    }

    // The 3D text (world space, drawn by a MeshRenderer in Unity).
    public class TextMeshPro : TMP_Text { }

    // The UI text (drawn by a Canvas in Unity).
    public class TextMeshProUGUI : TMP_Text { }
}
