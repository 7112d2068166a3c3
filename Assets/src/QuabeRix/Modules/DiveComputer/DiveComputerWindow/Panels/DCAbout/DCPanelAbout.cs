/*
 * Shows details of a linked dive computer and opens its support page. SetAgent stores the agent
 * and fills the info box from the agent's cached device and connection state. Later, the button
 * click asks that stored agent for the URL, so SetAgent must run before the button can be pressed.
 */
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.GUI.CommonWidgets;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DCAbout
{
    public class DCPanelAbout : MonoBehaviour
    {
        [SerializeField] private InfoBox _infoBox;

        [SerializeField] private Button _openSupportUrl;

        private DCDeviceAgent _dcAgent;

        private void Awake()
        {
            _openSupportUrl.onClick.AddListener(OnOpenSupportUrl);
        }

        internal void SetAgent(DCDeviceAgent agent)
        {
            _dcAgent = agent;
            _infoBox.Set(agent.CachedLinkedDevice, agent.IsConnected);
        }


        private void OnOpenSupportUrl()
        {
            // The URL is requested from the agent at click time rather than stored when the agent
            // is set.
            ButtonUrlOpener.OpenURL(_dcAgent.GetSupportUrl.Invoke());
        }

    }
}
