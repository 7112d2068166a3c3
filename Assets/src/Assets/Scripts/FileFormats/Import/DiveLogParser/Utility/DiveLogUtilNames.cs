namespace Assets.Scripts.FileFormats.Import.DiveLogParser.Utility
{
    /// <summary>
    /// DiveLogUtil's localized tank, gas time and SAC messages, under the name newer callers use.
    /// </summary>
    public class DiveLogParserLocalizedUtil : DiveLogUtil
    {
    }

    /// <summary>
    /// DiveLogUtil's byte and text helpers, under the name newer callers use.
    /// </summary>
    public class DiveLogByteUtil : DiveLogUtil
    {
        /// <summary>
        /// The transmitter's own name when it is on and named, else its tank's localized default title.
        /// </summary>
        public static string GetDisplayableTankTitle(Assets.Scripts.DiveLogs.Utils.Gases.Models.DiveTransmitterModel diveTransmitter)
        {
            return GetTankTitleText(I2.Loc.LocalizationManager.GetTranslation(diveTransmitter.DefaultScriptTerm), diveTransmitter.Name, diveTransmitter.IsOn);
        }
    }
}
