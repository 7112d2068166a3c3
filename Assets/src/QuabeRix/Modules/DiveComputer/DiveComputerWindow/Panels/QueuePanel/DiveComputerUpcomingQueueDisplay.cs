/*
 * Shows a dive computer's command queue as a column of progress sliders. Slot 0 shows the running
 * command and receives transfer progress, and later slots list upcoming commands at 0%, each with
 * a cancel action. Init hooks the queue's count-change event and the agent's transfer progress,
 * and every count change rebuilds the display. The supplied close action runs when the agent is
 * not connected or the queue has no current command. Download log commands are grouped: repeated
 * copies show as one entry with a count and cancel together, while other commands cancel by
 * occurrence.
 */
using QuabeRix.Modules.DiveComputer.Controllers;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using QuabeRix.TELBETEC.Widgets;
using System;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent.DCAgentComponents;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.QueuePanel
{
    public class DiveComputerUpcomingQueueDisplay : MonoBehaviour
    {
        [SerializeField]
        private List<ProgressSlider> _progressSliders;
        [SerializeField]
        private GameObject _templateObject;
        [SerializeField]
        private GameObject _firstCancelButton;
        [SerializeField]
        private GameObject _firstCancelIcon;

        private DiveComputerQueue _dcQueue;
        private DCDeviceAgent _dcAgent;

        private Action _closeAction;

        /// <summary>
        /// Includes sliders cloned at runtime, since GetNextProgressSlider appends them to the
        /// list.
        /// </summary>
        private int TotalSliders => _progressSliders.Count;

        public void Awake()
        {
            // Requires at least one serialized slider; only slot 0 shows a time estimate.
            _progressSliders[0].EnableTimeEstimate = true;
        }

        public void OnDestroy()
        {
            DisconnectCallbacks();
        }

        public void Init(DCDeviceAgent dcAgent, Action closeAction)
        {
            _dcAgent = dcAgent;
            _dcQueue = dcAgent.DCCommandQ;
            _dcQueue.OnCommandCountChanged += UpdateQueue;
            _dcAgent.ConnectionRelay.OnDCTransferProgress += _progressSliders[0].SetProgress;
            _closeAction = closeAction;
            UpdateQueue();
        }

        private void DisconnectCallbacks()
        {
            // If Init never ran, there is nothing to unhook.
            if (_dcAgent == null)
            {
                return;
            }
            _dcQueue.OnCommandCountChanged -= UpdateQueue;
            _dcAgent.ConnectionRelay.OnDCTransferProgress -= _progressSliders[0].SetProgress;
        }

        private void UpdateQueue()
        {
            if (!_dcAgent.BluetoothObserver.IsAgentInGivenState(AgentBluetoothDetectionObserver.DiveComputerState.Connected))
            {
                _closeAction.Invoke();
                return;
            }
            // Hiding every slot but 0 first removes slots left over from a longer earlier queue
            // before the current ones are enabled.
            ResetSliders();
            UpdateCurrentQueue();
            UpdatePendingQueue();
        }

        private void UpdateCurrentQueue()
        {
            var currentCommand = _dcQueue.CurrentCommand();
            if(currentCommand == null)
            {
                _closeAction.Invoke();
                return;
            }
            // When the running command is not user facing, slot 0 keeps whatever text it had.
            if (_dcQueue.IsCommandUserFacing(currentCommand.SubjectId))
            {
                UpdateBaseText(currentCommand.SubjectId);
            }
        }

        private void UpdatePendingQueue()
        {
            var upcomingCmds = GetAndFilterUpcoming();
            if (upcomingCmds.Count == 0) return;
            for (var i = 0; i < upcomingCmds.Count; i++)
            {
                // Upcoming item i goes to slot i + 1, because slot 0 holds the running command.
                var slider = GetNextProgressSlider(i + 1);
                slider.gameObject.SetActive(true);
                var displayString = GetDisplayString(upcomingCmds[i]) + "\n" + I2.Loc.ScriptLocalization.common.pending + ": 0%";
                slider.SetProgress(0, displayString);
                AssignAction(slider, upcomingCmds[i], GetOccurrenceNum(upcomingCmds[i], upcomingCmds, i));
            }
        }

        /// <summary>
        /// Returns the 1-based count of cmd up to and including index. For [A, B, A] at index 2,
        /// the range is all three items and the result is 2, so that slot cancels the second A.
        /// </summary>
        private int GetOccurrenceNum(string cmd, List<string> allCommands, int index)
        {
            var subList = allCommands.GetRange(0, index + 1);
            return subList.Count(str => str == cmd);
        }

        private void ResetSliders()
        {
            foreach (var slider in _progressSliders)
            {
                slider.gameObject.SetActive(false);
            }
            _progressSliders[0].gameObject.SetActive(true);
        }

        private ProgressSlider GetNextProgressSlider(int index)
        {
            if (index < TotalSliders)
            {
                return _progressSliders[index];
            }
            // When the queue outgrows the existing sliders, the template is cloned under its own
            // parent. The clone stays in the list and is reused on later updates.
            var newSlider = Instantiate(_templateObject, _templateObject.transform.parent).GetComponent<ProgressSlider>();
            _progressSliders.Add(newSlider);
            return newSlider;
        }

        /// <summary>
        /// Puts the running command's label on slot 0, resets its progress and sets whether slot 0
        /// can be cancelled.
        /// </summary>
        public void UpdateBaseText(string command)
        {
            var displayString = GetDisplayString(command);
            _progressSliders[0].SetTextFormat(displayString);
            _progressSliders[0].SetProgress(0, displayString);
            AssignActionOnFirstSlider(command, _progressSliders[0]);
        }

        private void AssignActionOnFirstSlider(string command, ProgressSlider slider)
        {
            _firstCancelButton.gameObject.SetActive(false);
            _firstCancelIcon.gameObject.SetActive(false);
            if (command == "DOWNLOAD_LOG" || command == "DOWNLOAD_DIAG_LOG")
            {
                // With a single queued copy of a download command, slot 0 gets no cancel button.
                // With more copies, the button appears, and cancelling removes every copy.
                if (_dcQueue.GetNumCommandsWithId(command) == 1) return;
                _firstCancelButton.gameObject.SetActive(true);
                _firstCancelIcon.SetActive(true);
                AssignAction(slider, command, 0);
            }
        }

        private void AssignAction(ProgressSlider slider, string command, int occurrenceNum)
        {
            if (command == "DOWNLOAD_LOG" || command == "DOWNLOAD_DIAG_LOG")
            {
                // Download commands cancel all queued copies by id; any other command removes only
                // the given occurrence.
                slider.OnCancel = () => { _dcQueue.RemoveCommandsById(command); };
                return;
            }
            slider.OnCancel = () => { _dcQueue.RemoveCommandByOccurrence(command, occurrenceNum); };
        }


        private List<string> GetAndFilterUpcoming()
        {
            var commandList = _dcQueue.GetAllUpcomingCommands();
            var currCommand = _dcQueue.CurrentCommand();
            if (currCommand == null)
            {
                return commandList;
            }
            if (currCommand.SubjectId == "DOWNLOAD_DIAG_LOG" ||
                currCommand.SubjectId == "DOWNLOAD_LOG")
            {
                // Upcoming copies of the running download command are dropped, since slot 0
                // already shows them with a count.
                commandList.RemoveAll((string cmd) => cmd == currCommand.SubjectId);
            }
            return commandList;
        }

        private string GetDisplayString(string command)
        {
            // Commands without a display string fall back to their raw id.
            if (!CommandEvent.CommandDisplayStrings.TryGetValue(command, out var displayStr))
            {
                displayStr = command;
            }
            if (command == "DOWNLOAD_DIAG_LOG" || command == "DOWNLOAD_LOG")
            {
                // For example, a DOWNLOAD_LOG with three copies in the queue gets " (3)" appended
                // to its label.
                displayStr += $" ({_dcQueue.GetNumCommandsWithId(command)})";
            }
            return displayStr;
        }
    }
}
