using I2.Loc;

namespace Assets.Scripts.UI.GUI.LanguageSource
{
    /// <summary>
    /// Friendly text for a dive computer error: the codes the panels handle apart (4 Bluetooth off,
    /// 404 no connection) get their localized text, any other keeps the device's own message.
    /// </summary>
    public static class LanguageBTErrorMessageFriendly
    {
        public static string GetErrorMessage(int errorCode, string errorMessage)
        {
            switch (errorCode)
            {
                case 4: return ScriptLocalization.dc_bt.bluetooth_not_enabled_error;
                case 404: return ScriptLocalization.dc_bt.unable_to_connect_error;
                default: return GetErrorMessage(errorMessage);
            }
        }

        public static string GetErrorMessage(string errorMessage)
        {
            return string.IsNullOrEmpty(errorMessage) ? ScriptLocalization.dc_bt.error_reconnect : errorMessage;
        }

        public static string GetShortErrorMessage(int errorCode, string errorMessage)
        {
            return GetErrorMessage(errorCode, errorMessage).Split('\n')[0].Trim();
        }
    }
}
