/*
 * Turns typing in a Unity InputField into one delayed save. The constructor listens to the field's
 * onValueChanged and builds a PendingTaskTimer that calls back into OnPendingTimerAction. A
 * qualifying change starts the timer and sets the pending flag. The callback waits for the end of
 * the frame, calls the save action only on a Complete result, and then clears the flag.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using MaterialUI;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Utility.Time;

namespace Assets.Scripts.UI.DiveDetails
{
    public class AutoSaveInputField
    {
        public bool IsEnabled { get; set; } = true;
        //set while an auto save is pending
        private bool _isInUpdateTime;

        private readonly PendingTaskTimer _timer;

        private readonly Action _autoSaveAction;
        private int _delayMs;
        private InputField _inputField;

        public AutoSaveInputField(InputField inputField, int delayMs, Action autoSaveAction)
        {
            inputField.onValueChanged.AddListener(OnInputValueChange);
            
            _delayMs = delayMs;
            _autoSaveAction = autoSaveAction;
            _inputField = inputField;

            _timer = new PendingTaskTimer(delayMs, OnPendingTimerAction);
        }
        
        private void OnInputValueChange(string updateText)
        {
            // Changes are ignored when they come from code while the field is unfocused, when the
            // field is disabled, or when a save is already pending. The save therefore fires
            // delayMs after the first edit of a burst, not after the last.
            if (!_inputField.isFocused || !IsEnabled ||  _isInUpdateTime)
            {
                return;
            }

            LogManager.Trace("AutoSaveInputField.OnInputValueChange: AutoSave");
            _timer.Start(_delayMs);
            _isInUpdateTime = true;
        }

        private async void OnPendingTimerAction(PendingTaskTimer.TimerResult result, Exception e)
        {
            //This stops the auto save action firing if an exception has occured, or the timer has just been stopped
            await new WaitForEndOfFrame();
            LogManager.Trace($"AutoSaveInputField.OnTimerAction: Result [{result}] Error[{e}]");
            if(result == PendingTaskTimer.TimerResult.Complete)
            {
                _autoSaveAction();
            }
            // The flag is cleared on every result, so the next edit can start a new countdown even
            // after a stop or an error.
            _isInUpdateTime = false;
        }

        public void Stop()
        {
            _timer.Stop();
        }
    }
}
