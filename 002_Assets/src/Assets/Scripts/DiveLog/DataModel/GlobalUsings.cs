// Two generations of callers name the one dive log model. The older reach it through
// Assets.Scripts.DiveLog.DataModel and call DiveLogSample by its older name DiveLogRecord and the
// ExtendedCoreParserUtilities extensions (GetDiveID, GetLogVersion, ...) as members of DiveLog; the
// newer through DiveLogModels, CoreParserUtilities (whose ParsingUtil, DiveLogParserLocalizedUtil
// and DiveLogByteUtil stand in the parser Utility namespace), ManifestRecordParsers and XMLNode.
global using Assets.Scripts.DiveLog.DataModel;
global using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
global using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
global using ExtendedCoreParserUtilities;
global using ManifestRecordParsers;
global using DiveLogRecord = Assets.Scripts.DiveLog.DataModel.DiveLogSample;
