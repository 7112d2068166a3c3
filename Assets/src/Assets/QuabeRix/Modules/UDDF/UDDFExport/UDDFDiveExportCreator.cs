/*
 * Assembles a complete UDDF root object for export, from either one dive or a list of dives. Each
 * entry point first builds the version and generator header through InitializeUDDFWithHeader. It
 * then asks the per-section exporters to fill the deco model, table generation, diver, dive site,
 * gas definitions and profile data. In the multi-dive path, the gas definitions are built before
 * the profile data and passed into it, so that order must be kept.
 */
using System.Collections.Generic;
using DiveLogModels;
using uddf_3_2_3;

namespace Assets.QuabeRix.Modules.UDDF.UDDFExport
{
    public static class UDDFDiveExportCreator
    {
        /// <summary>
        /// Written into the version attribute of every export.
        /// </summary>
        private static string UDDFVersion = "3.2.3";

        public static uddf CreateUDDFFromSingleDive(DiveLog diveLog, DiveLogSample[] diveLogRecords)
        {
            uddf uddfObj = InitializeUDDFWithHeader();

            // A null log still yields a root object with only the header set, rather than an
            // error.
            if (diveLog == null)
            {
                return uddfObj;
            }

            uddfObj.decomodel = UDDFDecoModelExport.GetDecoModelForSingleDive(diveLog);
            uddfObj.tablegeneration = UDDFDecoModelExport.GetTableGeneration(diveLog);
            uddfObj.diver = UDDFDiverDetailsExporter.ExportDiverDetailsFromSingleDive(diveLog);
            uddfObj.divesite = UDDFDiveSiteExporter.GetDiveSiteDataFromSingleDive(diveLog);
            uddfObj.gasdefinitions = UDDFDiveGasesExporter.GetGasDefinitionsForSingleDive(diveLog);
            uddfObj.profiledata = UDDFProfileDataExporter.GetProfileDataForSingleDive(diveLog, diveLogRecords);

            return uddfObj;
        }

        public static uddf CreateUDDFFromMultipleDives(List<DiveLog> diveLogList, List<DiveLogSample[]> diveLogRecordList)
        {
            uddf uddfObj = InitializeUDDFWithHeader();

            // Deco model and table generation come from the first log only. The list must
            // therefore hold at least one log, because an empty list throws on this index.
            uddfObj.decomodel = UDDFDecoModelExport.GetDecoModelForSingleDive(diveLogList[0]);
            uddfObj.tablegeneration = UDDFDecoModelExport.GetTableGeneration(diveLogList[0]);
            uddfObj.diver = UDDFDiverDetailsExporter.ExportDiverDetailsFromMultipleDives(diveLogList);
            uddfObj.divesite = UDDFDiveSiteExporter.GetDiveSiteDataFromMultipleDives(diveLogList);
            uddfObj.gasdefinitions = UDDFDiveGasesExporter.GetGasDefinitionsForMultipleDives(diveLogList);
            uddfObj.profiledata = UDDFProfileDataExporter.GetProfileDataForMultipleDives(diveLogList, diveLogRecordList, uddfObj.gasdefinitions);

            return uddfObj;
        }

        private static uddf InitializeUDDFWithHeader()
        {
            uddf uddfObj = new uddf
            {
                version = UDDFVersion,
                generator = UDDFExportFileHeader.GetUDDFGeneratorInfo(),
            };
            return uddfObj;
        }
    }
}
