/*
 * Builds a download handler for a given agent, giving each handler the single local cache passed
 * in at construction. Every call returns a new instance, so handler state such as skipped records
 * is not shared between downloads.
 */
using Assets.Scripts.Persistence.LocalCache;
using ManifestRecordParsers;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent.DCAgentComponents;
using QuabeRix.Modules.DiveComputer.DeviceCommunication;

namespace QuabeRix.Modules.DiveComputer.Controllers.DownloadHandlers
{
    public class DiveComputerDownloadHandlerFactory
    {
        public enum TypeOfHandler { PNF, Diagnostic }

        private readonly ILocalCache _localCache;

        public DiveComputerDownloadHandlerFactory(ILocalCache localCache)
        {
            _localCache = localCache;
        }

        public IDiveComputerDownloadHandler GetHandler(DiveComputerAgent.DCDeviceAgent dcAgent, TypeOfHandler handlerType)
        {
            switch (handlerType)
            {
                case TypeOfHandler.PNF: return new SelectivePNFDownloadHandler(dcAgent, _localCache);
                case TypeOfHandler.Diagnostic: return new DiagnosticDiveComputerDownloadHandler(dcAgent, _localCache);
                // Any other value, such as an int cast to the enum, gives null, which callers have
                // to check.
                default: return null;
            }
        }
    }
}
