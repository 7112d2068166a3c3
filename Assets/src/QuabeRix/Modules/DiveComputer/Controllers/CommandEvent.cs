/*
 * Names the command steps of a dive computer session as string constants and maps each one to the
 * text shown to the user while it runs. Each of the 17 constants has an entry, some read from I2
 * localization and the rest fixed English strings.
 */
using System.Collections.Generic;
using I2.Loc;

namespace QuabeRix.Modules.DiveComputer.Controllers
{  
    public static class CommandEvent
    {
        public const string DOWNLOAD_LOG = "DOWNLOAD_LOG";
        public const string DOWNLOAD_DIAG_LOG = "DOWNLOAD_DIAG_LOG";
        public const string DOWNLOAD_LOGS_COMPLETE = "DOWNLOAD_LOGS_COMPLETE";
        public const string DOWNLOAD_DIAG_LOGS_COMPLETE = "DOWNLOAD_DIAG_LOGS_COMPLETE";
        public const string DOWNLOAD_DIVE_COMPUTER_MANIFEST = "DOWNLOAD_DIVE_COMPUTER_MANIFEST";
        /// <summary>
        /// The stored value is the constant's string, not its name, so lookups and comparisons see
        /// DOWNLOAD_STARTUP_TEXT; UPLOAD_FIRMWARE, UPLOAD_STARTUP_IMAGE and UNLOCK_CODE likewise
        /// differ from their names.
        /// </summary>
        public const string UPLOAD_STARTUP_TEXT = "DOWNLOAD_STARTUP_TEXT";
        public const string REVERT_STARTUP_IMAGE = "REVERT_STARTUP_IMAGE";
        public const string ENABLE_AI = "ENABLE_AI";
        public const string QUEUE_DOWNLOADS = "QUEUE_DOWNLOADS";
        public const string UNLOCK_CODE = "UNLOCK_CODES"; 
        public const string GET_UNLOCKED_FEATURES = "GET_UNLOCKED_FEATURES";
        public const string CLEAR = "CLEAR";
        public const string UPLOAD_FIRMWARE = "DOWNLOAD_FIRMWARE";
        public const string UPLOAD_STARTUP_IMAGE = "DOWNLOAD_STARTUP_IMAGE";
        public const string STORE_DC = "STORE_DC";
        public const string DC_CONFIG = "DC_CONFIG";
        public const string FINALIZE_CONNECTION = "FINALIZE_CONNECTION";

        /// <summary>
        /// Filled by collection-initializer Add calls, so two constants sharing a value would throw
        /// when the class initializes. The localized values are read once at that point and stay in
        /// the language active then.
        /// </summary>
        public static readonly Dictionary<string, string> CommandDisplayStrings = new Dictionary<string, string>
        {
            {DOWNLOAD_LOG, ScriptLocalization.dc_bt.download_dives},
            {UPLOAD_FIRMWARE, ScriptLocalization.update_firmware},
            {UPLOAD_STARTUP_TEXT, ScriptLocalization.dc_bt.set_startup_text},
            {REVERT_STARTUP_IMAGE, ScriptLocalization.dc_bt.revert_image},
            {UPLOAD_STARTUP_IMAGE, ScriptLocalization.dc_bt.set_startup_image},
            {ENABLE_AI, ScriptLocalization.dc_bt.enable_ai},
            {DOWNLOAD_DIVE_COMPUTER_MANIFEST , ScriptLocalization.dc_bt.initializing_sync_string },
            {DOWNLOAD_LOGS_COMPLETE , ScriptLocalization.common.download_complete },
            {DOWNLOAD_DIAG_LOGS_COMPLETE, ScriptLocalization.common.download_complete},
            {DOWNLOAD_DIAG_LOG,ScriptLocalization.support.downloading_diagnostics},
            {QUEUE_DOWNLOADS, "Checking for new dives"},
            {STORE_DC, "Storing Dive Computer"},
            {DC_CONFIG, "Configuring Dive Computer"},
            {FINALIZE_CONNECTION, "Finalizing Connection"},
            {CLEAR, "Clearing Download Notifications"},
            {UNLOCK_CODE, "Sending Unlock Code" },
            {GET_UNLOCKED_FEATURES, "GettingUnlockedFeatures"}
  
        };
    }
}
