// Two generations of callers name the one dive log model. The older reach it through
// Assets.Scripts.DiveLog.DataModel and call the ExtendedCoreParserUtilities extensions (GetDiveID,
// GetLogVersion, ...) as members of DiveLog; the newer through DiveLogModels, CoreParserUtilities
// (whose ParsingUtil, DiveLogParserLocalizedUtil and DiveLogByteUtil stand in the parser Utility
// namespace) and ManifestRecordParsers. XMLNode and DiveLogRecord are imported where they stand.
global using Assets.Scripts.DiveLog.DataModel;
global using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
global using ExtendedCoreParserUtilities;
global using ManifestRecordParsers;
