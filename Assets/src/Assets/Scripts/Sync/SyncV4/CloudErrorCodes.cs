/*
 * Maps cloud sync error codes to localized messages for display; the table holds one entry, which
 * pairs the token-mismatch code with its localized text.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Sync.SyncV4
{
    public class CloudErrorCodes
    {
        #region error codes

        public const int TOKEN_MISMATCH_CODE = 102;

        #endregion

        public static readonly Dictionary<int, string> ErrorCodeMessages = new Dictionary<int, string>
        {
            {TOKEN_MISMATCH_CODE, I2.Loc.ScriptLocalization.sync.error_sync_token_mismatch}
        };
    }
}
