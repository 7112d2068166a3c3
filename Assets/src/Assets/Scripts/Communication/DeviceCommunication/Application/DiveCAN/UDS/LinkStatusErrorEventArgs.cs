/*
 * Event data for a link error, built either from a code and a text or by parsing a "code,text"
 * status string.
 */
using System;

namespace Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS
{
    public class LinkStatusErrorEventArgs : EventArgs
    {
        private readonly int _code;
        private String _text;

        public LinkStatusErrorEventArgs(int code, String message)
        {
            _code = code;
            _text = message;
        }

        /// <summary>
        /// Splits at the first comma, so "12,Timeout" gives 12 and "Timeout". A string with no
        /// comma or with a non-numeric prefix makes this constructor throw.
        /// </summary>
        public LinkStatusErrorEventArgs(String status)
        {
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
