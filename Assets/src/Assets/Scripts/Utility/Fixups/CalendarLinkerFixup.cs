using System;
using System.Globalization;
using UnityEngine;

namespace Assets.Scripts.Utility.Fixups
{
    /// <summary>
    /// Creates the culture calendar types so the build keeps them.
    /// </summary>
    public static class CalendarLinkerFixup
    {
        /// <summary>
        /// This is ridiculous, but unity is including a linked calendar library that has a couple classes missing.
        /// If I use the linker flags to include them, it crashes because CurrentDir isn't set correctly. If I set the CurrentDir
        /// the linker flags don't matter and the game just refuses to open at all. 
        /// </summary>
        public static void InitCalendarCrashFix()
        {
            try
            {
                // The current directory can never equal this text, so the constructors never run,
                // but their references still keep the types in the build.
                if (Environment.CurrentDirectory == "_never_POSSIBLE_")
                {
                    new ChineseLunisolarCalendar();
                    new HebrewCalendar();
                    new HijriCalendar();
                    new JapaneseCalendar();
                    new JapaneseLunisolarCalendar();
                    new KoreanCalendar();
                    new KoreanLunisolarCalendar();
                    new PersianCalendar();
                    new TaiwanCalendar();
                    new TaiwanLunisolarCalendar();
                    new ThaiBuddhistCalendar();
                    new UmAlQuraCalendar();
                }
            } 
            catch (Exception e)
            {
                Debug.LogWarning($"CalendarLinkerFixup Error: [{e}]");
            }
        }
    }
}
