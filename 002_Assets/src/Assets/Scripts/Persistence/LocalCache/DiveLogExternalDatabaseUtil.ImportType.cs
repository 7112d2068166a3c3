namespace Assets.Scripts.Persistence.LocalCache
{
    public static partial class DiveLogExternalDatabaseUtil
    {
        /// <summary>
        /// What an import of another dive log database reads from it.
        /// </summary>
        public enum SWCDBImportDiveLogType
        {
            LogData
        }
    }
}
