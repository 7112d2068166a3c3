using System;
using Assets.Scripts.Persistence;

namespace Assets.Scripts.Sync.SyncV4
{
    /// <summary>
    /// Failure reasons for errors thrown while a sync writes: 11 for a database error, 12 for any
    /// other exception.
    /// </summary>
    public static class CloudSyncFailureReasons
    {
        public const int SQL_ERROR = 11;
        public const int EXCEPTION_ERROR = 12;

        public static SyncFailureReason SQLError(Exception ex)
        {
            return new SyncFailureReason { Code = SQL_ERROR, DeveloperMessage = ex.ToString() };
        }

        public static SyncFailureReason ExceptionError(Exception ex)
        {
            return new SyncFailureReason { Code = EXCEPTION_ERROR, DeveloperMessage = ex.ToString() };
        }
    }
}
