/*
 * Event data for an informational link status, parsed from a "code,text" string the same way as
 * the error variant's string constructor.
 */
using System;

namespace Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS
{
    public class LinkStatusInfoEventArgs : EventArgs
    {
        private readonly int _code;
        private String _text;

        public LinkStatusInfoEventArgs(String status)
        {
            // Everything after the first comma becomes the text, so "3,a,b" yields code 3 and text
            // "a,b".
            _code = Convert.ToInt32(status.Substring(0, status.IndexOf(",")));
            _text = status.Substring(status.IndexOf(",") + 1);
        }

        public String Text
        {
            get { return _text; }
        }

        public int Code
        {
            get { return _code; }
        }
    }
}
