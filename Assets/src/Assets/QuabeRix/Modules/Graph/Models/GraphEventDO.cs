/*
 * Holds one graph event: its tag info, its time point and its message text.
 */
using Assets.Scripts.DataModels.Variable_Classes;

namespace Assets.QuabeRix.Modules.Graph.Models
{
    public class GraphEventDO
    {
        public TagInfoEvent TagInfoEvent;
        public double TimePoint;
        public string Message;
    }
}
