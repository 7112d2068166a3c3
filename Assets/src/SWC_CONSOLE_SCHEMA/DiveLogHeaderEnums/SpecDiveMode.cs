namespace SWC_CONSOLE_SCHEMA.DiveLogHeaderEnums
{
    /// <summary>
    /// Dive log header display modes that have no gas switches (ModeCategorizer groups 5 with CC).
    /// </summary>
    public static class SpecDiveMode
    {
        public enum DisplayModeEnum
        {
            DISPLAY_MODE_BAILOUT = 5,
            DISPLAY_MODE_ERDDEMO = 8
        }
    }
}
