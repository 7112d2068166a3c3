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

        /// <summary>
        /// The term of the message shown for a failure code: the cloud's own message where it has one, else the server error.
        /// </summary>
        public static string GetUserMessage(int code)
        {
            return code == CloudErrorCodes.TOKEN_MISMATCH_CODE ? I2.Loc.ScriptTerms.sync.error_sync_token_mismatch : I2.Loc.ScriptTerms.sync.server_error;
        }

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
