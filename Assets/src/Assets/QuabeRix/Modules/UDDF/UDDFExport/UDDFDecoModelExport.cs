/*
 * Builds the deco-model and table-generation parts of a UDDF export from one dive log's header.
 * GetDecoModelForSingleDive picks the model element from the header's DecoModel value. Both it and
 * GetTableGeneration take their model ID from GetDecoModelID, so for the same log the model
 * element's id and the calculated profile's decomodel reference are the same string.
 */
using DiveLogModels;
using ExtendedCoreParserUtilities;
using uddf_3_2_3;

namespace Assets.QuabeRix.Modules.UDDF.UDDFExport
{
    public static class UDDFDecoModelExport
    {
        public static uddfDecomodel GetDecoModelForSingleDive(DiveLog diveLog)
        {
            uddfDecomodel decoModel = new uddfDecomodel();
            // At most one of the buehlmann or vpm members is filled. For Bruce or any unlisted
            // value, the returned object has neither set, but it is still a new, non-null
            // instance.
            switch (diveLog.DiveLogHeader.DecoModel)
            {
                // Both Specified flags are set to true, so the XML serializer writes the low and
                // high gradient factors even when their values are zero.
                case (int)ExtendedDecoModel.Buhlmann:
                    var buehlmann = new buehlmannType
                    {
                        id = GetDecoModelID(diveLog),
                        gradientfactorhighSpecified = true,
                        gradientfactorhigh = diveLog.DiveLogHeader.GradientFactorHigh,
                        gradientfactorlowSpecified = true,
                        gradientfactorlow = diveLog.DiveLogHeader.GradientFactorLow
                    };
                    decoModel.buehlmann = buehlmann;
                    break;
                // VPM and VPM_Plus both produce a vpm element that carries only an ID.
                case (int)ExtendedDecoModel.VPM:
                case (int)ExtendedDecoModel.VPM_Plus:
                    var vpm = new vpmType
                    {
                        id = GetDecoModelID(diveLog) 
                    };
                    decoModel.vpm = vpm;
                    break;
                case (int)ExtendedDecoModel.Bruce:
                    break;
                default: break;
            }

            return decoModel;
        }

        public static string GetDecoModelID(DiveLog diveLog)
        {
            // The ID text comes from the import utilities' mapping of the header's numeric
            // DecoModel value.
            return Assets.QuabeRix.Modules.UDDF.UDDFImport.ImportUtils.UDDFDecoModelImportData.DecoModelToUDDFString(diveLog.DiveLogHeader.DecoModel);
        }

        public static tablegeneration GetTableGeneration(DiveLog diveLog)
        {
            tablegeneration tableGen = new tablegeneration();
            tableGen.calculateprofile = new baseCalculationType[]
            {
                new baseCalculationType
                {
                    // The id is "profile_" followed by the dive's ID. decomodel points at the same
                    // string the deco-model element uses. density takes the header's Salinity and
                    // is flagged as specified, so it is always written.
                    id = "profile_" + DiveLogSerialNumberUtil.GetDiveID(diveLog),
                    decomodel = GetDecoModelID(diveLog),
                    density = diveLog.DiveLogHeader.Salinity,
                    densitySpecified = true
                }
            };
            return tableGen;
        }
    }
}
