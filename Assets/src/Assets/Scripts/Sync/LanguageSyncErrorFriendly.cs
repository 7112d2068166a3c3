/*
 * Maps numeric sync error codes to stored display strings, falling back to the caller's own
 * message for codes it does not know.
 */
using System.Collections.Generic;
using I2.Loc;

namespace Assets.Scripts.Sync
{
    public class LanguageSyncErrorFriendly
    {
        public static Dictionary<int, string> ErrorCodeDict = new()
        {
            {0, "Success"},
            {6003, "Welcome to the Tordefen app! Lets get started!"}, 
            {103, "dc_bt/info_sync_error_103"}, 
            {1, "file/contact_server_error"}, 
            {3021, "file/contact_server_error"},
        };

        public static string GetErrorMessage(int errorCode, string errorMsg)
        {
            // Unknown codes return errorMsg unchanged; for example, code 0 returns Success
            // whatever message is passed in.
            if (!ErrorCodeDict.ContainsKey( errorCode ) )
                return errorMsg;
            return ErrorCodeDict[errorCode];
        }
    }
}
