// Stand-in for TextMesh Pro's UI text (TMPro), written for this project's scripts: text kept as data.
using UnityEngine.UI;

namespace TMPro
{
    // A UI graphic like Text, so its color can be set and tweened like any UI element.
    public class TextMeshProUGUI : MaskableGraphic
    {
        public string text { get; set; } = "";
    }
}
