/*
 * Init wires the four controls once. Each listener reads _agent when it fires, so SetAgent can
 * switch to another computer without rewiring. SetAgent fills in the name and enables the buttons
 * for that computer. Init must run before any control is used, and SetAgent before a listener
 * fires, since the listeners read _agent. OnDestroy removes the listeners again.
 */
using QuabeRix.Modules.DiveComputer.Controllers.Customize;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.Persistence;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Customize
{
    /// <summary>
    /// Customizes one dive computer: its name, and on a connected computer that supports them its
    /// startup text and startup image.
    /// </summary>
    public class CustomizePanel : MonoBehaviour
    {
        [SerializeField] private InputField _nameInput;
        [SerializeField] private Button _startupTextButton;
        [SerializeField] private Button _startupImageButton;
        [SerializeField] private Button _revertStartupImageButton;

        private DCPanels _dcPanels;
        private CustomDiveComputerService _customDCService;
        private DCDeviceAgent _agent;

        public void Init(DCPanels dcPanels, CustomDiveComputerService customDCService)
        {
            _dcPanels = dcPanels;
            _customDCService = customDCService;
            // onEndEdit fires when editing ends, even if the text did not change.
            _nameInput.onEndEdit.AddListener(name => DiveComputerCustomize.DiveComputerNameChange(name, _agent, _customDCService));
            // The startup text dialog gets the computer's current custom settings, and its
            // callback writes both lines.
            _startupTextButton.onClick.AddListener(() => _dcPanels.ShowCustomizeStartupText(_agent.CustomDiveComputer,
                (lineOne, lineTwo) => DiveComputerCustomize.WriteStartupText(lineOne, lineTwo, _agent, _customDCService)));
            // The captured texture is queued for sending, not sent at once.
            _startupImageButton.onClick.AddListener(() => _dcPanels.ShowImageCapture(texture => DiveComputerCustomize.QueueSendStartupImage(_agent, texture)));
            _revertStartupImageButton.onClick.AddListener(() => DiveComputerCustomize.RevertStartupImage(_agent));
        }

        public void SetAgent(DCDeviceAgent agent)
        {
            _agent = agent;
            _nameInput.text = agent.CustomOrDefaultName;
            // A disconnected computer leaves both buttons disabled even when the feature is
            // supported.
            _startupTextButton.interactable = agent.IsConnected && DiveComputerCustomize.IsStartupTextAvailable(agent);
            _startupImageButton.interactable = agent.IsConnected && DiveComputerCustomize.IsStartupImageAvailable(agent);
            // Revert is only offered where a startup image can be sent.
            _revertStartupImageButton.interactable = _startupImageButton.interactable;
        }

        public void OnDestroy()
        {
            // RemoveAllListeners clears only listeners added from code, not those set in the
            // inspector.
            _nameInput.onEndEdit.RemoveAllListeners();
            _startupTextButton.onClick.RemoveAllListeners();
            _startupImageButton.onClick.RemoveAllListeners();
            _revertStartupImageButton.onClick.RemoveAllListeners();
        }
    }
}
