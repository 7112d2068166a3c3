/*
 * Enumerates the pump states a dive log sample can report, numbered zero to three.
 */
namespace Assets.QuabeRix.Modules.OEMs.Albevia.DiveLogSamples.Models
{
    public enum AlbeviaPumpStatus
    {
        PUMPING = 0,
        PURGING = 1,
        DROPOUT = 2,
        NONE = 3
    }
}
