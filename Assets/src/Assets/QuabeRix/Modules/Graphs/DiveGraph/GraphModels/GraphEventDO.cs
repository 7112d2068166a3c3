/*
 * Holds one graph event as a time point and a message. The constructor leaves TagInfoEvent unset
 * for callers to assign.
 */
using Assets.Scripts.DataModels.Variable_Classes;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels
{
    public class GraphEventDO
    {
        public TagInfoEvent TagInfoEvent;
        public double TimePoint;
        public string Message;

        public GraphEventDO(double timePoint, string message)
        {
            TimePoint = timePoint;
            Message = message;
        }
    }
}
