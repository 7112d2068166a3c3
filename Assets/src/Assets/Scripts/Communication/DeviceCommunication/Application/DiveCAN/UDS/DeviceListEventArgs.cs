/*
 * Event data wrapping one DiveComputer; ToString forwards to it, and both getters return that same
 * instance.
 */
using System;
using Assets.Scripts.DataModels.Variable_Classes;
using DiveComputer = QuabeRix.Modules.DiveComputer.Legacy.DivingComputer.DiveComputer;

namespace Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS
{
    public class DeviceListEventArgs : EventArgs
    {
        private DiveComputer _dc;

        public DeviceListEventArgs(DiveComputer dc)
        {
            _dc = dc;
        }

        public override string ToString()
        {
            // Throws NullReferenceException if the instance was built with a null DiveComputer.
            return _dc.ToString();
        }

        public DiveComputer diveComputer
        {
            get { return _dc; }
        }

        /// <summary>
        /// Returns the same object as diveComputer, so no rebreather is filtered out here.
        /// </summary>
        public DiveComputer diveComputer_excludeRebreather
        {
            get { return _dc; }
        }
    }
}
