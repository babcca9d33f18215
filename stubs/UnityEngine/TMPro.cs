// Stand-in for Unity: TextMesh Pro text components that keep their text, size and alignment.
namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        [UnityEngine.SerializeField] private string content = "";
        [UnityEngine.SerializeField] private float size = 36f;
        [UnityEngine.SerializeField] private TextAlignmentOptions textAlignment;

        public virtual string text { get { return content; } set { content = value; } }
        public float fontSize { get { return size; } set { size = value; } }
        public TextAlignmentOptions alignment { get { return textAlignment; } set { textAlignment = value; } }
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
