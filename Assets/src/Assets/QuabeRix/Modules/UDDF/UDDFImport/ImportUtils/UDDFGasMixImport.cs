/*
 * Copies the dive's gas mixes into the header's five open-circuit and five closed-circuit O2/He
 * slots. Mixes are taken in the order GasMixes yields them. A mix named OC1 to OC5 or CC1 to CC5
 * goes to the next free slot of that kind, and any other mix is placed by dive mode. Slots fill in
 * arrival order, not by the digit in the name. Mixes beyond the fifth of a kind are dropped.
 */
using Assets.Scripts.Extensions;
using Assets.QuabeRix.Modules.UDDF.UDDFImport.UDDFReferencedDiveData;
using DiveLogModels;
using System.Collections.Generic;
using System.Linq;
using uddf_3_2_3;

namespace Assets.QuabeRix.Modules.UDDF.UDDFImport.ImportUtils
{
    public static class UDDFGasMixImport
    {
        /// <summary>
        /// Matched exactly and case-sensitively, so "oc1" is handled as an unnamed mix.
        /// </summary>
        private static List<string> OCGasTitles = new() { "OC1", "OC2", "OC3", "OC4", "OC5" };
        private static List<string> CCGasTitles = new() { "CC1", "CC2", "CC3", "CC4", "CC5" };
        /// <summary>
        /// Example: on an open-circuit dive with mixes "air", "CC1" and "ean50", air fills OcGas0,
        /// CC1 fills CcGas0 and ean50 fills OcGas1. Unnamed apnea mixes, and modes not listed in
        /// the switch, add nothing.
        /// </summary>
        public static void PopulateGassesFromGasMixes(DiveLogHeader header, ReferencedUDDFDiveData diveData)
        {
            var ocGasIndex = 0;
            // The two counters are separate, so OC and CC slots fill independently.
            var ccGasIndex = 0;
            foreach (var gasMix in diveData.GasMixes.Select(gasMixKvp => gasMixKvp.Value))
            {
                if (OCGasTitles.Contains(gasMix.name))
                {
                    PopulateOcGas(header, ocGasIndex, gasMix);
                    ocGasIndex++;
                }
                else if (CCGasTitles.Contains(gasMix.name))
                {
                    PopulateCcGas(header, ccGasIndex, gasMix);
                    ccGasIndex++;
                }
                else
                {
                    switch (diveData.DiveMode)
                    {
                        case divemodeType.apnea:
                            continue;
                        case divemodeType.apnoe:
                            continue;
                        case divemodeType.opencircuit:
                            PopulateOcGas(header, ocGasIndex, gasMix);
                            ocGasIndex++;
                            break;
                        case divemodeType.closedcircuit:
                        case divemodeType.semiclosedcircuit:
                            PopulateCcGas(header, ccGasIndex, gasMix);
                            ccGasIndex++;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes O2 and He as whole percents into slots 0 to 4; any other index writes nothing and
        /// leaves the header as it was.
        /// </summary>
        private static void PopulateOcGas(DiveLogHeader header, int index, mixType gasMix)
        {
            switch (index)
            {
                case 0:
                    header.OcGas0O2Percent = gasMix.o2.ToIntPercent();
                    header.OcGas0HePercent = gasMix.he.ToIntPercent();
                    break;
                case 1:
                    header.OcGas1O2Percent = gasMix.o2.ToIntPercent();
                    header.OcGas1HePercent = gasMix.he.ToIntPercent();
                    break;
                case 2:
                    header.OcGas2O2Percent = gasMix.o2.ToIntPercent();
                    header.OcGas2HePercent = gasMix.he.ToIntPercent();
                    break;
                case 3:
                    header.OcGas3O2Percent = gasMix.o2.ToIntPercent();
                    header.OcGas3HePercent = gasMix.he.ToIntPercent();
                    break;
                case 4:
                    header.OcGas4O2Percent = gasMix.o2.ToIntPercent();
                    header.OcGas4HePercent = gasMix.he.ToIntPercent();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same layout as PopulateOcGas, for the closed-circuit slots.
        /// </summary>
        private static void PopulateCcGas(DiveLogHeader header, int index, mixType gasMix)
        {
            switch (index)
            {
                case 0:
                    header.CcGas0O2Percent = gasMix.o2.ToIntPercent();
                    header.CcGas0HePercent = gasMix.he.ToIntPercent();
                    break;
                case 1:
                    header.CcGas1O2Percent = gasMix.o2.ToIntPercent();
                    header.CcGas1HePercent = gasMix.he.ToIntPercent();
                    break;
                case 2:
                    header.CcGas2O2Percent = gasMix.o2.ToIntPercent();
                    header.CcGas2HePercent = gasMix.he.ToIntPercent();
                    break;
                case 3:
                    header.CcGas3O2Percent = gasMix.o2.ToIntPercent();
                    header.CcGas3HePercent = gasMix.he.ToIntPercent();
                    break;
                case 4:
                    header.CcGas4O2Percent = gasMix.o2.ToIntPercent();
                    header.CcGas4HePercent = gasMix.he.ToIntPercent();
                    break;
                default:
                    break;
            }
        }
    }
}
