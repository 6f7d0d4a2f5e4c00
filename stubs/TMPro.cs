// Stand-in for TextMesh Pro (TMPro): a label that holds its text. It draws nothing.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text;
    }
}
