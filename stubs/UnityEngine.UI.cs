// Stand-in for Unity UI (UnityEngine.UI) and TextMeshPro (TMPro): not the packages, only the
// members that the game's scripts and the example host call. Nothing is drawn; each keeps its value.
namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value;
    }

    public class Image : Component
    {
        public Color color = new Color(1, 1, 1);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }
}
