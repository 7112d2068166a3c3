/*
 * Wraps the per-dive-computer behaviour list as the single object serialized to JSON for upload.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Analytics.DiverBehaviour.DiveComputerBehaviour;

namespace Assets.QuabeRix.Modules.Analytics.DiverBehaviour
{
    internal class DiverBehaviourExportModel
    {
        public List<DiverComputerBehaviour> DCBehaviourList;
    }
}
