/*
 * Lets a Unity object carry editable notes in an 8-to-20-line Inspector text area; the class has
 * no behaviour.
 */
using UnityEngine;

namespace Assets.Scripts.Utility
{
    public class InspectorNote : MonoBehaviour
    {
        // A few lines of script are required for any tooltip to show up in the Editor.
        [TextArea(8, 20)]
        [SerializeField]
        private string _notes;
    }
}
