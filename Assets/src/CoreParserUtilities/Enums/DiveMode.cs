namespace CoreParserUtilities.Enums
{
    /// <summary>
    /// Values of a dive log header's Mode and DisplayMode.
    /// </summary>
    public static class DiveMode
    {
        public const int CC = 0;
        public const int CCR = CC;
        public const int OC_Tec = 1;
        public const int Gauge = 2;
        public const int PPO2_Display = 3;
        public const int SC = 4;
        public const int SCR = SC;
        public const int BO = 5;
        public const int OC = 6;
        public const int Freedive = 7;
        public const int Albevia = 12;
    }
}
