/*
 * Declares a settings window component with no members, so attaching it adds no behaviour.
 */
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Assets.Scripts.Utility;
using TinyMessenger;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour;
using Assets.QuabeRix.Modules.DiveDetails;

namespace Assets.Scripts.UI.GUI.Mobile
{
    public class SettingsWindow : MonoBehaviour
    {
        
    }
}
