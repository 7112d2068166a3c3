/*
 * Open loads the support-commands frame under _targetTransform and shows it. The controller that
 * the load hands back is not used further here.
 */
using QuabeRix.TELBETEC.Frames;
using UnityEngine;

#nullable enable

namespace QuabeRix.Modules.SWCConsole
{
    public class ConsoleCommandViewOpener : MonoBehaviour
    {
        [SerializeField] ConsoleCommandViewController? ControllerFab;
        [SerializeField] RectTransform? _targetTransform = null;

        public void Open()
        {
            FrameInstantiator.Load("FAB_Frame_Desktop_SupportCommands", out Frame frame, out ConsoleCommandViewController controller, _targetTransform);
            frame.Show();
        }
    }
}
