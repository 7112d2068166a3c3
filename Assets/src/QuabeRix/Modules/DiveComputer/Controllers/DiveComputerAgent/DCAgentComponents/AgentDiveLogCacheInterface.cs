/*
 * Binds a dive log lookup function to one device serial number, so callers fetch that device's
 * logs without passing the serial. OnDivesAdded is exposed for subscribers but is not raised here.
 */
using DiveLogModels;
using System;
using System.Collections.Generic;

namespace QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent.DCAgentComponents
{
    public class AgentDiveLogCacheInterface
    {
        public Action OnDivesAdded;
        private Func<long, List<DiveLog>> _retrieveDiveLogFunc;
        private long _serialNum;

        public AgentDiveLogCacheInterface(Func<long, List<DiveLog>> retrieveDiveLogs, long serialNum)
        {
            _retrieveDiveLogFunc = retrieveDiveLogs;
            _serialNum = serialNum;
        }

        public List<DiveLog> RetrieveDiveLogs()
        {
            return _retrieveDiveLogFunc.Invoke(_serialNum);
        }
    }
}
