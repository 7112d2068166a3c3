/*
 * Carries values gathered from the UDDF document's referenced sections alongside a dive during
 * import. UDDFDiveLogImporter reads the diveComputer notes for the product number and EndCNS for
 * the footer's CNS percent.
 */
using System.Collections.Generic;
using uddf_3_2_3;

namespace Assets.QuabeRix.Modules.UDDF.UDDFImport.UDDFReferencedDiveData
{
    public class ReferencedUDDFDiveData
    {
        public equipmentPieceType diveComputer;
        public rebreatherType[] Rebreathers;
        public buehlmannType BuehlmannDecoModel;
        public vpmType VpmDecoModel;
        public float LastStopDepth;
        public float LowestTemperature;
        public Dictionary<string, mixType> GasMixes;
        public tankType[] Tanks;
        public tankdataType[] tankData;
        public divemodeType DiveMode;
        public int SampleRateSeconds;
        public float StartCNS;
        public float EndCNS;
    }
}
