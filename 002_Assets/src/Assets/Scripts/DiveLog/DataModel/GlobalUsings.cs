// Two generations of callers name the one dive log model: the older through
// Assets.Scripts.DiveLog.DataModel (DiveLogRecord being the older name of DiveLogSample), the newer through DiveLogModels.
global using Assets.Scripts.DiveLog.DataModel;
global using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
global using DiveLogRecord = Assets.Scripts.DiveLog.DataModel.DiveLogSample;

namespace DiveLogModels
{
}
