/*
 * Declares callbacks that parse one identified raw record into a dive log, or raw bytes into one
 * sample.
 */
using Assets.Scripts.DiveLog.DataModel;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser.PNF
{
    public delegate void ParseRecordDelegate(uint id, byte[] rawBytes, Assets.Scripts.DiveLog.DataModel.DiveLog diveLog);
    public delegate void ParseSampleDelegate(byte[] rawBytes, DiveLogSample sample);
}
