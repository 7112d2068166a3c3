/*
 * Event data reporting that a ConnectorCommand has finished; the constructor stores the command, a
 * success flag and an optional response text, and read-only properties expose them.
 */
using System;
using Assets.Scripts.Communication.Legacy.DeviceConnector.Commands;
using Assets.Scripts.DataModels.Variable_Classes;

namespace Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS
{
    public class CommandCompleteEventArgs : EventArgs
    {
        protected ConnectorCommand _commandLine;
        protected bool _success;
        protected string _response;

        /// <summary>
        /// Response defaults to an empty string, so handlers get "" rather than null unless a
        /// caller passes null explicitly.
        /// </summary>
        public CommandCompleteEventArgs(ConnectorCommand commandLine, bool success, string response = "")
        {
            _commandLine = commandLine;
            _success = success;
            _response = response;
        }

        public ConnectorCommand CommandLine
        {
            get { return _commandLine; }
        }

        public bool Succeeded
        {
            get { return _success; }
        }

        public string Response
        {
            get { return _response; }
        }
    }
}
