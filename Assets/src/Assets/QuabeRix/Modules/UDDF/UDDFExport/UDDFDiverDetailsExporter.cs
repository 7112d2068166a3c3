/*
 * Builds the UDDF diver section: an owner whose equipment lists dive computers, plus a list of
 * buddies. For one dive, the result has one computer and one buddy. For several dives, computers
 * are merged by serial string and buddies by buddy text, keeping the first of each in order. Each
 * computer entry carries an id made from the product name and serial, plus notes holding header
 * metadata such as firmware, log version and battery.
 */
using System.Collections.Generic;
using System.Linq;
using CoreParserUtilities;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using CalraTo;

namespace Assets.QuabeRix.Modules.UDDF.UDDFExport
{
    public static class UDDFDiverDetailsExporter
    {
        public static uddf_3_2_3.diver ExportDiverDetailsFromSingleDive(DiveLog diveLog)
        {
            return new uddf_3_2_3.diver
            {
                owner = GetOwner(diveLog),
                buddy = GetBuddyFromSingleDive(diveLog)
            };
        }

        public static uddf_3_2_3.diver ExportDiverDetailsFromMultipleDives(List<DiveLog> diveLogList)
        {
            return new uddf_3_2_3.diver
            {
                owner = GetOwnerDetailsForMultipleDives(diveLogList),
                buddy = GetBuddiesFromAllDives(diveLogList)
            };
        }
        
        /// <summary>
        /// The owner is given equipment only; no personal data is filled in.
        /// </summary>
        private static uddf_3_2_3.personType GetOwner(DiveLog diveLog)
        {
            return new uddf_3_2_3.personType()
            {
                equipment = new uddf_3_2_3.equipmentType()
                {
                    divecomputer = new[]
                    {
                        GetDiveComputer(diveLog)
                    }
                }
            };
        }

        /// <summary>
        /// Computers are merged on the serial string alone. If two logs share a serial but report
        /// different products, only the first log's entry is kept.
        /// </summary>
        private static uddf_3_2_3.personType GetOwnerDetailsForMultipleDives(List<DiveLog> diveLogList)
        {
            var divecomputerList = new List<uddf_3_2_3.equipmentPieceType>();
            var divecomputerSerialNumberList = new List<string>();

            foreach (var diveLog in diveLogList)
            {
                var divecomputer = GetDiveComputer(diveLog);
                if (!divecomputerSerialNumberList.Contains(divecomputer.serialnumber))
                {
                    divecomputerSerialNumberList.Add(divecomputer.serialnumber);
                    divecomputerList.Add(divecomputer);
                }
            }

            return new uddf_3_2_3.personType()
            {
                equipment = new uddf_3_2_3.equipmentType()
                {
                    divecomputer = divecomputerList.ToArray()
                }
            };
        }
        
        /// <summary>
        /// The name and model both receive the same friendly product name.
        /// </summary>
        private static uddf_3_2_3.equipmentPieceType GetDiveComputer(DiveLog diveLog)
        {
            var output = new uddf_3_2_3.equipmentPieceType()
            {
                id = GetDiveComputerID(diveLog),
                notes = SetDeviceNotes(diveLog),
                name = DiveLogProductUtil.FriendlyProductName(diveLog.FinalLog),
                model = DiveLogProductUtil.FriendlyProductName(diveLog.FinalLog),
                serialnumber = DiveLogSerialNumberUtil.GetSerialString(diveLog),
            };
            
            // A Product value of -1 leaves the manufacturer unset. Any other value attaches the
            // fixed manufacturer record from UDDFExportFileHeader.
            if (diveLog.FinalLog.Product != -1)
            {
                output.manufacturer = UDDFExportFileHeader.GetUDDFManufacturer();
            }

            return output;
        }

        /// <summary>
        /// The product name and serial string are joined with an underscore. For example, product
        /// name "P" and serial "123" give "P_123".
        /// </summary>
        public static string GetDiveComputerID(DiveLog diveLog)
        {
            return $"{DiveLogProductUtil.FriendlyProductName(diveLog.FinalLog)}_{DiveLogSerialNumberUtil.GetSerialString(diveLog)}";
        }

        /// <summary>
        /// Each note is a key from UDDFNoteKeys, then a value, then a colon. The firmware version
        /// is cast to int. Battery voltage is scaled by 100 and truncated, so 1.5 V is written as
        /// 150.
        /// </summary>
        private static object[] SetDeviceNotes(DiveLog diveLog)
        {
            object[] output = new[]
            {
                $"{UDDFNoteKeys.UDDFFirmwareVersionKey}{(int)diveLog.DiveLogHeader.FirmwareVersion}:",
                $"{UDDFNoteKeys.UDDFLogVersionKey}{DiveLogMetaDataResolver.GetLogVersion(diveLog)}:",
                $"{UDDFNoteKeys.UDDFBatteryTypeKey}{diveLog.DiveLogHeader.BatteryType}:",
                $"{UDDFNoteKeys.UDDFBatteryVoltageKey}{(int)(diveLog.DiveLogHeader.InternalBatteryVoltage*100f)}:",
                $"{UDDFNoteKeys.UDDFDatabaseVersionKey}{diveLog.DbVersion}:",
                $"{UDDFNoteKeys.UDDFOemKey}{diveLog.DiveLogHeader.Oem}:",
                $"{UDDFNoteKeys.UDDFLanguageKey}{diveLog.DiveLogHeader.Language}:",
                $"{UDDFNoteKeys.UDDFFinalLogProductNumber}{diveLog.FinalLog.Product}:"
            };
            
            return output;
        }
        
        /// <summary>
        /// The result always holds exactly one buddy, even when the buddy text is empty.
        /// </summary>
        private static uddf_3_2_3.diverBuddy[] GetBuddyFromSingleDive(DiveLog diveLog)
        {
            var output = new List<uddf_3_2_3.diverBuddy>();
            var buddy = ExtractBuddyFromDive(diveLog);
            
            output.Add(buddy);
            return output.ToArray();
        }
        
        /// <summary>
        /// Buddies are merged by their text, and the first occurrence is kept in order. A null
        /// buddy text counts as one id, so it appears only once.
        /// </summary>
        private static uddf_3_2_3.diverBuddy[] GetBuddiesFromAllDives(List<DiveLog> diveLogList)
        {
            var output = new List<uddf_3_2_3.diverBuddy>();
            var buddyIDList = new List<string>();
            
            foreach (var diveLog in diveLogList)
            {
                var buddy = ExtractBuddyFromDive(diveLog);
                
                if (!buddyIDList.Contains(buddy.id))
                {
                    output.Add(buddy);
                    buddyIDList.Add(buddy.id);
                }
            }

            return output.ToArray();
        }

        /// <summary>
        /// The buddy text serves both as the UDDF id and as the first name, because the log holds
        /// no other buddy details.
        /// </summary>
        private static uddf_3_2_3.diverBuddy ExtractBuddyFromDive(DiveLog diveLog)
        {
            var buddyID = GetBuddyID(diveLog);

            return new uddf_3_2_3.diverBuddy()
            {
                id = buddyID,
                personal = new uddf_3_2_3.personalType()
                {
                    firstname = buddyID
                }
            };
        }

        public static string GetBuddyID(DiveLog diveLog)
        {
            return diveLog.DiveLogDetails.Buddy.Value;
        }
    }
}
