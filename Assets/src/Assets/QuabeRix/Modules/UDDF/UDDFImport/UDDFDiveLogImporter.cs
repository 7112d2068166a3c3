/*
 * Converts a parsed UDDF document into a DiveLog using the first dive of the first profile-data
 * entry plus values already gathered into ReferencedUDDFDiveData. The header comes from
 * UDDFDiveLogHeaderImporter, and the footer and final log are built here. Samples are left empty,
 * and a few interpreted statistics are copied from the dive's before-dive and after-dive
 * information.
 */
using System.Linq;
using Assets.QuabeRix.Modules.UDDF.UDDFImport.ImportUtils;
using Assets.QuabeRix.Modules.UDDF.UDDFImport.UDDFReferencedDiveData;
using DiveLogModels;
using CalraTo;
using uddf_3_2_3;

namespace Assets.QuabeRix.Modules.UDDF.UDDFImport
{
    public class UDDFDiveLogImporter
    {
        public static DiveLog UddfToDiveLog(uddf diveUddf, ReferencedUDDFDiveData refUddfDiveData)
        {
            // Requires at least one profiledata entry holding at least one dive; any further dives
            // are ignored.
            diveType dive = diveUddf.profiledata[0].dive[0];

            DiveLog diveLog = new DiveLog();
            diveLog.DiveLogHeader = UDDFDiveLogHeaderImporter.BuildHeader(diveLog, diveUddf, dive, refUddfDiveData);
            diveLog.DiveLogFooter = BuildFooter(dive, refUddfDiveData);
            // The header must be built first because the footer takes its battery voltage from it.
            diveLog.DiveLogFooter.InternalBatteryVoltage = diveLog.DiveLogHeader.InternalBatteryVoltage;
            diveLog.FinalLog = BuildFinal(refUddfDiveData);
            diveLog.DiveLogSamples = System.Array.Empty<DiveLogSample>().ToList();
            diveLog.InterpretedLogData.AverageDepth = dive.informationafterdive.averagedepth;
            diveLog.InterpretedLogData.MinTemp = UnitConverter.KelvinToCelcius(dive.informationafterdive.lowesttemperature);
            diveLog.InterpretedLogData.MaxTemp = UnitConverter.KelvinToCelcius(dive.informationbeforedive.airtemperature);

            return diveLog;
        }

        private static DiveLogFooter BuildFooter(diveType dive, ReferencedUDDFDiveData referencedUddfDiveData)
        {
            var diveLogFooter = new DiveLogFooter();
            // The footer time is the end of the dive, converted to Unix time: start datetime plus
            // duration in seconds. For example, a 10:00:00 start with 2700 s gives 10:45:00. The
            // int casts below drop any fractional duration or CNS.
            diveLogFooter.Timestamp = dive.informationbeforedive.datetime
                .AddSeconds(dive.informationafterdive.diveduration).ToUnixTimeStamp();
            diveLogFooter.DiveTimeInSeconds = (int)dive.informationafterdive.diveduration;
            diveLogFooter.MaxDiveDepth = dive.informationafterdive.greatestdepth;
            diveLogFooter.CnsPercent = (int)referencedUddfDiveData.EndCNS;
            diveLogFooter.Gfs = 0;
            return diveLogFooter;
        }

        public static FinalLog BuildFinal(ReferencedUDDFDiveData referencedUddfDiveData)
        {
            FinalLog finalLog = new FinalLog();
            finalLog.Product = -1;

            var computer = referencedUddfDiveData.diveComputer;

            if (computer == null ||
                computer.notes == null ||
                computer.notes.Length == 0)
            {
                return finalLog;
            }

            var notes = computer.notes;

            foreach (var noteList in notes)
            {
                // Non-string notes and notes without the product key are skipped. Product stays -1
                // when there is no computer, no notes or no matching note, and a later matching
                // note overwrites an earlier result.
                if (noteList is not string noteString ||
                    !noteString.Contains(UDDFNoteKeys.UDDFFinalLogProductNumber))
                {
                    continue;
                }

                var arrayOfAfterFinalLogKey = noteString.Split(new[] { UDDFNoteKeys.UDDFFinalLogProductNumber }, System.StringSplitOptions.None);

                if (arrayOfAfterFinalLogKey.Length == 0 || Castle.Core.Internal.CollectionExtensions.IsNullOrEmpty(arrayOfAfterFinalLogKey[1]))
                {
                    continue;
                }

                // The text between the key and the next colon is parsed, so "Product:12:x" gives
                // 12, while unparsable text resets Product to -1.
                finalLog.Product = int.TryParse(arrayOfAfterFinalLogKey[1].Split(':')[0], out var intProduct) ? intProduct : -1;
            }

            return finalLog;
        }
    }
}
