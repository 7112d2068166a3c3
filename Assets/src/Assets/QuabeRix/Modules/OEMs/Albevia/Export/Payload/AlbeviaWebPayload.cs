/*
 * Plain data classes serialized field by field into the upload JSON, so the field names are the
 * JSON keys. The assembler fills the per-sample arrays in sample order, and options carries the
 * dive's bladder, weight, water and wetsuit settings.
 */
namespace Assets.QuabeRix.Modules.OEMs.Albevia.Export.Payload
{
    public class AlbeviaWebPayload
    {
        public string diveComputerId;
        public string diveComputerType;
        public int startTime;
        public int interval;
        public string diveId;
        public string userId;
        public string userName;

        public float[] depthValuesMeter;
        public float[] pressureValuesBar;
        public float[] waterTemperatureCelsius;
        public float[] zeroEvents;
        public string[] eventsDiagnostic;

        public AlbeviaPayloadOptions options;
    }

    public class AlbeviaPayloadOptions
    {
        public float bladderVolume;
        public float additionalWeight;
        public float bodyWeight;
        public string waterType;
        public float wetsuitBuoyancy;
        public string wetsuitSize;
        public int? wetsuitThickness;
        public string wetsuitType;
    }
}
