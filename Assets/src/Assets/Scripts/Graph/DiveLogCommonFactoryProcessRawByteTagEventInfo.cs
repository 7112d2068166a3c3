/*
 * Turns raw-byte dive log records that carry a tag info event into vertical line annotations on
 * the dive graph. RawByteProcess checks a record against an ordered table of byte tests and runs
 * the action of the first test that matches. Only the tag info event action does any work. The
 * annotations are kept in a static list shared across calls, so Reset must run before each new
 * dive is processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DataModels.Variable_Classes;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.OxyplotFramework.AnnotationAxesAssemblers;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Series;
using UnityEngine;
using LineSeries = OxyPlot.Series.LineSeries;

namespace Assets.Scripts.Graph
{
    public class DiveLogCommonFactoryProcessRawByteTagEventInfo
    {
        private delegate bool Conditional(DiveLogRecord record);

        private delegate void ProcessAction(DiveLogContextModel context, DiveLogRecord record);

        private const int INFO_EVENT = 0x30;
        private const int TAG_INFO_EVENT = 0x26;

        private static readonly List<Annotation> _annotations = new List<Annotation>();

        /// <summary>
        /// The first matching entry wins, and the code depends on the entries being tried in the
        /// order listed. A first byte other than 0x30 is ignored. If the first byte is 0x30, a
        /// second byte of 0x26 selects the tag handler. Any other record reaches the always-true
        /// catch-all and does nothing.
        /// </summary>
        private static readonly Dictionary<Conditional, ProcessAction>
            _rawByteProcessMap = new Dictionary<Conditional, ProcessAction>
            {
                { (DiveLogRecord record) => record.RawBytes[0] != INFO_EVENT, EmptyProcess },
                { (DiveLogRecord record) => record.RawBytes[1] == TAG_INFO_EVENT, ProcessRawByteTagInfoEvent },
                { (record) => true, EmptyProcess }
            };

        public static void Reset() { _annotations.Clear(); }

        /// <summary>
        /// Stops after the first matching action, so a record is handled at most once.
        /// </summary>
        public static void RawByteProcess(DiveLogContextModel context, DiveLogRecord record)
        {
            foreach (var item in _rawByteProcessMap)
            {
                if (!item.Key(record)) continue;
                item.Value(context, record);
                break;
            }
        }

        private static void EmptyProcess(DiveLogContextModel context, DiveLogRecord record)
        {
        }

        public static void ProcessRawByteTagInfoEvent(DiveLogContextModel context, DiveLogRecord record)
        {
            var annotations = _annotations;

            var tagInfo = TagInfoEvent.ParseTagInfoEvent(record.RawBytes);

            // The header timestamp is read as Unix seconds. For example, a header value of 1000
            // and a tag stamped 90 seconds later give an X position of 90 on the time axis.
            var diveStart = DateTimeOffset.FromUnixTimeSeconds((long)context.DiveLog.DiveLogHeader.Timestamp).DateTime;

            var timeSinceDiveStart = tagInfo.TimeStamp - diveStart;

            var tagString = TagInfoEvent.TagTypeToFriendlyName(tagInfo.TagType);

            // A heading of uint.MaxValue means the tag has no heading, so only the friendly tag
            // name is shown.
            if (tagInfo.CompassHeading != uint.MaxValue) tagString += $"\nHeading: {tagInfo.CompassHeading}°";

            annotations.Add(new LineAnnotation
            {
                Type = LineAnnotationType.Vertical,
                TextOrientation = AnnotationTextOrientation.Horizontal,
                TextHorizontalAlignment = HorizontalAlignment.Left,
                TextPadding = 8.0f,
                X = timeSinceDiveStart.TotalSeconds,
                XAxisKey = "TIME",
                YAxisKey = "TagAnnotationAxis",
                Color = OxyplotTagEventColours.TagTypeToColour(tagInfo.TagType),
                Text = tagString,
                StrokeThickness = 2
            });
            // The annotation just added to the shared list is also placed on the current plot
            // model.
            context.PlotModel.Annotations.Add(annotations.Last());
        }
    }
}
