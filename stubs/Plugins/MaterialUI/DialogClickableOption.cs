// Stand-in for MaterialUI's DialogClickableOption: the base of a clickable row in a dialog's list.
using UnityEngine;

namespace MaterialUI
{
    public class DialogClickableOption : MonoBehaviour
    {
    }
}
