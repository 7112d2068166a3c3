/*
 * Forwards an agent's connection events to whoever subscribes to its three delegates: shown
 * message text, a dive computer response and transfer progress. Progress is passed on with a
 * computed fraction.
 */
using System;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent.DCAgentComponents
{
    public class AgentConnectionRelay
    {
        public Action<string> UpdateDisplayedMessage;
        public Action<IResponseDTO> OnReportDiveComputerResponse;
        public Action<int, int, float> OnDCTransferProgress;

        public string LastSeenMessage
        {
            get { return _lastSeenMessage; }
            private set
            {
                // The value is stored before the delegate fires, so a listener reading
                // LastSeenMessage sees the new text.
                _lastSeenMessage = value;
                UpdateDisplayedMessage?.Invoke(value);
            }
        }
        private string _lastSeenMessage;


        public void SetTransferProgress(int current, int total)
        {
            // A fraction from 0 to 1, not a percent: 3 of 12 gives 0.25; a total of 0 gives 0
            // instead of a float division by zero.
            float percentage = total == 0 ? 0 : (float)current / (float)total;
            OnDCTransferProgress?.Invoke(current, total, percentage);
        }

        public void ReportDiveComputerResponse(IResponseDTO response)
        {
            OnReportDiveComputerResponse?.Invoke(response);
            // Each reported response resets progress, so listeners get (0, 0, 0).
            SetTransferProgress(0, 0);
        }

        public void SetLastSeenFromString(string message)
        {
            LastSeenMessage = message;
        }
    }
}
