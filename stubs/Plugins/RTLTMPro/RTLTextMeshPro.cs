// Stand-in for the RTLTMPro asset: its right-to-left text is a TextMeshPro text (the stand-in draws nothing, so no reordering).
using TMPro;

namespace RTLTMPro
{
    public class RTLTextMeshPro : TextMeshProUGUI
    {
    }
}
