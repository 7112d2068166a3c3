/*
 * Builds the UDDF gas mix definitions for export from the gas slots in a dive log's header. The
 * single-dive method checks five closed-circuit slots and then five open-circuit slots with the
 * DiveLogGasUtil checks. For each slot that is present, GenerateMixType turns its O2 and He
 * percentages and the circuit's maximum PPO2 into a mix. The multi-dive method runs the
 * single-dive method on every log and merges the results by mix id. That id joins a slot label
 * with two-digit percentages, so the same slot and blend from different dives becomes one entry.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.DiveLogs.Utils.DiveLogUtils;
using Castle.Core.Internal;
using DiveLogModels;

namespace Assets.QuabeRix.Modules.UDDF.UDDFExport
{
    public class UDDFDiveGasesExporter
    {
        /// <summary>
        /// Mixes come out in a fixed order: CC1 to CC5, then OC1 to OC5. Only slots that pass their
        /// check are included, so a header with none gives an empty array. The header fields are
        /// numbered 0 to 4, while the labels run from 1 to 5.
        /// </summary>
        public static uddf_3_2_3.mixType[] GetGasDefinitionsForSingleDive(DiveLog diveLog)
        {
            var output = new List<uddf_3_2_3.mixType>();
            var header = diveLog.DiveLogHeader;

            // Every CC slot shares the single CcMaximumPPO2 value, so the mixes differ only in
            // their label and gas fractions.
            if (DiveLogGasUtil.Has_CC_Gas_1(header))
            {
                output.Add(GenerateMixType("CC1", 
                    header.CcGas0O2Percent, 
                    header.CcGas0HePercent, 
                    header.CcMaximumPPO2));
            }
            
            if (DiveLogGasUtil.Has_CC_Gas_2(header))
            {
                output.Add(GenerateMixType("CC2", 
                    header.CcGas1O2Percent, 
                    header.CcGas1HePercent, 
                    header.CcMaximumPPO2));
            }
            
            if (DiveLogGasUtil.Has_CC_Gas_3(header))
            {
                output.Add(GenerateMixType("CC3", 
                    header.CcGas2O2Percent, 
                    header.CcGas2HePercent, 
                    header.CcMaximumPPO2));
            }
            
            if (DiveLogGasUtil.Has_CC_Gas_4(header))
            {
                output.Add(GenerateMixType("CC4", 
                    header.CcGas3O2Percent, 
                    header.CcGas3HePercent, 
                    header.CcMaximumPPO2));
            }
            
            if (DiveLogGasUtil.Has_CC_Gas_5(header))
            {
                output.Add(GenerateMixType("CC5", 
                    header.CcGas4O2Percent, 
                    header.CcGas4HePercent, 
                    header.CcMaximumPPO2));
            }
            
            // The open-circuit slots repeat the same pattern and share OcMaximumPPO2.
            if (DiveLogGasUtil.Has_OC_Gas_1(header))
            {
                output.Add(GenerateMixType("OC1", 
                    header.OcGas0O2Percent, 
                    header.OcGas0HePercent, 
                    header.OcMaximumPPO2));
            }
            
            if (DiveLogGasUtil.Has_OC_Gas_2(header))
            {
                output.Add(GenerateMixType("OC2", 
                    header.OcGas1O2Percent, 
                    header.OcGas1HePercent, 
                    header.OcMaximumPPO2));
            }
            
            if (DiveLogGasUtil.Has_OC_Gas_3(header))
            {
                output.Add(GenerateMixType("OC3", 
                    header.OcGas2O2Percent, 
                    header.OcGas2HePercent, 
                    header.OcMaximumPPO2));
            }
            
            if (DiveLogGasUtil.Has_OC_Gas_4(header))
            {
                output.Add(GenerateMixType("OC4", 
                    header.OcGas3O2Percent, 
                    header.OcGas3HePercent, 
                    header.OcMaximumPPO2));
            }
            
            if (DiveLogGasUtil.Has_OC_Gas_5(header))
            {
                output.Add(GenerateMixType("OC5", 
                    header.OcGas4O2Percent, 
                    header.OcGas4HePercent, 
                    header.OcMaximumPPO2));
            }

            return output.ToArray();
        }

        /// <summary>
        /// The first mix seen for each id is kept and later duplicates are dropped, and first-seen
        /// order is preserved. The label is part of the id, so one blend in two slots stays as two
        /// entries. For example, 32% O2 in OC1 and in OC2 gives "OC1:32/00" and "OC2:32/00". If two
        /// dives share an id but have different maximum PPO2 values, only the first dive's value is
        /// exported.
        /// </summary>
        public static uddf_3_2_3.mixType[] GetGasDefinitionsForMultipleDives(List<DiveLog> diveLogList)
        {
            var mixTypeList = new List<uddf_3_2_3.mixType>();
            var gasApiUniqueIdList = new List<string>();

            foreach (var diveLog in diveLogList)
            {
                var mixTypeArrayFromSingleDive = GetGasDefinitionsForSingleDive(diveLog);

                foreach (var mixType in mixTypeArrayFromSingleDive)
                {
                    if (!gasApiUniqueIdList.Contains(mixType.id))
                    {
                        mixTypeList.Add(mixType);
                        gasApiUniqueIdList.Add(mixType.id);
                    }
                }
            }

            return mixTypeList.ToArray();
        }

        private static uddf_3_2_3.mixType GenerateMixType(string typeLabel, int o2, int he, double maximumPpo2)
        {
            // The "00" format pads each percentage to at least two digits. For example, label
            // "CC1" with o2 21 and he 35 gives "CC1:21/35", and o2 10 with he 0 gives "CC1:10/00".
            // A value of 100 stays "100".
            var id = $"{typeLabel}:{o2:00}/{he:00}";

            // Percentages become fractions, so 32 gives 0.32f, and zero or negative input becomes
            // 0. Both Specified flags are always true, so a 0 helium fraction is still written.
            // The maximum PPO2 goes into the choice Item, tagged maximumpo2 and narrowed from
            // double to float.
            return new uddf_3_2_3.mixType()
            {
                id = id,
                name = typeLabel,
                o2Specified = true,
                o2 = o2 > 0 ? o2 / 100f : 0,
                heSpecified = true,
                he = he > 0 ? he / 100f : 0,
                ItemElementName = uddf_3_2_3.ItemChoiceType.maximumpo2,
                Item = (float)maximumPpo2
            };
        }
    }
}
