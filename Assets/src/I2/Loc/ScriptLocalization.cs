/*
 * Every translated text is exposed as a static read-only property whose getter passes one fixed
 * key to LocalizationManager.GetTranslation and returns whatever comes back. The nested static
 * classes only group properties, and each one's name is repeated as the category part of its keys
 * before the slash. A property is reached through its class path, such as
 * ScriptLocalization.dc_bt.connected. Nothing here keeps state or caches results, and nothing
 * checks that a key exists. A misspelt key string still compiles, and the outcome then depends on
 * what GetTranslation does with a key it does not know.
 */
namespace I2.Loc
{
    /// <summary>
    /// Each property reads its text at the moment it is accessed, so it always follows the language
    /// currently set in LocalizationManager. A caller that stores the returned string keeps the old
    /// language after a switch, and has to read the property again to pick up the new one.
    /// </summary>
    static public class ScriptLocalization
    {
        /// <summary>
        /// Entries directly under ScriptLocalization use keys with no category prefix. Entries in
        /// the nested classes below use the nested class name followed by "/" as the prefix. Moving
        /// an entry between classes therefore changes the key it looks up.
        /// </summary>
        static public string clmn_name_computer_model { get { return LocalizationManager.GetTranslation("clmn_name_computer_model"); } }
        /// <summary>
        /// The clmn_name_ entries share that prefix in their keys. dive_stats/date_time is a
        /// different key with the same ending and reads its own text.
        /// </summary>
        static public string clmn_name_date_time { get { return LocalizationManager.GetTranslation("clmn_name_date_time"); } }
        /// <summary>
        /// Separate from dive_computer/depth and dive_details/max_depth. Each of the three keys is
        /// looked up on its own.
        /// </summary>
        static public string clmn_name_depth { get { return LocalizationManager.GetTranslation("clmn_name_depth"); } }
        /// <summary>
        /// dive_details/dive_number and dive_list/dive_number_hash are different keys. Changing
        /// their text does not affect this column name.
        /// </summary>
        static public string clmn_name_dive_number { get { return LocalizationManager.GetTranslation("clmn_name_dive_number"); } }
        /// <summary>
        /// Has the same ending as dive_details/dive_length, but that key carries a prefix, so the
        /// two are separate terms.
        /// </summary>
        static public string clmn_name_dive_length { get { return LocalizationManager.GetTranslation("clmn_name_dive_length"); } }
        /// <summary>
        /// dive_list/dive_type is a different key with the same tail. This one has no category
        /// part.
        /// </summary>
        static public string clmn_name_dive_type { get { return LocalizationManager.GetTranslation("clmn_name_dive_type"); } }
        /// <summary>
        /// dive_details/location and gps/locations are separate keys. Only the key string in this
        /// getter decides which term is read.
        /// </summary>
        static public string clmn_name_location { get { return LocalizationManager.GetTranslation("clmn_name_location"); } }
        /// <summary>
        /// Not the same key as dive_details/serial_number or dc_bt/f_serial_0, even though all
        /// three are named after a serial.
        /// </summary>
        static public string clmn_name_serial { get { return LocalizationManager.GetTranslation("clmn_name_serial"); } }
        /// <summary>
        /// Distinct from dive_details/site and gps/dive_site. All three are looked up separately.
        /// </summary>
        static public string clmn_name_site { get { return LocalizationManager.GetTranslation("clmn_name_site"); } }
        /// <summary>
        /// Like the other entries at this level, the key is the bare property name with no category
        /// prefix.
        /// </summary>
        static public string missing_devices { get { return LocalizationManager.GetTranslation("missing_devices"); } }
        /// <summary>
        /// other_1, other_2 and other_3 are three fixed keys, and the digit is part of each key,
        /// not an argument. dive_details/other is a fourth, unrelated key.
        /// </summary>
        static public string other_1 { get { return LocalizationManager.GetTranslation("other_1"); } }
        static public string other_2 { get { return LocalizationManager.GetTranslation("other_2"); } }
        static public string other_3 { get { return LocalizationManager.GetTranslation("other_3"); } }
        /// <summary>
        /// settings/auto_rotation is a separate term. This key has no prefix.
        /// </summary>
        static public string rotation { get { return LocalizationManager.GetTranslation("rotation"); } }
        static public string scale { get { return LocalizationManager.GetTranslation("scale"); } }
        /// <summary>
        /// A different key from dc_bt/toggle_all. Each returns its own stored text.
        /// </summary>
        static public string select_all { get { return LocalizationManager.GetTranslation("select_all"); } }
        /// <summary>
        /// graph/graph_displaytype_standard is a separate key. This bare key is looked up on its
        /// own.
        /// </summary>
        static public string standard { get { return LocalizationManager.GetTranslation("standard"); } }
        /// <summary>
        /// dc_bt/firmware_update and dc_bt/install_firmware_update are differently spelled keys in
        /// another category. None of them falls back to this one.
        /// </summary>
        static public string update_firmware { get { return LocalizationManager.GetTranslation("update_firmware"); } }
        /// <summary>
        /// common/version is a separate key. This one is read without a prefix.
        /// </summary>
        static public string version_unrecognized { get { return LocalizationManager.GetTranslation("version_unrecognized"); } }
        /// <summary>
        /// Every key in this class starts with "common/". A new entry added here needs that prefix
        /// in its key, or it reads a different term.
        /// </summary>
        public static class common
        {
            /// <summary>
            /// dc_bt/about_dc_panel is a different key under another prefix.
            /// </summary>
            static public string about { get { return LocalizationManager.GetTranslation("common/about"); } }
            /// <summary>
            /// accept, confirm, ok and proceed are four separate keys in this class, each with its
            /// own text.
            /// </summary>
            static public string accept { get { return LocalizationManager.GetTranslation("common/accept"); } }
            static public string advanced { get { return LocalizationManager.GetTranslation("common/advanced"); } }
            /// <summary>
            /// advanced and advanced_options are two keys. Neither is built from the other at run
            /// time.
            /// </summary>
            static public string advanced_options { get { return LocalizationManager.GetTranslation("common/advanced_options"); } }
            /// <summary>
            /// alert and warning are separate keys with separately stored texts.
            /// </summary>
            static public string alert { get { return LocalizationManager.GetTranslation("common/alert"); } }
            static public string apply { get { return LocalizationManager.GetTranslation("common/apply"); } }
            static public string are_you_sure { get { return LocalizationManager.GetTranslation("common/are_you_sure"); } }
            /// <summary>
            /// One of four abbreviation keys in this class, along with maximum_abbreviation,
            /// minimum_abbreviation and number_abbreviation. dive_details/average is a separate,
            /// unabbreviated key.
            /// </summary>
            static public string average_abbreviation { get { return LocalizationManager.GetTranslation("common/average_abbreviation"); } }
            static public string back { get { return LocalizationManager.GetTranslation("common/back"); } }
            static public string button { get { return LocalizationManager.GetTranslation("common/button"); } }
            /// <summary>
            /// profile/resend_verification_cancel is a different key. Changing this text leaves
            /// that one unchanged.
            /// </summary>
            static public string cancel { get { return LocalizationManager.GetTranslation("common/cancel"); } }
            /// <summary>
            /// support/clear_app_settings is a separate key under another prefix.
            /// </summary>
            static public string clear_cache { get { return LocalizationManager.GetTranslation("common/clear_cache"); } }
            /// <summary>
            /// close, closed and closing are three independent keys. No one of them is derived from
            /// another.
            /// </summary>
            static public string close { get { return LocalizationManager.GetTranslation("common/close"); } }
            static public string closed { get { return LocalizationManager.GetTranslation("common/closed"); } }
            static public string closing { get { return LocalizationManager.GetTranslation("common/closing"); } }
            /// <summary>
            /// The bare "cloud" term here is separate from profile/cloud_dive_logs and
            /// updates/cloud_update.
            /// </summary>
            static public string cloud { get { return LocalizationManager.GetTranslation("common/cloud"); } }
            /// <summary>
            /// settings/select_language_string is a different key, and each is looked up under its
            /// own prefix.
            /// </summary>
            static public string computer_language { get { return LocalizationManager.GetTranslation("common/computer_language"); } }
            static public string confirm { get { return LocalizationManager.GetTranslation("common/confirm"); } }
            /// <summary>
            /// dc_bt/trouble_connecting is a separate term in another category.
            /// </summary>
            static public string connection_issues { get { return LocalizationManager.GetTranslation("common/connection_issues"); } }
            /// <summary>
            /// The property name and its key are identical, including the year. Renaming either one
            /// alone breaks the match with the other.
            /// </summary>
            static public string copyright_2021_shearwater_research { get { return LocalizationManager.GetTranslation("common/copyright_2021_shearwater_research"); } }
            static public string country { get { return LocalizationManager.GetTranslation("common/country"); } }
            static public string custom { get { return LocalizationManager.GetTranslation("common/custom"); } }
            static public string customize { get { return LocalizationManager.GetTranslation("common/customize"); } }
            /// <summary>
            /// settings/date_format and dive_details/change_date are distinct keys.
            /// </summary>
            static public string date { get { return LocalizationManager.GetTranslation("common/date"); } }
            static public string delete { get { return LocalizationManager.GetTranslation("common/delete"); } }
            /// <summary>
            /// file/delete_selected_dive_logs is another key with a similar name, under the file/
            /// prefix.
            /// </summary>
            static public string delete_selected { get { return LocalizationManager.GetTranslation("common/delete_selected"); } }
            /// <summary>
            /// Its counterpart settings/enabled lives in another class, with a different prefix.
            /// </summary>
            static public string disabled { get { return LocalizationManager.GetTranslation("common/disabled"); } }
            /// <summary>
            /// dc_bt/dc_disconnected and dc_bt/dc_will_disconnect are separate keys under dc_bt/.
            /// </summary>
            static public string disconnected { get { return LocalizationManager.GetTranslation("common/disconnected"); } }
            static public string disconnecting { get { return LocalizationManager.GetTranslation("common/disconnecting"); } }
            /// <summary>
            /// download and download_complete are two keys, and neither is derived from the other.
            /// </summary>
            static public string download { get { return LocalizationManager.GetTranslation("common/download"); } }
            static public string download_complete { get { return LocalizationManager.GetTranslation("common/download_complete"); } }
            static public string duration { get { return LocalizationManager.GetTranslation("common/duration"); } }
            static public string edit { get { return LocalizationManager.GetTranslation("common/edit"); } }
            /// <summary>
            /// profile/recovery_email is a different key under the profile/ prefix.
            /// </summary>
            static public string email { get { return LocalizationManager.GetTranslation("common/email"); } }
            /// <summary>
            /// error and f_error_0 are separate keys. The f_ one carries a digit suffix in its key.
            /// </summary>
            static public string error { get { return LocalizationManager.GetTranslation("common/error"); } }
            /// <summary>
            /// This is a separate key from f_error_code_0_1 below. They return separately stored
            /// texts.
            /// </summary>
            static public string error_code_string { get { return LocalizationManager.GetTranslation("common/error_code_string"); } }
            /// <summary>
            /// exit and quit are two separate keys in this class.
            /// </summary>
            static public string exit { get { return LocalizationManager.GetTranslation("common/exit"); } }
            /// <summary>
            /// Names starting with f_ carry digit suffixes such as _0_1. The digits are part of the
            /// key and must be copied exactly, in both the key string and any new entry's key.
            /// </summary>
            static public string f_downloading_0_1 { get { return LocalizationManager.GetTranslation("common/f_downloading_0_1"); } }
            static public string f_error_0 { get { return LocalizationManager.GetTranslation("common/f_error_0"); } }
            static public string f_error_code_0_1 { get { return LocalizationManager.GetTranslation("common/f_error_code_0_1"); } }
            /// <summary>
            /// The digits here begin at 1, unlike the other f_ entries. They belong to the key
            /// string as written, so a "tidier" _0_1 would look up a term that is not the one named
            /// here.
            /// </summary>
            static public string f_progress_1_2 { get { return LocalizationManager.GetTranslation("common/f_progress_1_2"); } }
            static public string general { get { return LocalizationManager.GetTranslation("common/general"); } }
            /// <summary>
            /// The graph_panel_ part matches several keys in the graph class, but this key sits
            /// under common/ and is read with that prefix.
            /// </summary>
            static public string graph_panel_none { get { return LocalizationManager.GetTranslation("common/graph_panel_none"); } }
            /// <summary>
            /// Separate from the troubleshooting key in this class and from the support/ keys.
            /// </summary>
            static public string help { get { return LocalizationManager.GetTranslation("common/help"); } }
            static public string info_technical_information { get { return LocalizationManager.GetTranslation("common/info_technical_information"); } }
            /// <summary>
            /// "continue" is a C# keyword and cannot be a property name. The l_ prefix is part of
            /// both the property name and the key, so the key is "common/l_continue", not
            /// "common/continue".
            /// </summary>
            static public string l_continue { get { return LocalizationManager.GetTranslation("common/l_continue"); } }
            /// <summary>
            /// Separate from download_complete and file/import_complete. Each is its own term.
            /// </summary>
            static public string label_complete { get { return LocalizationManager.GetTranslation("common/label_complete"); } }
            /// <summary>
            /// label_exporting and label_importing are separate from file/f_importing_0 and
            /// file/importing_dives.
            /// </summary>
            static public string label_exporting { get { return LocalizationManager.GetTranslation("common/label_exporting"); } }
            static public string label_importing { get { return LocalizationManager.GetTranslation("common/label_importing"); } }
            /// <summary>
            /// settings/bluetooth_mode_legacy is a separate key with a similar ending.
            /// </summary>
            static public string legacy { get { return LocalizationManager.GetTranslation("common/legacy"); } }
            /// <summary>
            /// loading and please_wait are two keys, and file/loading_cloud_dives is a third.
            /// </summary>
            static public string loading { get { return LocalizationManager.GetTranslation("common/loading"); } }
            /// <summary>
            /// maximum_abbreviation and minimum_abbreviation form a pair of separate keys.
            /// </summary>
            static public string maximum_abbreviation { get { return LocalizationManager.GetTranslation("common/maximum_abbreviation"); } }
            static public string minimum_abbreviation { get { return LocalizationManager.GetTranslation("common/minimum_abbreviation"); } }
            /// <summary>
            /// The top-level clmn_name_computer_model is a different key without a prefix.
            /// </summary>
            static public string model { get { return LocalizationManager.GetTranslation("common/model"); } }
            static public string more_info { get { return LocalizationManager.GetTranslation("common/more_info"); } }
            /// <summary>
            /// dc_bt/dc_name and dive_computer/dc_name are different keys from this bare name term.
            /// </summary>
            static public string name { get { return LocalizationManager.GetTranslation("common/name"); } }
            /// <summary>
            /// next and back are separate keys, as are no and yes, and off and on below.
            /// </summary>
            static public string next { get { return LocalizationManager.GetTranslation("common/next"); } }
            static public string no { get { return LocalizationManager.GetTranslation("common/no"); } }
            static public string none { get { return LocalizationManager.GetTranslation("common/none"); } }
            /// <summary>
            /// number and number_abbreviation are two keys in this class.
            /// </summary>
            static public string number { get { return LocalizationManager.GetTranslation("common/number"); } }
            static public string number_abbreviation { get { return LocalizationManager.GetTranslation("common/number_abbreviation"); } }
            static public string off { get { return LocalizationManager.GetTranslation("common/off"); } }
            static public string ok { get { return LocalizationManager.GetTranslation("common/ok"); } }
            static public string on { get { return LocalizationManager.GetTranslation("common/on"); } }
            static public string options { get { return LocalizationManager.GetTranslation("common/options"); } }
            /// <summary>
            /// Separate from the sync status_local_pending and status_remote_pending keys.
            /// </summary>
            static public string pending { get { return LocalizationManager.GetTranslation("common/pending"); } }
            static public string please_wait { get { return LocalizationManager.GetTranslation("common/please_wait"); } }
            static public string proceed { get { return LocalizationManager.GetTranslation("common/proceed"); } }
            static public string quit { get { return LocalizationManager.GetTranslation("common/quit"); } }
            static public string remaining { get { return LocalizationManager.GetTranslation("common/remaining"); } }
            /// <summary>
            /// profile/repair_sync_metadata is a different, longer key.
            /// </summary>
            static public string repair { get { return LocalizationManager.GetTranslation("common/repair"); } }
            /// <summary>
            /// restart, restart_app and restart_the_app_and_try_again are three keys here.
            /// dc_bt/dc_restart_the_app is a fourth key elsewhere.
            /// </summary>
            static public string restart { get { return LocalizationManager.GetTranslation("common/restart"); } }
            static public string restart_app { get { return LocalizationManager.GetTranslation("common/restart_app"); } }
            static public string restart_the_app_and_try_again { get { return LocalizationManager.GetTranslation("common/restart_the_app_and_try_again"); } }
            /// <summary>
            /// gps/search_options is a separate key in the gps class.
            /// </summary>
            static public string search { get { return LocalizationManager.GetTranslation("common/search"); } }
            static public string selected { get { return LocalizationManager.GetTranslation("common/selected"); } }
            static public string stopped { get { return LocalizationManager.GetTranslation("common/stopped"); } }
            static public string success { get { return LocalizationManager.GetTranslation("common/success"); } }
            /// <summary>
            /// settings/time_format and dive_details/start_time are other keys with time in the
            /// name.
            /// </summary>
            static public string time { get { return LocalizationManager.GetTranslation("common/time"); } }
            /// <summary>
            /// The _string ending is part of the key text.
            /// </summary>
            static public string transfer_in_progress_string { get { return LocalizationManager.GetTranslation("common/transfer_in_progress_string"); } }
            static public string troubleshooting { get { return LocalizationManager.GetTranslation("common/troubleshooting"); } }
            /// <summary>
            /// update_detected, update_failed and update_now are three independent keys.
            /// </summary>
            static public string update_detected { get { return LocalizationManager.GetTranslation("common/update_detected"); } }
            static public string update_failed { get { return LocalizationManager.GetTranslation("common/update_failed"); } }
            static public string update_now { get { return LocalizationManager.GetTranslation("common/update_now"); } }
            /// <summary>
            /// version_unrecognized at the top level is a different key without the common/ prefix.
            /// </summary>
            static public string version { get { return LocalizationManager.GetTranslation("common/version"); } }
            static public string warning { get { return LocalizationManager.GetTranslation("common/warning"); } }
            static public string yes { get { return LocalizationManager.GetTranslation("common/yes"); } }
        }
        /// <summary>
        /// Every key in this class starts with "datetime_numbers/".
        /// </summary>
        public static class datetime_numbers
        {
            /// <summary>
            /// The singular ago_ keys and the f_ago_ keys further down are distinct terms. Each one
            /// returns its own stored text.
            /// </summary>
            static public string ago_day { get { return LocalizationManager.GetTranslation("datetime_numbers/ago_day"); } }
            /// <summary>
            /// The unit names in the ago_ keys are part of each key. No number is passed to the
            /// lookup.
            /// </summary>
            static public string ago_hour { get { return LocalizationManager.GetTranslation("datetime_numbers/ago_hour"); } }
            static public string ago_minute { get { return LocalizationManager.GetTranslation("datetime_numbers/ago_minute"); } }
            static public string ago_month { get { return LocalizationManager.GetTranslation("datetime_numbers/ago_month"); } }
            /// <summary>
            /// This key ends in "seconds", while its neighbours use singular unit names. The key
            /// string must stay exactly as written.
            /// </summary>
            static public string ago_seconds { get { return LocalizationManager.GetTranslation("datetime_numbers/ago_seconds"); } }
            /// <summary>
            /// ago_week and ago_year follow the same pattern as ago_day. Each is a separate key.
            /// </summary>
            static public string ago_week { get { return LocalizationManager.GetTranslation("datetime_numbers/ago_week"); } }
            static public string ago_year { get { return LocalizationManager.GetTranslation("datetime_numbers/ago_year"); } }
            /// <summary>
            /// The f_ago_ keys cover days, hours, minutes, months, weeks and years. There is no
            /// f_ago_seconds key in this class.
            /// </summary>
            static public string f_ago_days { get { return LocalizationManager.GetTranslation("datetime_numbers/f_ago_days"); } }
            static public string f_ago_hours { get { return LocalizationManager.GetTranslation("datetime_numbers/f_ago_hours"); } }
            static public string f_ago_minutes { get { return LocalizationManager.GetTranslation("datetime_numbers/f_ago_minutes"); } }
            static public string f_ago_months { get { return LocalizationManager.GetTranslation("datetime_numbers/f_ago_months"); } }
            static public string f_ago_weeks { get { return LocalizationManager.GetTranslation("datetime_numbers/f_ago_weeks"); } }
            /// <summary>
            /// f_ago_years is the last key in this class. Adding a seconds variant would need a new
            /// key string.
            /// </summary>
            static public string f_ago_years { get { return LocalizationManager.GetTranslation("datetime_numbers/f_ago_years"); } }
        }
        /// <summary>
        /// Every key in this class starts with "dc_bt/".
        /// </summary>
        public static class dc_bt
        {
            /// <summary>
            /// dc_about_dc_panel_list is a separate key with a longer name.
            /// </summary>
            static public string about_dc_panel { get { return LocalizationManager.GetTranslation("dc_bt/about_dc_panel"); } }
            /// <summary>
            /// add_dc, remove_dc and forget_computer are three separate keys.
            /// </summary>
            static public string add_dc { get { return LocalizationManager.GetTranslation("dc_bt/add_dc"); } }
            /// <summary>
            /// enable_ai, f_ai_could_not_be_enabled_alert_0 and dive_details/ai_enabled are other
            /// keys with ai in the name.
            /// </summary>
            static public string ai_enabled_successfully { get { return LocalizationManager.GetTranslation("dc_bt/ai_enabled_successfully"); } }
            /// <summary>
            /// auto_connect and auto_connect_is_on are two keys, and neither is derived from the
            /// other.
            /// </summary>
            static public string auto_connect { get { return LocalizationManager.GetTranslation("dc_bt/auto_connect"); } }
            static public string auto_connect_is_on { get { return LocalizationManager.GetTranslation("dc_bt/auto_connect_is_on"); } }
            /// <summary>
            /// Separate from settings/dc_download_default, which lives under another prefix.
            /// </summary>
            static public string auto_log_download { get { return LocalizationManager.GetTranslation("dc_bt/auto_log_download"); } }
            static public string battery { get { return LocalizationManager.GetTranslation("dc_bt/battery"); } }
            /// <summary>
            /// bluetooth and bluetooth_le are separate keys, and so is
            /// settings/bluetooth_mode_dive_computer.
            /// </summary>
            static public string bluetooth { get { return LocalizationManager.GetTranslation("dc_bt/bluetooth"); } }
            static public string bluetooth_has_been_restarted { get { return LocalizationManager.GetTranslation("dc_bt/bluetooth_has_been_restarted"); } }
            /// <summary>
            /// Distinct from bluetooth_not_enabled_error, trouble_enable_bluetooth and
            /// turn_bluetooth_on_mobile. Each reads its own text.
            /// </summary>
            static public string bluetooth_is_turned_off { get { return LocalizationManager.GetTranslation("dc_bt/bluetooth_is_turned_off"); } }
            static public string bluetooth_le { get { return LocalizationManager.GetTranslation("dc_bt/bluetooth_le"); } }
            static public string bluetooth_not_enabled_error { get { return LocalizationManager.GetTranslation("dc_bt/bluetooth_not_enabled_error"); } }
            static public string bluetooth_options { get { return LocalizationManager.GetTranslation("dc_bt/bluetooth_options"); } }
            /// <summary>
            /// bluetooth_scan and scan_for_dc are two different keys.
            /// </summary>
            static public string bluetooth_scan { get { return LocalizationManager.GetTranslation("dc_bt/bluetooth_scan"); } }
            /// <summary>
            /// scan_priority further down is a separate key without the bluetooth_ part.
            /// </summary>
            static public string bluetooth_scan_priority { get { return LocalizationManager.GetTranslation("dc_bt/bluetooth_scan_priority"); } }
            /// <summary>
            /// browse_for_image, set_startup_image and revert_image are three separate keys.
            /// </summary>
            static public string browse_for_image { get { return LocalizationManager.GetTranslation("dc_bt/browse_for_image"); } }
            static public string bt_dual_mode_dc_not_working { get { return LocalizationManager.GetTranslation("dc_bt/bt_dual_mode_dc_not_working"); } }
            /// <summary>
            /// Its failure counterpart, f_command_failed_0, is a separate key with a digit suffix.
            /// </summary>
            static public string command_success { get { return LocalizationManager.GetTranslation("dc_bt/command_success"); } }
            /// <summary>
            /// computer and computer_info are two keys. layout/computer_label is a third, under
            /// another prefix.
            /// </summary>
            static public string computer { get { return LocalizationManager.GetTranslation("dc_bt/computer"); } }
            static public string computer_info { get { return LocalizationManager.GetTranslation("dc_bt/computer_info"); } }
            static public string connect_info_prompt { get { return LocalizationManager.GetTranslation("dc_bt/connect_info_prompt"); } }
            /// <summary>
            /// connected and dc_connected are different keys in the same class.
            /// </summary>
            static public string connected { get { return LocalizationManager.GetTranslation("dc_bt/connected"); } }
            static public string connecting { get { return LocalizationManager.GetTranslation("dc_bt/connecting"); } }
            /// <summary>
            /// Although the name ends in _format, this key has no f_ prefix or digit suffix.
            /// f_connecting_to_0 below is a different key.
            /// </summary>
            static public string connecting_to_dc_format { get { return LocalizationManager.GetTranslation("dc_bt/connecting_to_dc_format"); } }
            static public string could_not_fetch_updates { get { return LocalizationManager.GetTranslation("dc_bt/could_not_fetch_updates"); } }
            static public string custom_fw_click_warning { get { return LocalizationManager.GetTranslation("dc_bt/custom_fw_click_warning"); } }
            static public string customize_startup_text_on_computer { get { return LocalizationManager.GetTranslation("dc_bt/customize_startup_text_on_computer"); } }
            /// <summary>
            /// Distinct from about_dc_panel above. The longer key here reads its own text.
            /// </summary>
            static public string dc_about_dc_panel_list { get { return LocalizationManager.GetTranslation("dc_bt/dc_about_dc_panel_list"); } }
            static public string dc_connected { get { return LocalizationManager.GetTranslation("dc_bt/dc_connected"); } }
            static public string dc_disconnected { get { return LocalizationManager.GetTranslation("dc_bt/dc_disconnected"); } }
            /// <summary>
            /// dc_error_code_dict_full and error_dict_not_found are two separate keys.
            /// </summary>
            static public string dc_error_code_dict_full { get { return LocalizationManager.GetTranslation("dc_bt/dc_error_code_dict_full"); } }
            /// <summary>
            /// Distinct from no_bluetooth_devices_were_detected and
            /// no_bluetooth_detected_permissions. All three are looked up separately.
            /// </summary>
            static public string dc_no_bluetooth_devices_detected { get { return LocalizationManager.GetTranslation("dc_bt/dc_no_bluetooth_devices_detected"); } }
            static public string dc_restart_the_app { get { return LocalizationManager.GetTranslation("dc_bt/dc_restart_the_app"); } }
            static public string dc_will_disconnect { get { return LocalizationManager.GetTranslation("dc_bt/dc_will_disconnect"); } }
            /// <summary>
            /// The singular "diagnostic" here and the plural in diagnostics_downloaded_error are
            /// both kept exactly as written in their keys.
            /// </summary>
            static public string diagnostic_download_failed { get { return LocalizationManager.GetTranslation("dc_bt/diagnostic_download_failed"); } }
            static public string diagnostics_click_warning { get { return LocalizationManager.GetTranslation("dc_bt/diagnostics_click_warning"); } }
            static public string diagnostics_downloaded_error { get { return LocalizationManager.GetTranslation("dc_bt/diagnostics_downloaded_error"); } }
            static public string disable_if_trouble_bluetooth { get { return LocalizationManager.GetTranslation("dc_bt/disable_if_trouble_bluetooth"); } }
            static public string disconnect { get { return LocalizationManager.GetTranslation("dc_bt/disconnect"); } }
            /// <summary>
            /// The key text is the whole name, including the display_manifest_ part.
            /// </summary>
            static public string display_manifest_no_new_dives { get { return LocalizationManager.GetTranslation("dc_bt/display_manifest_no_new_dives"); } }
            static public string dive_computer_added { get { return LocalizationManager.GetTranslation("dc_bt/dive_computer_added"); } }
            /// <summary>
            /// support/downloading_diagnostics is a different key under another prefix.
            /// </summary>
            static public string download_diagnostics { get { return LocalizationManager.GetTranslation("dc_bt/download_diagnostics"); } }
            /// <summary>
            /// download_dive_files and download_dives are separate keys.
            /// </summary>
            static public string download_dive_files { get { return LocalizationManager.GetTranslation("dc_bt/download_dive_files"); } }
            static public string download_dives { get { return LocalizationManager.GetTranslation("dc_bt/download_dives"); } }
            static public string enable_ai { get { return LocalizationManager.GetTranslation("dc_bt/enable_ai"); } }
            static public string error_dict_not_found { get { return LocalizationManager.GetTranslation("dc_bt/error_dict_not_found"); } }
            static public string error_reconnect { get { return LocalizationManager.GetTranslation("dc_bt/error_reconnect"); } }
            static public string error_trouble_downloading { get { return LocalizationManager.GetTranslation("dc_bt/error_trouble_downloading"); } }
            static public string error_trouble_updating { get { return LocalizationManager.GetTranslation("dc_bt/error_trouble_updating"); } }
            /// <summary>
            /// The _alert_0 ending is part of the key. The digit is not an argument.
            /// </summary>
            static public string f_ai_could_not_be_enabled_alert_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_ai_could_not_be_enabled_alert_0"); } }
            /// <summary>
            /// One of several single-suffix f_ keys in this class, whose names end in _0.
            /// </summary>
            static public string f_bluetooth_id_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_bluetooth_id_0"); } }
            static public string f_command_failed_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_command_failed_0"); } }
            /// <summary>
            /// The six digit suffixes are part of the key name and must match it exactly.
            /// </summary>
            static public string f_connected_panel_computer_info_0_1_2_3_4_5 { get { return LocalizationManager.GetTranslation("dc_bt/f_connected_panel_computer_info_0_1_2_3_4_5"); } }
            /// <summary>
            /// connecting_to_dc_format above is a different key for a similar purpose.
            /// </summary>
            static public string f_connecting_to_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_connecting_to_0"); } }
            /// <summary>
            /// f_dc_connected_body_0_1 has two digit suffixes, while
            /// f_dc_connected_confirmation_title_0 has one. Each suffix must match its own key.
            /// </summary>
            static public string f_dc_connected_body_0_1 { get { return LocalizationManager.GetTranslation("dc_bt/f_dc_connected_body_0_1"); } }
            static public string f_dc_connected_confirmation_title_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_dc_connected_confirmation_title_0"); } }
            /// <summary>
            /// f_dc_fw_0, f_dc_fwid_0 and f_fwid_code_0 are three distinct keys.
            /// </summary>
            static public string f_dc_fw_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_dc_fw_0"); } }
            static public string f_dc_fwid_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_dc_fwid_0"); } }
            /// <summary>
            /// The suffix repeats "_0" after "please_wait". The key is matched as this whole
            /// string, including the repeat.
            /// </summary>
            static public string f_disconnecting_from_0_please_wait_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_disconnecting_from_0_please_wait_0"); } }
            static public string f_downloaded_dives_successfully_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_downloaded_dives_successfully_0"); } }
            /// <summary>
            /// Separate from the plain bluetooth_ keys. The _0 suffix belongs to the key text.
            /// </summary>
            static public string f_enable_dc_bluetooth_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_enable_dc_bluetooth_0"); } }
            /// <summary>
            /// firmware_transfer_fail_title is a separate key without the suffix.
            /// </summary>
            static public string f_firmware_transfer_fail_0_1 { get { return LocalizationManager.GetTranslation("dc_bt/f_firmware_transfer_fail_0_1"); } }
            /// <summary>
            /// firmware_trouble_shooting_desktop is a separate key. This one keeps its f_ prefix
            /// and _0 suffix.
            /// </summary>
            static public string f_firmware_trouble_shooting_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_firmware_trouble_shooting_0"); } }
            static public string f_fwid_code_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_fwid_code_0"); } }
            /// <summary>
            /// The word language in the middle of this key also appears in
            /// f_language_already_installed_0. The two are separate keys.
            /// </summary>
            static public string f_install_language_firmware_update_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_install_language_firmware_update_0"); } }
            /// <summary>
            /// The word format comes before the _0 suffix here, and both parts are part of the key.
            /// </summary>
            static public string f_installing_latest_firmware_format_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_installing_latest_firmware_format_0"); } }
            static public string f_language_already_installed_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_language_already_installed_0"); } }
            /// <summary>
            /// The three suffix digits 0, 1 and 2 belong to the key. tissues_will_be_cleared is a
            /// separate key.
            /// </summary>
            static public string f_latest_already_clear_tissues_0_1_2 { get { return LocalizationManager.GetTranslation("dc_bt/f_latest_already_clear_tissues_0_1_2"); } }
            /// <summary>
            /// This key carries four digit suffixes, and all of them must match exactly.
            /// </summary>
            static public string f_on_update_firmware_button_click_0_1_2_3 { get { return LocalizationManager.GetTranslation("dc_bt/f_on_update_firmware_button_click_0_1_2_3"); } }
            static public string f_protocol_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_protocol_0"); } }
            static public string f_selected_image_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_selected_image_0"); } }
            static public string f_serial_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_serial_0"); } }
            static public string f_support_tip_bluetoothpermission_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_support_tip_bluetoothpermission_0"); } }
            static public string f_there_is_no_language_available_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_there_is_no_language_available_0"); } }
            /// <summary>
            /// f_update_firmware_with_new_version_0 and f_update_firmware_with_same_version_0
            /// differ only by new and same in their keys.
            /// </summary>
            static public string f_update_firmware_with_new_version_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_update_firmware_with_new_version_0"); } }
            static public string f_update_firmware_with_same_version_0 { get { return LocalizationManager.GetTranslation("dc_bt/f_update_firmware_with_same_version_0"); } }
            /// <summary>
            /// dive_computer/unlock and dive_computer/enter_unlock_code are other keys under
            /// another prefix.
            /// </summary>
            static public string failed_unlock_error { get { return LocalizationManager.GetTranslation("dc_bt/failed_unlock_error"); } }
            /// <summary>
            /// failed_update_time, force_update_time, successfully_updated_the_time and update_time
            /// are four separate keys.
            /// </summary>
            static public string failed_update_time { get { return LocalizationManager.GetTranslation("dc_bt/failed_update_time"); } }
            static public string filter_dive_computers { get { return LocalizationManager.GetTranslation("dc_bt/filter_dive_computers"); } }
            static public string firmware { get { return LocalizationManager.GetTranslation("dc_bt/firmware"); } }
            /// <summary>
            /// The firmware_ keys below each name one term. None of them is combined at run time.
            /// </summary>
            static public string firmware_detection { get { return LocalizationManager.GetTranslation("dc_bt/firmware_detection"); } }
            /// <summary>
            /// no_firmware_title_string is a separate key. Both end in _string.
            /// </summary>
            static public string firmware_error_title_string { get { return LocalizationManager.GetTranslation("dc_bt/firmware_error_title_string"); } }
            static public string firmware_issues { get { return LocalizationManager.GetTranslation("dc_bt/firmware_issues"); } }
            static public string firmware_notes { get { return LocalizationManager.GetTranslation("dc_bt/firmware_notes"); } }
            /// <summary>
            /// The word firmware appears twice in this key, and the lookup needs both.
            /// </summary>
            static public string firmware_retrieve_firmware_list { get { return LocalizationManager.GetTranslation("dc_bt/firmware_retrieve_firmware_list"); } }
            static public string firmware_success_check_title { get { return LocalizationManager.GetTranslation("dc_bt/firmware_success_check_title"); } }
            static public string firmware_transfer_fail_title { get { return LocalizationManager.GetTranslation("dc_bt/firmware_transfer_fail_title"); } }
            /// <summary>
            /// firmware_transfer_success and firmware_transfer_success_title are two keys, and
            /// neither reads the other.
            /// </summary>
            static public string firmware_transfer_success { get { return LocalizationManager.GetTranslation("dc_bt/firmware_transfer_success"); } }
            static public string firmware_transfer_success_title { get { return LocalizationManager.GetTranslation("dc_bt/firmware_transfer_success_title"); } }
            static public string firmware_trouble_shooting_desktop { get { return LocalizationManager.GetTranslation("dc_bt/firmware_trouble_shooting_desktop"); } }
            static public string firmware_update { get { return LocalizationManager.GetTranslation("dc_bt/firmware_update"); } }
            /// <summary>
            /// Separate from could_not_fetch_updates and no_firmware_update_available.
            /// </summary>
            static public string firmware_update_could_not_be_downloaded { get { return LocalizationManager.GetTranslation("dc_bt/firmware_update_could_not_be_downloaded"); } }
            static public string force_update_time { get { return LocalizationManager.GetTranslation("dc_bt/force_update_time"); } }
            static public string forget_computer { get { return LocalizationManager.GetTranslation("dc_bt/forget_computer"); } }
            /// <summary>
            /// The number inside this name is part of the key text. It is not a value the code
            /// passes to the lookup.
            /// </summary>
            static public string info_sync_error_103 { get { return LocalizationManager.GetTranslation("dc_bt/info_sync_error_103"); } }
            /// <summary>
            /// The _string ending is part of the key.
            /// </summary>
            static public string initializing_sync_string { get { return LocalizationManager.GetTranslation("dc_bt/initializing_sync_string"); } }
            static public string install { get { return LocalizationManager.GetTranslation("dc_bt/install"); } }
            /// <summary>
            /// install_firmware_file and install_firmware_from_file differ only by from_, and they
            /// are two keys.
            /// </summary>
            static public string install_firmware_file { get { return LocalizationManager.GetTranslation("dc_bt/install_firmware_file"); } }
            static public string install_firmware_from_file { get { return LocalizationManager.GetTranslation("dc_bt/install_firmware_from_file"); } }
            static public string install_firmware_update { get { return LocalizationManager.GetTranslation("dc_bt/install_firmware_update"); } }
            /// <summary>
            /// line_1_text and line_one are distinct keys, as are line_2_text and line_two. Each
            /// pair looks up separate terms.
            /// </summary>
            static public string line_1_text { get { return LocalizationManager.GetTranslation("dc_bt/line_1_text"); } }
            static public string line_2_text { get { return LocalizationManager.GetTranslation("dc_bt/line_2_text"); } }
            static public string line_one { get { return LocalizationManager.GetTranslation("dc_bt/line_one"); } }
            static public string line_two { get { return LocalizationManager.GetTranslation("dc_bt/line_two"); } }
            /// <summary>
            /// Singular "service" here and plural "services" in location_services_required are both
            /// matched as written.
            /// </summary>
            static public string location_service_disabled { get { return LocalizationManager.GetTranslation("dc_bt/location_service_disabled"); } }
            static public string location_services_required { get { return LocalizationManager.GetTranslation("dc_bt/location_services_required"); } }
            /// <summary>
            /// logs_downloaded and logs_not_downloaded are a pair of separate keys.
            /// </summary>
            static public string logs_downloaded { get { return LocalizationManager.GetTranslation("dc_bt/logs_downloaded"); } }
            static public string logs_not_downloaded { get { return LocalizationManager.GetTranslation("dc_bt/logs_not_downloaded"); } }
            /// <summary>
            /// updates/view_release_notes is a different key under another prefix.
            /// </summary>
            static public string manual_release_notes { get { return LocalizationManager.GetTranslation("dc_bt/manual_release_notes"); } }
            static public string new_dc_title { get { return LocalizationManager.GetTranslation("dc_bt/new_dc_title"); } }
            /// <summary>
            /// dive_details/change_name is a separate key in another category.
            /// </summary>
            static public string new_name_label { get { return LocalizationManager.GetTranslation("dc_bt/new_name_label"); } }
            static public string no_bluetooth_detected_permissions { get { return LocalizationManager.GetTranslation("dc_bt/no_bluetooth_detected_permissions"); } }
            static public string no_bluetooth_devices_were_detected { get { return LocalizationManager.GetTranslation("dc_bt/no_bluetooth_devices_were_detected"); } }
            /// <summary>
            /// no_firmware_title_string and no_firmware_update_available are separate keys.
            /// </summary>
            static public string no_firmware_title_string { get { return LocalizationManager.GetTranslation("dc_bt/no_firmware_title_string"); } }
            static public string no_firmware_update_available { get { return LocalizationManager.GetTranslation("dc_bt/no_firmware_update_available"); } }
            /// <summary>
            /// f_there_is_no_language_available_0 is a separate key with a suffix.
            /// </summary>
            static public string no_language_available { get { return LocalizationManager.GetTranslation("dc_bt/no_language_available"); } }
            static public string notice_use_mobile_bluetooth { get { return LocalizationManager.GetTranslation("dc_bt/notice_use_mobile_bluetooth"); } }
            /// <summary>
            /// The on_ keys here name terms only. Nothing in this class reacts to an event.
            /// </summary>
            static public string on_diagnostics_downloaded { get { return LocalizationManager.GetTranslation("dc_bt/on_diagnostics_downloaded"); } }
            static public string on_dive_downloaded_download_complete { get { return LocalizationManager.GetTranslation("dc_bt/on_dive_downloaded_download_complete"); } }
            static public string press_bluetooth_logo { get { return LocalizationManager.GetTranslation("dc_bt/press_bluetooth_logo"); } }
            static public string remove_dc { get { return LocalizationManager.GetTranslation("dc_bt/remove_dc"); } }
            /// <summary>
            /// requested_pin, requesting_pin and type_in_the_pin are three separate keys.
            /// </summary>
            static public string requested_pin { get { return LocalizationManager.GetTranslation("dc_bt/requested_pin"); } }
            static public string requesting_pin { get { return LocalizationManager.GetTranslation("dc_bt/requesting_pin"); } }
            static public string requires_permission_bluetooth { get { return LocalizationManager.GetTranslation("dc_bt/requires_permission_bluetooth"); } }
            /// <summary>
            /// bluetooth_has_been_restarted is a different key for a related message.
            /// </summary>
            static public string restart_bluetooth { get { return LocalizationManager.GetTranslation("dc_bt/restart_bluetooth"); } }
            static public string restart_dc_to_see_changes { get { return LocalizationManager.GetTranslation("dc_bt/restart_dc_to_see_changes"); } }
            static public string restart_phone_trouble_shoot { get { return LocalizationManager.GetTranslation("dc_bt/restart_phone_trouble_shoot"); } }
            static public string revert_image { get { return LocalizationManager.GetTranslation("dc_bt/revert_image"); } }
            static public string scan_for_dc { get { return LocalizationManager.GetTranslation("dc_bt/scan_for_dc"); } }
            static public string scan_priority { get { return LocalizationManager.GetTranslation("dc_bt/scan_priority"); } }
            /// <summary>
            /// scan_priority_classic and scan_priority_le each have a _desc partner key. All four
            /// are looked up separately.
            /// </summary>
            static public string scan_priority_classic { get { return LocalizationManager.GetTranslation("dc_bt/scan_priority_classic"); } }
            static public string scan_priority_classic_desc { get { return LocalizationManager.GetTranslation("dc_bt/scan_priority_classic_desc"); } }
            static public string scan_priority_le { get { return LocalizationManager.GetTranslation("dc_bt/scan_priority_le"); } }
            static public string scan_priority_le_desc { get { return LocalizationManager.GetTranslation("dc_bt/scan_priority_le_desc"); } }
            static public string searching_for_dc { get { return LocalizationManager.GetTranslation("dc_bt/searching_for_dc"); } }
            /// <summary>
            /// This key sits under dc_bt/, while profile/send_verification_response_title is under
            /// profile/. The two are separate terms.
            /// </summary>
            static public string send_verification_response_error_title { get { return LocalizationManager.GetTranslation("dc_bt/send_verification_response_error_title"); } }
            static public string set_startup_image { get { return LocalizationManager.GetTranslation("dc_bt/set_startup_image"); } }
            static public string set_startup_text { get { return LocalizationManager.GetTranslation("dc_bt/set_startup_text"); } }
            static public string start_bluetooth_now { get { return LocalizationManager.GetTranslation("dc_bt/start_bluetooth_now"); } }
            /// <summary>
            /// support/startup_image_help is the matching body key under another prefix.
            /// </summary>
            static public string startup_image_help_title { get { return LocalizationManager.GetTranslation("dc_bt/startup_image_help_title"); } }
            /// <summary>
            /// The key ends with a trailing underscore, and the lookup matches that underscore as
            /// written.
            /// </summary>
            static public string startup_text_ { get { return LocalizationManager.GetTranslation("dc_bt/startup_text_"); } }
            /// <summary>
            /// The full name, including status_ui_on_, is the key text.
            /// </summary>
            static public string status_ui_on_remove_button { get { return LocalizationManager.GetTranslation("dc_bt/status_ui_on_remove_button"); } }
            static public string stop_scanning { get { return LocalizationManager.GetTranslation("dc_bt/stop_scanning"); } }
            /// <summary>
            /// The key contains "!", which a C# identifier cannot hold. That is why the property
            /// name ends in "__" instead. Edit the key string, not the name, to change which term
            /// this reads.
            /// </summary>
            static public string successfully_connected__ { get { return LocalizationManager.GetTranslation("dc_bt/successfully_connected_!"); } }
            static public string successfully_updated_the_time { get { return LocalizationManager.GetTranslation("dc_bt/successfully_updated_the_time"); } }
            /// <summary>
            /// switch_old_bt_desktop, switch_old_bt_mobile, switch_to_old_bluetooth_desktop and
            /// switch_to_old_bluetooth_mobile are four distinct keys.
            /// </summary>
            static public string switch_old_bt_desktop { get { return LocalizationManager.GetTranslation("dc_bt/switch_old_bt_desktop"); } }
            static public string switch_old_bt_mobile { get { return LocalizationManager.GetTranslation("dc_bt/switch_old_bt_mobile"); } }
            static public string switch_to_old_bluetooth_desktop { get { return LocalizationManager.GetTranslation("dc_bt/switch_to_old_bluetooth_desktop"); } }
            static public string switch_to_old_bluetooth_mobile { get { return LocalizationManager.GetTranslation("dc_bt/switch_to_old_bluetooth_mobile"); } }
            /// <summary>
            /// Separate from dive_computer/verbose_no_comms_seconds_30 and _90.
            /// </summary>
            static public string timeout_exceeded { get { return LocalizationManager.GetTranslation("dc_bt/timeout_exceeded"); } }
            static public string tissues_will_be_cleared { get { return LocalizationManager.GetTranslation("dc_bt/tissues_will_be_cleared"); } }
            static public string toggle_all { get { return LocalizationManager.GetTranslation("dc_bt/toggle_all"); } }
            static public string trouble_connecting { get { return LocalizationManager.GetTranslation("dc_bt/trouble_connecting"); } }
            static public string trouble_enable_bluetooth { get { return LocalizationManager.GetTranslation("dc_bt/trouble_enable_bluetooth"); } }
            /// <summary>
            /// trouble_shooting_desktop and trouble_shooting_mobile are two keys, chosen by whoever
            /// reads them.
            /// </summary>
            static public string trouble_shooting_desktop { get { return LocalizationManager.GetTranslation("dc_bt/trouble_shooting_desktop"); } }
            static public string trouble_shooting_mobile { get { return LocalizationManager.GetTranslation("dc_bt/trouble_shooting_mobile"); } }
            /// <summary>
            /// As with startup_text_, the trailing underscore is part of this key.
            /// </summary>
            static public string trouble_try_bluetooth_settings_ { get { return LocalizationManager.GetTranslation("dc_bt/trouble_try_bluetooth_settings_"); } }
            static public string turn_bluetooth_on_mobile { get { return LocalizationManager.GetTranslation("dc_bt/turn_bluetooth_on_mobile"); } }
            static public string type_in_the_pin { get { return LocalizationManager.GetTranslation("dc_bt/type_in_the_pin"); } }
            static public string unable_to_connect_error { get { return LocalizationManager.GetTranslation("dc_bt/unable_to_connect_error"); } }
            /// <summary>
            /// The dc in the name is part of the key text.
            /// </summary>
            static public string unavailable_dc_feature { get { return LocalizationManager.GetTranslation("dc_bt/unavailable_dc_feature"); } }
            /// <summary>
            /// The post_fix ending is part of the key.
            /// </summary>
            static public string update_firmware_customize_post_fix { get { return LocalizationManager.GetTranslation("dc_bt/update_firmware_customize_post_fix"); } }
            static public string update_time { get { return LocalizationManager.GetTranslation("dc_bt/update_time"); } }
            /// <summary>
            /// The last key in dc_bt. Its full name is the lookup text.
            /// </summary>
            static public string view_dives_for_this_dc { get { return LocalizationManager.GetTranslation("dc_bt/view_dives_for_this_dc"); } }
        }
        /// <summary>
        /// Every key in this class starts with "dive_common/".
        /// </summary>
        public static class dive_common
        {
            /// <summary>
            /// The only entry in this class. dive_list/dives is a separate key.
            /// </summary>
            static public string dive { get { return LocalizationManager.GetTranslation("dive_common/dive"); } }
        }
        /// <summary>
        /// Every key in this class starts with "dive_computer/". Some property names here also
        /// appear in dive_details, and each resolves under its own prefix.
        /// </summary>
        public static class dive_computer
        {
            /// <summary>
            /// dive_details/rapid_ascent is a separate key under another prefix.
            /// </summary>
            static public string ascent { get { return LocalizationManager.GetTranslation("dive_computer/ascent"); } }
            /// <summary>
            /// dive_details/cns_start and cns_end are different keys from this short one.
            /// </summary>
            static public string cns { get { return LocalizationManager.GetTranslation("dive_computer/cns"); } }
            /// <summary>
            /// The concise_ key spells gta, while verbose_gtr_sac_off further down spells gtr. Each
            /// is matched exactly as written.
            /// </summary>
            static public string concise_gta_sac_off { get { return LocalizationManager.GetTranslation("dive_computer/concise_gta_sac_off"); } }
            /// <summary>
            /// Its longer form is verbose_na_because_of_deco. The code does not link the two.
            /// </summary>
            static public string concise_na_deco { get { return LocalizationManager.GetTranslation("dive_computer/concise_na_deco"); } }
            /// <summary>
            /// Its longer form is verbose_na_in_current_mode, which is a separate key.
            /// </summary>
            static public string concise_na_in_mode { get { return LocalizationManager.GetTranslation("dive_computer/concise_na_in_mode"); } }
            /// <summary>
            /// Separate from verbose_no_communication and the two verbose_no_comms_seconds_ keys.
            /// </summary>
            static public string concise_no_comms { get { return LocalizationManager.GetTranslation("dive_computer/concise_no_comms"); } }
            /// <summary>
            /// Its longer form is verbose_tank_size_not_set_up. The word order differs between the
            /// two keys.
            /// </summary>
            static public string concise_no_tank_size { get { return LocalizationManager.GetTranslation("dive_computer/concise_no_tank_size"); } }
            /// <summary>
            /// verbose_not_paired and verbose_transmitter_not_paired are two separate longer keys.
            /// </summary>
            static public string concise_not_paired { get { return LocalizationManager.GetTranslation("dive_computer/concise_not_paired"); } }
            /// <summary>
            /// Its longer form is verbose_waiting_for_initial_data.
            /// </summary>
            static public string concise_wait_for_init { get { return LocalizationManager.GetTranslation("dive_computer/concise_wait_for_init"); } }
            /// <summary>
            /// days, hours, minutes and seconds each have their own _abbreviation key here.
            /// </summary>
            static public string days_abbreviation { get { return LocalizationManager.GetTranslation("dive_computer/days_abbreviation"); } }
            static public string dc_name { get { return LocalizationManager.GetTranslation("dive_computer/dc_name"); } }
            /// <summary>
            /// dive_details/deco_model is a separate, longer key.
            /// </summary>
            static public string deco { get { return LocalizationManager.GetTranslation("dive_computer/deco"); } }
            static public string depth { get { return LocalizationManager.GetTranslation("dive_computer/depth"); } }
            /// <summary>
            /// dive_stats/dive_mode is a separate key under another prefix.
            /// </summary>
            static public string dive_mode_no_mode_specified { get { return LocalizationManager.GetTranslation("dive_computer/dive_mode_no_mode_specified"); } }
            static public string downloadable_dives { get { return LocalizationManager.GetTranslation("dive_computer/downloadable_dives"); } }
            /// <summary>
            /// enter_unlock_code and unlock are two keys in this class.
            /// </summary>
            static public string enter_unlock_code { get { return LocalizationManager.GetTranslation("dive_computer/enter_unlock_code"); } }
            /// <summary>
            /// settings/feet is a separate, unabbreviated key, as settings/meters is for
            /// meters_abbreviation.
            /// </summary>
            static public string feet_abbreviation { get { return LocalizationManager.GetTranslation("dive_computer/feet_abbreviation"); } }
            static public string hours_abbreviation { get { return LocalizationManager.GetTranslation("dive_computer/hours_abbreviation"); } }
            /// <summary>
            /// The label_ part is included in the key text.
            /// </summary>
            static public string label_data_format { get { return LocalizationManager.GetTranslation("dive_computer/label_data_format"); } }
            static public string meters_abbreviation { get { return LocalizationManager.GetTranslation("dive_computer/meters_abbreviation"); } }
            static public string minutes_abbreviation { get { return LocalizationManager.GetTranslation("dive_computer/minutes_abbreviation"); } }
            /// <summary>
            /// The mode_name_ keys each name one mode. The code does not choose between them.
            /// </summary>
            static public string mode_name_freedive { get { return LocalizationManager.GetTranslation("dive_computer/mode_name_freedive"); } }
            /// <summary>
            /// The key is spelled "guage". The lookup matches this spelling exactly, so correcting
            /// only the property name or only the key would break the pairing.
            /// </summary>
            static public string mode_name_guage { get { return LocalizationManager.GetTranslation("dive_computer/mode_name_guage"); } }
            /// <summary>
            /// The digit in ppo2 is part of the key text.
            /// </summary>
            static public string mode_name_ppo2_display { get { return LocalizationManager.GetTranslation("dive_computer/mode_name_ppo2_display"); } }
            static public string ndl { get { return LocalizationManager.GetTranslation("dive_computer/ndl"); } }
            /// <summary>
            /// dive_details/not_available is a different key from this abbreviation.
            /// </summary>
            static public string not_applicable_abbreviation { get { return LocalizationManager.GetTranslation("dive_computer/not_applicable_abbreviation"); } }
            /// <summary>
            /// The three oc_rec_submode_name_ keys end in air, gas_nx and nitrox, and each is
            /// looked up separately.
            /// </summary>
            static public string oc_rec_submode_name_air { get { return LocalizationManager.GetTranslation("dive_computer/oc_rec_submode_name_air"); } }
            static public string oc_rec_submode_name_gas_nx { get { return LocalizationManager.GetTranslation("dive_computer/oc_rec_submode_name_gas_nx"); } }
            static public string oc_rec_submode_name_nitrox { get { return LocalizationManager.GetTranslation("dive_computer/oc_rec_submode_name_nitrox"); } }
            /// <summary>
            /// The key keeps the underscore between on and gassing.
            /// </summary>
            static public string on_gassing { get { return LocalizationManager.GetTranslation("dive_computer/on_gassing"); } }
            /// <summary>
            /// dive_stats/temperature_units, volume_units and weight_units are separate keys under
            /// dive_stats/.
            /// </summary>
            static public string pressure_units { get { return LocalizationManager.GetTranslation("dive_computer/pressure_units"); } }
            /// <summary>
            /// Separate from dive_details/recorded and sac_recorded.
            /// </summary>
            static public string recorded_units_label { get { return LocalizationManager.GetTranslation("dive_computer/recorded_units_label"); } }
            /// <summary>
            /// dive_details/sac_calculated and sac_recorded are other keys under another prefix.
            /// </summary>
            static public string sac { get { return LocalizationManager.GetTranslation("dive_computer/sac"); } }
            /// <summary>
            /// dive_details/salinity_setting is a separate key without _label.
            /// </summary>
            static public string salinity_setting_label { get { return LocalizationManager.GetTranslation("dive_computer/salinity_setting_label"); } }
            /// <summary>
            /// salinity_value_fresh and salinity_value_salt are a pair of separate keys.
            /// </summary>
            static public string salinity_value_fresh { get { return LocalizationManager.GetTranslation("dive_computer/salinity_value_fresh"); } }
            static public string salinity_value_salt { get { return LocalizationManager.GetTranslation("dive_computer/salinity_value_salt"); } }
            static public string seconds_abbreviation { get { return LocalizationManager.GetTranslation("dive_computer/seconds_abbreviation"); } }
            /// <summary>
            /// The six tag_info_event_ keys end in animal, danger, injury, interest, issue and
            /// nav_point.
            /// </summary>
            static public string tag_info_event_animal { get { return LocalizationManager.GetTranslation("dive_computer/tag_info_event_animal"); } }
            static public string tag_info_event_danger { get { return LocalizationManager.GetTranslation("dive_computer/tag_info_event_danger"); } }
            static public string tag_info_event_injury { get { return LocalizationManager.GetTranslation("dive_computer/tag_info_event_injury"); } }
            static public string tag_info_event_interest { get { return LocalizationManager.GetTranslation("dive_computer/tag_info_event_interest"); } }
            static public string tag_info_event_issue { get { return LocalizationManager.GetTranslation("dive_computer/tag_info_event_issue"); } }
            static public string tag_info_event_nav_point { get { return LocalizationManager.GetTranslation("dive_computer/tag_info_event_nav_point"); } }
            /// <summary>
            /// dive_details/air_temperature and its min and max keys are separate terms.
            /// </summary>
            static public string temperature { get { return LocalizationManager.GetTranslation("dive_computer/temperature"); } }
            static public string unlock { get { return LocalizationManager.GetTranslation("dive_computer/unlock"); } }
            /// <summary>
            /// The verbose_ keys each stand alone. None is built from a concise_ key.
            /// </summary>
            static public string verbose_ai_is_off { get { return LocalizationManager.GetTranslation("dive_computer/verbose_ai_is_off"); } }
            /// <summary>
            /// No concise_ partner for this key appears in this class.
            /// </summary>
            static public string verbose_bad_setup { get { return LocalizationManager.GetTranslation("dive_computer/verbose_bad_setup"); } }
            static public string verbose_gtr_sac_off { get { return LocalizationManager.GetTranslation("dive_computer/verbose_gtr_sac_off"); } }
            static public string verbose_na_because_of_deco { get { return LocalizationManager.GetTranslation("dive_computer/verbose_na_because_of_deco"); } }
            static public string verbose_na_in_current_mode { get { return LocalizationManager.GetTranslation("dive_computer/verbose_na_in_current_mode"); } }
            /// <summary>
            /// The numbers 30 and 90 are part of the two key names. They do not feed any timing in
            /// this code.
            /// </summary>
            static public string verbose_no_comms_seconds_30 { get { return LocalizationManager.GetTranslation("dive_computer/verbose_no_comms_seconds_30"); } }
            static public string verbose_no_comms_seconds_90 { get { return LocalizationManager.GetTranslation("dive_computer/verbose_no_comms_seconds_90"); } }
            static public string verbose_no_communication { get { return LocalizationManager.GetTranslation("dive_computer/verbose_no_communication"); } }
            static public string verbose_not_diving { get { return LocalizationManager.GetTranslation("dive_computer/verbose_not_diving"); } }
            static public string verbose_not_paired { get { return LocalizationManager.GetTranslation("dive_computer/verbose_not_paired"); } }
            /// <summary>
            /// No concise_ partner for this key appears in this class.
            /// </summary>
            static public string verbose_sac_too_low { get { return LocalizationManager.GetTranslation("dive_computer/verbose_sac_too_low"); } }
            static public string verbose_tank_size_not_set_up { get { return LocalizationManager.GetTranslation("dive_computer/verbose_tank_size_not_set_up"); } }
            static public string verbose_transmitter_not_paired { get { return LocalizationManager.GetTranslation("dive_computer/verbose_transmitter_not_paired"); } }
            /// <summary>
            /// The last three verbose_ keys are independent lookups.
            /// </summary>
            static public string verbose_unavailable_sensor_data { get { return LocalizationManager.GetTranslation("dive_computer/verbose_unavailable_sensor_data"); } }
            static public string verbose_waiting_for_initial_data { get { return LocalizationManager.GetTranslation("dive_computer/verbose_waiting_for_initial_data"); } }
        }
        /// <summary>
        /// Every key in this class starts with "dive_details/".
        /// </summary>
        public static class dive_details
        {
            /// <summary>
            /// tank_1 to tank_4 and tanks are separate keys from this one.
            /// </summary>
            static public string add_tank { get { return LocalizationManager.GetTranslation("dive_details/add_tank"); } }
            /// <summary>
            /// weight, weight_belt and body_weight are different keys.
            /// </summary>
            static public string additional_weight { get { return LocalizationManager.GetTranslation("dive_details/additional_weight"); } }
            static public string ai_enabled { get { return LocalizationManager.GetTranslation("dive_details/ai_enabled"); } }
            static public string air_integration { get { return LocalizationManager.GetTranslation("dive_details/air_integration"); } }
            /// <summary>
            /// air_temperature_c_f is a separate key, with the unit letters as part of its text.
            /// </summary>
            static public string air_temperature { get { return LocalizationManager.GetTranslation("dive_details/air_temperature"); } }
            static public string air_temperature_c_f { get { return LocalizationManager.GetTranslation("dive_details/air_temperature_c_f"); } }
            static public string any_symptoms { get { return LocalizationManager.GetTranslation("dive_details/any_symptoms"); } }
            static public string apparatus { get { return LocalizationManager.GetTranslation("dive_details/apparatus"); } }
            /// <summary>
            /// average and the five average_ keys below are all separate lookups.
            /// </summary>
            static public string average { get { return LocalizationManager.GetTranslation("dive_details/average"); } }
            static public string average_depth { get { return LocalizationManager.GetTranslation("dive_details/average_depth"); } }
            static public string average_dive_time { get { return LocalizationManager.GetTranslation("dive_details/average_dive_time"); } }
            static public string average_max_depth { get { return LocalizationManager.GetTranslation("dive_details/average_max_depth"); } }
            static public string average_rmv { get { return LocalizationManager.GetTranslation("dive_details/average_rmv"); } }
            static public string average_temperature { get { return LocalizationManager.GetTranslation("dive_details/average_temperature"); } }
            static public string barge { get { return LocalizationManager.GetTranslation("dive_details/barge"); } }
            /// <summary>
            /// bat_end and bat_start, like cns_end and cns_start, are pairs of separate keys.
            /// </summary>
            static public string bat_end { get { return LocalizationManager.GetTranslation("dive_details/bat_end"); } }
            static public string bat_start { get { return LocalizationManager.GetTranslation("dive_details/bat_start"); } }
            /// <summary>
            /// dc_bt/battery is a separate, shorter key.
            /// </summary>
            static public string battery_type { get { return LocalizationManager.GetTranslation("dive_details/battery_type"); } }
            static public string bc { get { return LocalizationManager.GetTranslation("dive_details/bc"); } }
            static public string beach_shore { get { return LocalizationManager.GetTranslation("dive_details/beach_shore"); } }
            static public string body_weight { get { return LocalizationManager.GetTranslation("dive_details/body_weight"); } }
            /// <summary>
            /// apparatus and breathing_apparatus are two keys.
            /// </summary>
            static public string breathing_apparatus { get { return LocalizationManager.GetTranslation("dive_details/breathing_apparatus"); } }
            static public string buddy { get { return LocalizationManager.GetTranslation("dive_details/buddy"); } }
            /// <summary>
            /// buoyancy, buoyancy_average and buoyancy_range follow the same pattern as the
            /// workload keys, but each is its own term.
            /// </summary>
            static public string buoyancy { get { return LocalizationManager.GetTranslation("dive_details/buoyancy"); } }
            static public string buoyancy_average { get { return LocalizationManager.GetTranslation("dive_details/buoyancy_average"); } }
            static public string buoyancy_range { get { return LocalizationManager.GetTranslation("dive_details/buoyancy_range"); } }
            static public string cave_cavern { get { return LocalizationManager.GetTranslation("dive_details/cave_cavern"); } }
            /// <summary>
            /// programmed_cc_gases is a separate key, as programmed_oc_gases is for oc_gases.
            /// </summary>
            static public string cc_gases { get { return LocalizationManager.GetTranslation("dive_details/cc_gases"); } }
            static public string chamber { get { return LocalizationManager.GetTranslation("dive_details/chamber"); } }
            /// <summary>
            /// change_date, change_name and change_time are three independent keys.
            /// </summary>
            static public string change_date { get { return LocalizationManager.GetTranslation("dive_details/change_date"); } }
            static public string change_name { get { return LocalizationManager.GetTranslation("dive_details/change_name"); } }
            static public string change_time { get { return LocalizationManager.GetTranslation("dive_details/change_time"); } }
            static public string charter_boat { get { return LocalizationManager.GetTranslation("dive_details/charter_boat"); } }
            static public string circuit_mode { get { return LocalizationManager.GetTranslation("dive_details/circuit_mode"); } }
            static public string cloudy { get { return LocalizationManager.GetTranslation("dive_details/cloudy"); } }
            static public string cns_end { get { return LocalizationManager.GetTranslation("dive_details/cns_end"); } }
            static public string cns_start { get { return LocalizationManager.GetTranslation("dive_details/cns_start"); } }
            static public string cold { get { return LocalizationManager.GetTranslation("dive_details/cold"); } }
            static public string commercial_aircraft { get { return LocalizationManager.GetTranslation("dive_details/commercial_aircraft"); } }
            static public string conditions { get { return LocalizationManager.GetTranslation("dive_details/conditions"); } }
            /// <summary>
            /// Stands alone in this class.
            /// </summary>
            static public string conservatism { get { return LocalizationManager.GetTranslation("dive_details/conservatism"); } }
            static public string controller_oem { get { return LocalizationManager.GetTranslation("dive_details/controller_oem"); } }
            static public string cool { get { return LocalizationManager.GetTranslation("dive_details/cool"); } }
            static public string current { get { return LocalizationManager.GetTranslation("dive_details/current"); } }
            static public string daylight_savings { get { return LocalizationManager.GetTranslation("dive_details/daylight_savings"); } }
            /// <summary>
            /// log_version further down is a separate key.
            /// </summary>
            static public string db_version { get { return LocalizationManager.GetTranslation("dive_details/db_version"); } }
            /// <summary>
            /// dive_computer/deco is a different, shorter key.
            /// </summary>
            static public string deco_model { get { return LocalizationManager.GetTranslation("dive_details/deco_model"); } }
            static public string deco_reel { get { return LocalizationManager.GetTranslation("dive_details/deco_reel"); } }
            static public string depth_gauge { get { return LocalizationManager.GetTranslation("dive_details/depth_gauge"); } }
            /// <summary>
            /// The property shares its name with the sibling class dive_computer, but it reads the
            /// single term dive_details/dive_computer.
            /// </summary>
            static public string dive_computer { get { return LocalizationManager.GetTranslation("dive_details/dive_computer"); } }
            static public string dive_id { get { return LocalizationManager.GetTranslation("dive_details/dive_id"); } }
            static public string dive_length { get { return LocalizationManager.GetTranslation("dive_details/dive_length"); } }
            static public string dive_notes { get { return LocalizationManager.GetTranslation("dive_details/dive_notes"); } }
            /// <summary>
            /// This is a separate key from dive_list/dive_number_hash. The two names differ and so
            /// do the prefixes.
            /// </summary>
            static public string dive_num_hash { get { return LocalizationManager.GetTranslation("dive_details/dive_num_hash"); } }
            /// <summary>
            /// Separate from the top-level clmn_name_dive_number and from dive_num_hash in this
            /// class.
            /// </summary>
            static public string dive_number { get { return LocalizationManager.GetTranslation("dive_details/dive_number"); } }
            static public string dive_skin { get { return LocalizationManager.GetTranslation("dive_details/dive_skin"); } }
            static public string doubles { get { return LocalizationManager.GetTranslation("dive_details/doubles"); } }
            static public string dress { get { return LocalizationManager.GetTranslation("dive_details/dress"); } }
            static public string dry_suit { get { return LocalizationManager.GetTranslation("dive_details/dry_suit"); } }
            static public string early_dive { get { return LocalizationManager.GetTranslation("dive_details/early_dive"); } }
            /// <summary>
            /// start_pressure and f_pressure_end_0 are separate keys. The f_ key orders its words
            /// differently.
            /// </summary>
            static public string end_pressure { get { return LocalizationManager.GetTranslation("dive_details/end_pressure"); } }
            /// <summary>
            /// Separate from gf and gf99 in this class.
            /// </summary>
            static public string end_surface_gf { get { return LocalizationManager.GetTranslation("dive_details/end_surface_gf"); } }
            /// <summary>
            /// start_time further down is its separately stored pair.
            /// </summary>
            static public string end_time { get { return LocalizationManager.GetTranslation("dive_details/end_time"); } }
            static public string environment { get { return LocalizationManager.GetTranslation("dive_details/environment"); } }
            /// <summary>
            /// dive_notes, environment_notes, gas_notes, gear_notes, problems_notes and notes are
            /// six separate keys.
            /// </summary>
            static public string environment_notes { get { return LocalizationManager.GetTranslation("dive_details/environment_notes"); } }
            static public string equalization { get { return LocalizationManager.GetTranslation("dive_details/equalization"); } }
            static public string equipment_malfunction { get { return LocalizationManager.GetTranslation("dive_details/equipment_malfunction"); } }
            static public string exhausting { get { return LocalizationManager.GetTranslation("dive_details/exhausting"); } }
            static public string experimental { get { return LocalizationManager.GetTranslation("dive_details/experimental"); } }
            static public string exposure_to_altitude { get { return LocalizationManager.GetTranslation("dive_details/exposure_to_altitude"); } }
            /// <summary>
            /// f_average_sac_0, f_pressure_end_0, f_tank_0 and f_tank_index_0 each have one digit
            /// suffix, which belongs to the key.
            /// </summary>
            static public string f_average_sac_0 { get { return LocalizationManager.GetTranslation("dive_details/f_average_sac_0"); } }
            static public string f_pressure_end_0 { get { return LocalizationManager.GetTranslation("dive_details/f_pressure_end_0"); } }
            static public string f_tank_0 { get { return LocalizationManager.GetTranslation("dive_details/f_tank_0"); } }
            static public string f_tank_index_0 { get { return LocalizationManager.GetTranslation("dive_details/f_tank_index_0"); } }
            static public string face_mask { get { return LocalizationManager.GetTranslation("dive_details/face_mask"); } }
            static public string fins { get { return LocalizationManager.GetTranslation("dive_details/fins"); } }
            /// <summary>
            /// The word version here is part of the key. dc_bt/f_dc_fw_0 is a different key.
            /// </summary>
            static public string firmware_version { get { return LocalizationManager.GetTranslation("dive_details/firmware_version"); } }
            static public string foggy { get { return LocalizationManager.GetTranslation("dive_details/foggy"); } }
            static public string free { get { return LocalizationManager.GetTranslation("dive_details/free"); } }
            /// <summary>
            /// gas, gas_density, gas_notes, gas_switch, gas_switch_detected and gas_usage are
            /// independent keys.
            /// </summary>
            static public string gas { get { return LocalizationManager.GetTranslation("dive_details/gas"); } }
            static public string gas_density { get { return LocalizationManager.GetTranslation("dive_details/gas_density"); } }
            static public string gas_notes { get { return LocalizationManager.GetTranslation("dive_details/gas_notes"); } }
            static public string gas_switch { get { return LocalizationManager.GetTranslation("dive_details/gas_switch"); } }
            static public string gas_switch_detected { get { return LocalizationManager.GetTranslation("dive_details/gas_switch_detected"); } }
            static public string gas_usage { get { return LocalizationManager.GetTranslation("dive_details/gas_usage"); } }
            static public string gear { get { return LocalizationManager.GetTranslation("dive_details/gear"); } }
            static public string gear_notes { get { return LocalizationManager.GetTranslation("dive_details/gear_notes"); } }
            /// <summary>
            /// gf and gf99 are two keys, and the 99 is part of the key text.
            /// </summary>
            static public string gf { get { return LocalizationManager.GetTranslation("dive_details/gf"); } }
            static public string gf99 { get { return LocalizationManager.GetTranslation("dive_details/gf99"); } }
            static public string ground_transportation { get { return LocalizationManager.GetTranslation("dive_details/ground_transportation"); } }
            /// <summary>
            /// dive_computer/verbose_gtr_sac_off shares the gtr spelling under another prefix.
            /// </summary>
            static public string gtr_mode { get { return LocalizationManager.GetTranslation("dive_details/gtr_mode"); } }
            static public string helicopter { get { return LocalizationManager.GetTranslation("dive_details/helicopter"); } }
            static public string hot { get { return LocalizationManager.GetTranslation("dive_details/hot"); } }
            static public string hot_water_suit { get { return LocalizationManager.GetTranslation("dive_details/hot_water_suit"); } }
            static public string hyperbaric_facility { get { return LocalizationManager.GetTranslation("dive_details/hyperbaric_facility"); } }
            static public string lake_quarry { get { return LocalizationManager.GetTranslation("dive_details/lake_quarry"); } }
            static public string landside { get { return LocalizationManager.GetTranslation("dive_details/landside"); } }
            /// <summary>
            /// The full phrase is the key.
            /// </summary>
            static public string last_stop_depth { get { return LocalizationManager.GetTranslation("dive_details/last_stop_depth"); } }
            static public string light { get { return LocalizationManager.GetTranslation("dive_details/light"); } }
            /// <summary>
            /// The key uses a hyphen ("live-aboard"), which a C# identifier cannot hold, so the
            /// property uses an underscore. The two must not be assumed equal when searching for
            /// the key.
            /// </summary>
            static public string live_aboard { get { return LocalizationManager.GetTranslation("dive_details/live-aboard"); } }
            static public string location { get { return LocalizationManager.GetTranslation("dive_details/location"); } }
            static public string log_version { get { return LocalizationManager.GetTranslation("dive_details/log_version"); } }
            static public string malfunctions { get { return LocalizationManager.GetTranslation("dive_details/malfunctions"); } }
            /// <summary>
            /// max_depth, max_pressure and max_temperature are separate keys, and so is
            /// min_temperature.
            /// </summary>
            static public string max_depth { get { return LocalizationManager.GetTranslation("dive_details/max_depth"); } }
            static public string max_pressure { get { return LocalizationManager.GetTranslation("dive_details/max_pressure"); } }
            static public string max_temperature { get { return LocalizationManager.GetTranslation("dive_details/max_temperature"); } }
            static public string medevac_aircraft { get { return LocalizationManager.GetTranslation("dive_details/medevac_aircraft"); } }
            static public string min_temperature { get { return LocalizationManager.GetTranslation("dive_details/min_temperature"); } }
            /// <summary>
            /// dive_stats/dive_mode and dive_details/circuit_mode are other keys.
            /// </summary>
            static public string mode { get { return LocalizationManager.GetTranslation("dive_details/mode"); } }
            static public string moderate { get { return LocalizationManager.GetTranslation("dive_details/moderate"); } }
            static public string night { get { return LocalizationManager.GetTranslation("dive_details/night"); } }
            /// <summary>
            /// Separate from common/graph_panel_none.
            /// </summary>
            static public string no_graph_available { get { return LocalizationManager.GetTranslation("dive_details/no_graph_available"); } }
            static public string no_problem { get { return LocalizationManager.GetTranslation("dive_details/no_problem"); } }
            static public string not_available { get { return LocalizationManager.GetTranslation("dive_details/not_available"); } }
            static public string notes { get { return LocalizationManager.GetTranslation("dive_details/notes"); } }
            /// <summary>
            /// The order o2, he, n2 is part of the key text.
            /// </summary>
            static public string o2_he_n2 { get { return LocalizationManager.GetTranslation("dive_details/o2_he_n2"); } }
            /// <summary>
            /// The bare o2_mv key is separate from the three numbered ones below.
            /// </summary>
            static public string o2_mv { get { return LocalizationManager.GetTranslation("dive_details/o2_mv"); } }
            /// <summary>
            /// The suffixes _1 to _3 are separate keys. They are not indices passed to the lookup.
            /// </summary>
            static public string o2_mv_1 { get { return LocalizationManager.GetTranslation("dive_details/o2_mv_1"); } }
            static public string o2_mv_2 { get { return LocalizationManager.GetTranslation("dive_details/o2_mv_2"); } }
            static public string o2_mv_3 { get { return LocalizationManager.GetTranslation("dive_details/o2_mv_3"); } }
            /// <summary>
            /// The digit in o2 is part of the key.
            /// </summary>
            static public string o2_sensor { get { return LocalizationManager.GetTranslation("dive_details/o2_sensor"); } }
            static public string oc_gases { get { return LocalizationManager.GetTranslation("dive_details/oc_gases"); } }
            static public string ocean_sea { get { return LocalizationManager.GetTranslation("dive_details/ocean_sea"); } }
            static public string other { get { return LocalizationManager.GetTranslation("dive_details/other"); } }
            static public string out_of_air { get { return LocalizationManager.GetTranslation("dive_details/out_of_air"); } }
            static public string pier { get { return LocalizationManager.GetTranslation("dive_details/pier"); } }
            static public string platform { get { return LocalizationManager.GetTranslation("dive_details/platform"); } }
            static public string pool { get { return LocalizationManager.GetTranslation("dive_details/pool"); } }
            /// <summary>
            /// pressure, pressure_change and pressure_gauge are three separate keys.
            /// </summary>
            static public string pressure { get { return LocalizationManager.GetTranslation("dive_details/pressure"); } }
            static public string pressure_change { get { return LocalizationManager.GetTranslation("dive_details/pressure_change"); } }
            static public string pressure_gauge { get { return LocalizationManager.GetTranslation("dive_details/pressure_gauge"); } }
            static public string problems { get { return LocalizationManager.GetTranslation("dive_details/problems"); } }
            static public string problems_notes { get { return LocalizationManager.GetTranslation("dive_details/problems_notes"); } }
            /// <summary>
            /// programmed, programmed_cc_gases and programmed_oc_gases are three keys.
            /// </summary>
            static public string programmed { get { return LocalizationManager.GetTranslation("dive_details/programmed"); } }
            static public string programmed_cc_gases { get { return LocalizationManager.GetTranslation("dive_details/programmed_cc_gases"); } }
            static public string programmed_oc_gases { get { return LocalizationManager.GetTranslation("dive_details/programmed_oc_gases"); } }
            /// <summary>
            /// settings/bar is another pressure unit key under another prefix.
            /// </summary>
            static public string psi { get { return LocalizationManager.GetTranslation("dive_details/psi"); } }
            static public string rainy { get { return LocalizationManager.GetTranslation("dive_details/rainy"); } }
            static public string range { get { return LocalizationManager.GetTranslation("dive_details/range"); } }
            static public string rapid_ascent { get { return LocalizationManager.GetTranslation("dive_details/rapid_ascent"); } }
            static public string rebreather { get { return LocalizationManager.GetTranslation("dive_details/rebreather"); } }
            /// <summary>
            /// Separate from sac_recorded and dive_computer/recorded_units_label.
            /// </summary>
            static public string recorded { get { return LocalizationManager.GetTranslation("dive_details/recorded"); } }
            static public string resting { get { return LocalizationManager.GetTranslation("dive_details/resting"); } }
            static public string river_spring { get { return LocalizationManager.GetTranslation("dive_details/river_spring"); } }
            /// <summary>
            /// average_rmv is a separate key.
            /// </summary>
            static public string rmv_range { get { return LocalizationManager.GetTranslation("dive_details/rmv_range"); } }
            static public string sac_calculated { get { return LocalizationManager.GetTranslation("dive_details/sac_calculated"); } }
            static public string sac_recorded { get { return LocalizationManager.GetTranslation("dive_details/sac_recorded"); } }
            static public string salinity_setting { get { return LocalizationManager.GetTranslation("dive_details/salinity_setting"); } }
            /// <summary>
            /// The full name is the key.
            /// </summary>
            static public string sample_rate { get { return LocalizationManager.GetTranslation("dive_details/sample_rate"); } }
            static public string sea_sickness { get { return LocalizationManager.GetTranslation("dive_details/sea_sickness"); } }
            /// <summary>
            /// The key keeps a hyphen ("semi-dry_suit") where the property name has an underscore.
            /// </summary>
            static public string semi_dry_suit { get { return LocalizationManager.GetTranslation("dive_details/semi-dry_suit"); } }
            /// <summary>
            /// Top-level clmn_name_serial is a different key.
            /// </summary>
            static public string serial_number { get { return LocalizationManager.GetTranslation("dive_details/serial_number"); } }
            /// <summary>
            /// Unlike most format-style entries, this one has no f_ prefix. Its digit suffix is
            /// still part of the key.
            /// </summary>
            static public string set_dive_info_labels_0_1_2 { get { return LocalizationManager.GetTranslation("dive_details/set_dive_info_labels_0_1_2"); } }
            /// <summary>
            /// light, moderate and severe are three separate keys here.
            /// </summary>
            static public string severe { get { return LocalizationManager.GetTranslation("dive_details/severe"); } }
            static public string shared_air { get { return LocalizationManager.GetTranslation("dive_details/shared_air"); } }
            static public string sidemount { get { return LocalizationManager.GetTranslation("dive_details/sidemount"); } }
            static public string single_tank { get { return LocalizationManager.GetTranslation("dive_details/single_tank"); } }
            /// <summary>
            /// gps/dive_site is a separate key.
            /// </summary>
            static public string site { get { return LocalizationManager.GetTranslation("dive_details/site"); } }
            static public string small_boat { get { return LocalizationManager.GetTranslation("dive_details/small_boat"); } }
            static public string start_pressure { get { return LocalizationManager.GetTranslation("dive_details/start_pressure"); } }
            static public string start_time { get { return LocalizationManager.GetTranslation("dive_details/start_time"); } }
            static public string suit_buoyancy { get { return LocalizationManager.GetTranslation("dive_details/suit_buoyancy"); } }
            static public string summary { get { return LocalizationManager.GetTranslation("dive_details/summary"); } }
            static public string sunny { get { return LocalizationManager.GetTranslation("dive_details/sunny"); } }
            /// <summary>
            /// Separate from sac_calculated, sac_recorded and dive_computer/sac.
            /// </summary>
            static public string surface_air_consumption { get { return LocalizationManager.GetTranslation("dive_details/surface_air_consumption"); } }
            /// <summary>
            /// The key keeps the underscore.
            /// </summary>
            static public string surface_interval { get { return LocalizationManager.GetTranslation("dive_details/surface_interval"); } }
            static public string surface_pressure { get { return LocalizationManager.GetTranslation("dive_details/surface_pressure"); } }
            static public string surface_supplied { get { return LocalizationManager.GetTranslation("dive_details/surface_supplied"); } }
            static public string surge { get { return LocalizationManager.GetTranslation("dive_details/surge"); } }
            static public string symptoms { get { return LocalizationManager.GetTranslation("dive_details/symptoms"); } }
            /// <summary>
            /// tank_1 to tank_4 are four fixed keys. There is no entry beyond tank_4 in this class.
            /// </summary>
            static public string tank_1 { get { return LocalizationManager.GetTranslation("dive_details/tank_1"); } }
            static public string tank_2 { get { return LocalizationManager.GetTranslation("dive_details/tank_2"); } }
            static public string tank_3 { get { return LocalizationManager.GetTranslation("dive_details/tank_3"); } }
            static public string tank_4 { get { return LocalizationManager.GetTranslation("dive_details/tank_4"); } }
            /// <summary>
            /// The key ends in "#", which an identifier cannot hold, so the property name ends in
            /// "__" instead.
            /// </summary>
            static public string tank_serial__ { get { return LocalizationManager.GetTranslation("dive_details/tank_serial_#"); } }
            static public string tank_size { get { return LocalizationManager.GetTranslation("dive_details/tank_size"); } }
            static public string tanks { get { return LocalizationManager.GetTranslation("dive_details/tanks"); } }
            static public string thermal_comfort { get { return LocalizationManager.GetTranslation("dive_details/thermal_comfort"); } }
            static public string thermal_protection { get { return LocalizationManager.GetTranslation("dive_details/thermal_protection"); } }
            /// <summary>
            /// daylight_savings is a different key in this class.
            /// </summary>
            static public string timezone_offset { get { return LocalizationManager.GetTranslation("dive_details/timezone_offset"); } }
            /// <summary>
            /// transmitter and transmitters are two keys, singular and plural.
            /// </summary>
            static public string transmitter { get { return LocalizationManager.GetTranslation("dive_details/transmitter"); } }
            static public string transmitters { get { return LocalizationManager.GetTranslation("dive_details/transmitters"); } }
            /// <summary>
            /// dive_computer/ndl is an unrelated short key under another prefix.
            /// </summary>
            static public string tts { get { return LocalizationManager.GetTranslation("dive_details/tts"); } }
            static public string under_ice { get { return LocalizationManager.GetTranslation("dive_details/under_ice"); } }
            static public string unpressurized_aircraft { get { return LocalizationManager.GetTranslation("dive_details/unpressurized_aircraft"); } }
            /// <summary>
            /// Separate from gas_usage.
            /// </summary>
            static public string used { get { return LocalizationManager.GetTranslation("dive_details/used"); } }
            static public string very_cold { get { return LocalizationManager.GetTranslation("dive_details/very_cold"); } }
            static public string very_hot { get { return LocalizationManager.GetTranslation("dive_details/very_hot"); } }
            static public string visibility { get { return LocalizationManager.GetTranslation("dive_details/visibility"); } }
            static public string warm_neutral { get { return LocalizationManager.GetTranslation("dive_details/warm_neutral"); } }
            static public string waves { get { return LocalizationManager.GetTranslation("dive_details/waves"); } }
            static public string weather { get { return LocalizationManager.GetTranslation("dive_details/weather"); } }
            /// <summary>
            /// weight, weight_belt and weight_lb_kg are three keys. The unit letters belong to the
            /// last one.
            /// </summary>
            static public string weight { get { return LocalizationManager.GetTranslation("dive_details/weight"); } }
            static public string weight_belt { get { return LocalizationManager.GetTranslation("dive_details/weight_belt"); } }
            static public string weight_lb_kg { get { return LocalizationManager.GetTranslation("dive_details/weight_lb_kg"); } }
            static public string wet_suit { get { return LocalizationManager.GetTranslation("dive_details/wet_suit"); } }
            static public string windy { get { return LocalizationManager.GetTranslation("dive_details/windy"); } }
            /// <summary>
            /// workload, workload_average and workload_range mirror the buoyancy keys, but each is
            /// a separate term.
            /// </summary>
            static public string workload { get { return LocalizationManager.GetTranslation("dive_details/workload"); } }
            static public string workload_average { get { return LocalizationManager.GetTranslation("dive_details/workload_average"); } }
            static public string workload_range { get { return LocalizationManager.GetTranslation("dive_details/workload_range"); } }
        }
        /// <summary>
        /// Every key in this class starts with "dive_list/".
        /// </summary>
        public static class dive_list
        {
            /// <summary>
            /// afternoon_dive, evening_dive and night_dive are three keys. dive_details/night is a
            /// fourth, under another prefix.
            /// </summary>
            static public string afternoon_dive { get { return LocalizationManager.GetTranslation("dive_list/afternoon_dive"); } }
            /// <summary>
            /// dive_stats/all_dives is a separate key without _title_string.
            /// </summary>
            static public string all_dives_title_string { get { return LocalizationManager.GetTranslation("dive_list/all_dives_title_string"); } }
            static public string cannot_sync_dive { get { return LocalizationManager.GetTranslation("dive_list/cannot_sync_dive"); } }
            /// <summary>
            /// The digit in co2 is part of the key text.
            /// </summary>
            static public string co2 { get { return LocalizationManager.GetTranslation("dive_list/co2"); } }
            static public string deepest_dive { get { return LocalizationManager.GetTranslation("dive_list/deepest_dive"); } }
            /// <summary>
            /// dive_details/dive_num_hash is a different key under another prefix.
            /// </summary>
            static public string dive_number_hash { get { return LocalizationManager.GetTranslation("dive_list/dive_number_hash"); } }
            static public string dive_type { get { return LocalizationManager.GetTranslation("dive_list/dive_type"); } }
            /// <summary>
            /// dive_common/dive is the separate singular key.
            /// </summary>
            static public string dives { get { return LocalizationManager.GetTranslation("dive_list/dives"); } }
            static public string evening_dive { get { return LocalizationManager.GetTranslation("dive_list/evening_dive"); } }
            /// <summary>
            /// The f_ keys in this class carry one or two digit suffixes, and each suffix belongs
            /// to its key.
            /// </summary>
            static public string f_dives_in_0 { get { return LocalizationManager.GetTranslation("dive_list/f_dives_in_0"); } }
            static public string f_filter_no_dives_0_1 { get { return LocalizationManager.GetTranslation("dive_list/f_filter_no_dives_0_1"); } }
            static public string f_last_days_dives_0 { get { return LocalizationManager.GetTranslation("dive_list/f_last_days_dives_0"); } }
            static public string f_month_diving_0 { get { return LocalizationManager.GetTranslation("dive_list/f_month_diving_0"); } }
            /// <summary>
            /// dive_stats/f_included_of_0_1 is a different key with the same suffix.
            /// </summary>
            static public string f_visible_of_0_1 { get { return LocalizationManager.GetTranslation("dive_list/f_visible_of_0_1"); } }
            static public string filter_dives { get { return LocalizationManager.GetTranslation("dive_list/filter_dives"); } }
            /// <summary>
            /// last_month_dives and last_week_dives are separate keys, as is f_last_days_dives_0.
            /// </summary>
            static public string last_month_dives { get { return LocalizationManager.GetTranslation("dive_list/last_month_dives"); } }
            static public string last_week_dives { get { return LocalizationManager.GetTranslation("dive_list/last_week_dives"); } }
            static public string last_year_in_depth { get { return LocalizationManager.GetTranslation("dive_list/last_year_in_depth"); } }
            /// <summary>
            /// Separate from dive_stats/total_dives.
            /// </summary>
            static public string lifetime_dives { get { return LocalizationManager.GetTranslation("dive_list/lifetime_dives"); } }
            static public string longest_dive { get { return LocalizationManager.GetTranslation("dive_list/longest_dive"); } }
            /// <summary>
            /// no_dives_to_show is a separate key for a similar message.
            /// </summary>
            static public string message_card_factory_no_dives { get { return LocalizationManager.GetTranslation("dive_list/message_card_factory_no_dives"); } }
            static public string most_visited_location { get { return LocalizationManager.GetTranslation("dive_list/most_visited_location"); } }
            static public string most_visited_site { get { return LocalizationManager.GetTranslation("dive_list/most_visited_site"); } }
            static public string night_dive { get { return LocalizationManager.GetTranslation("dive_list/night_dive"); } }
            static public string no_dives_to_show { get { return LocalizationManager.GetTranslation("dive_list/no_dives_to_show"); } }
            static public string sort_dives_string { get { return LocalizationManager.GetTranslation("dive_list/sort_dives_string"); } }
            /// <summary>
            /// The full phrase is the key.
            /// </summary>
            static public string total_underwater_time { get { return LocalizationManager.GetTranslation("dive_list/total_underwater_time"); } }
            static public string unique_locations { get { return LocalizationManager.GetTranslation("dive_list/unique_locations"); } }
            static public string unique_sites { get { return LocalizationManager.GetTranslation("dive_list/unique_sites"); } }
            /// <summary>
            /// weekly_summary and your_dives_this_week are two keys.
            /// </summary>
            static public string weekly_summary { get { return LocalizationManager.GetTranslation("dive_list/weekly_summary"); } }
            static public string your_dives_this_week { get { return LocalizationManager.GetTranslation("dive_list/your_dives_this_week"); } }
        }
        /// <summary>
        /// Every key in this class starts with "dive_stats/".
        /// </summary>
        public static class dive_stats
        {
            /// <summary>
            /// The seven all_ keys in this class each stand alone.
            /// </summary>
            static public string all_buddies { get { return LocalizationManager.GetTranslation("dive_stats/all_buddies"); } }
            static public string all_dive_computers { get { return LocalizationManager.GetTranslation("dive_stats/all_dive_computers"); } }
            static public string all_dive_modes { get { return LocalizationManager.GetTranslation("dive_stats/all_dive_modes"); } }
            static public string all_dives { get { return LocalizationManager.GetTranslation("dive_stats/all_dives"); } }
            static public string all_environments { get { return LocalizationManager.GetTranslation("dive_stats/all_environments"); } }
            static public string all_locations { get { return LocalizationManager.GetTranslation("dive_stats/all_locations"); } }
            static public string all_sites { get { return LocalizationManager.GetTranslation("dive_stats/all_sites"); } }
            static public string category { get { return LocalizationManager.GetTranslation("dive_stats/category"); } }
            /// <summary>
            /// The top-level clmn_name_date_time is a different key without a prefix.
            /// </summary>
            static public string date_time { get { return LocalizationManager.GetTranslation("dive_stats/date_time"); } }
            static public string dive_mode { get { return LocalizationManager.GetTranslation("dive_stats/dive_mode"); } }
            /// <summary>
            /// Shares its suffix with dive_list/f_visible_of_0_1, but the two are different keys.
            /// </summary>
            static public string f_included_of_0_1 { get { return LocalizationManager.GetTranslation("dive_stats/f_included_of_0_1"); } }
            static public string statistic { get { return LocalizationManager.GetTranslation("dive_stats/statistic"); } }
            static public string stats { get { return LocalizationManager.GetTranslation("dive_stats/stats"); } }
            static public string status { get { return LocalizationManager.GetTranslation("dive_stats/status"); } }
            /// <summary>
            /// settings/celsius and settings/fahrenheit are separate keys from these temp_name_
            /// ones.
            /// </summary>
            static public string temp_name_celsius { get { return LocalizationManager.GetTranslation("dive_stats/temp_name_celsius"); } }
            static public string temp_name_fahrenheit { get { return LocalizationManager.GetTranslation("dive_stats/temp_name_fahrenheit"); } }
            /// <summary>
            /// dive_computer/pressure_units is the matching key under another prefix.
            /// </summary>
            static public string temperature_units { get { return LocalizationManager.GetTranslation("dive_stats/temperature_units"); } }
            static public string total_dives { get { return LocalizationManager.GetTranslation("dive_stats/total_dives"); } }
            static public string volume_units { get { return LocalizationManager.GetTranslation("dive_stats/volume_units"); } }
            static public string weight_units { get { return LocalizationManager.GetTranslation("dive_stats/weight_units"); } }
            /// <summary>
            /// year and year_month are separate keys.
            /// </summary>
            static public string year { get { return LocalizationManager.GetTranslation("dive_stats/year"); } }
            static public string year_month { get { return LocalizationManager.GetTranslation("dive_stats/year_month"); } }
        }
        /// <summary>
        /// The "@" makes "file" usable as a plain identifier even where it is a contextual keyword.
        /// The key prefix is still just "file/". The menu class has its own "file" property, which
        /// looks up "menu/file", a different key.
        /// </summary>
        public static class @file
        {
            /// <summary>
            /// The four as_ keys each name one export choice, and the text after as_ is part of the
            /// key.
            /// </summary>
            static public string as_csv_excel { get { return LocalizationManager.GetTranslation("file/as_csv_excel"); } }
            static public string as_dl7_dan { get { return LocalizationManager.GetTranslation("file/as_dl7_dan"); } }
            static public string as_uddf_universal_dive_data_format { get { return LocalizationManager.GetTranslation("file/as_uddf_universal_dive_data_format"); } }
            static public string as_xml_shearwater_xml { get { return LocalizationManager.GetTranslation("file/as_xml_shearwater_xml"); } }
            /// <summary>
            /// support/body_database_recovery_problem is a separate key under another prefix.
            /// </summary>
            static public string body_file_invalid_corrupt { get { return LocalizationManager.GetTranslation("file/body_file_invalid_corrupt"); } }
            static public string check_for_db { get { return LocalizationManager.GetTranslation("file/check_for_db"); } }
            static public string contact_server_error { get { return LocalizationManager.GetTranslation("file/contact_server_error"); } }
            static public string data_overwrite { get { return LocalizationManager.GetTranslation("file/data_overwrite"); } }
            /// <summary>
            /// common/delete_selected is a separate, shorter key.
            /// </summary>
            static public string delete_selected_dive_logs { get { return LocalizationManager.GetTranslation("file/delete_selected_dive_logs"); } }
            static public string desktop_database_detection { get { return LocalizationManager.GetTranslation("file/desktop_database_detection"); } }
            /// <summary>
            /// This key and loading_..._desktop_dives further down share the same middle word, and
            /// each is a separate term.
            /// </summary>
            static public string detected_tordefen_desktop_dives { get { return LocalizationManager.GetTranslation("file/detected_tordefen_desktop_dives"); } }
            static public string error_importing_file { get { return LocalizationManager.GetTranslation("file/error_importing_file"); } }
            /// <summary>
            /// export, export_complete and export_unsuccessful are three independent keys.
            /// </summary>
            static public string export { get { return LocalizationManager.GetTranslation("file/export"); } }
            static public string export_complete { get { return LocalizationManager.GetTranslation("file/export_complete"); } }
            /// <summary>
            /// export_database_db and import_database_db are a pair of separate keys.
            /// </summary>
            static public string export_database_db { get { return LocalizationManager.GetTranslation("file/export_database_db"); } }
            static public string export_individual_dive_please_wait { get { return LocalizationManager.GetTranslation("file/export_individual_dive_please_wait"); } }
            static public string export_selected_dives { get { return LocalizationManager.GetTranslation("file/export_selected_dives"); } }
            static public string export_unsuccessful { get { return LocalizationManager.GetTranslation("file/export_unsuccessful"); } }
            /// <summary>
            /// f_delete_dive_0 and f_delete_dives_0 differ by one letter, and each looks up its own
            /// term.
            /// </summary>
            static public string f_delete_dive_0 { get { return LocalizationManager.GetTranslation("file/f_delete_dive_0"); } }
            static public string f_delete_dives_0 { get { return LocalizationManager.GetTranslation("file/f_delete_dives_0"); } }
            /// <summary>
            /// f_export_dives_to_0 and f_export_to_0 are separate keys.
            /// </summary>
            static public string f_export_dives_to_0 { get { return LocalizationManager.GetTranslation("file/f_export_dives_to_0"); } }
            static public string f_export_to_0 { get { return LocalizationManager.GetTranslation("file/f_export_to_0"); } }
            /// <summary>
            /// The count_label part comes before the two digit suffixes, and all of it is key text.
            /// </summary>
            static public string f_imported_dives_count_label_0_1 { get { return LocalizationManager.GetTranslation("file/f_imported_dives_count_label_0_1"); } }
            static public string f_importing_0 { get { return LocalizationManager.GetTranslation("file/f_importing_0"); } }
            /// <summary>
            /// The full name, including uddf and the _0 suffix, is the key.
            /// </summary>
            static public string f_info_import_uddf_error_unsupported_version_0 { get { return LocalizationManager.GetTranslation("file/f_info_import_uddf_error_unsupported_version_0"); } }
            static public string f_loading_dive_of_0_1 { get { return LocalizationManager.GetTranslation("file/f_loading_dive_of_0_1"); } }
            static public string f_show_export_complete_alert_0 { get { return LocalizationManager.GetTranslation("file/f_show_export_complete_alert_0"); } }
            static public string f_show_export_error_alert_0 { get { return LocalizationManager.GetTranslation("file/f_show_export_error_alert_0"); } }
            /// <summary>
            /// This import key carries three digit suffixes, while f_show_export_complete_alert_0
            /// carries one.
            /// </summary>
            static public string f_show_import_complete_alert_0_1_2 { get { return LocalizationManager.GetTranslation("file/f_show_import_complete_alert_0_1_2"); } }
            static public string failed_to_parse_dive { get { return LocalizationManager.GetTranslation("file/failed_to_parse_dive"); } }
            static public string file_selected { get { return LocalizationManager.GetTranslation("file/file_selected"); } }
            static public string file_share_subject { get { return LocalizationManager.GetTranslation("file/file_share_subject"); } }
            static public string file_share_title { get { return LocalizationManager.GetTranslation("file/file_share_title"); } }
            /// <summary>
            /// import and import_complete are separate keys, as is label_import_dive.
            /// </summary>
            static public string import { get { return LocalizationManager.GetTranslation("file/import"); } }
            static public string import_complete { get { return LocalizationManager.GetTranslation("file/import_complete"); } }
            static public string import_database_db { get { return LocalizationManager.GetTranslation("file/import_database_db"); } }
            static public string import_shearwater_dive { get { return LocalizationManager.GetTranslation("file/import_shearwater_dive"); } }
            static public string importing_dives { get { return LocalizationManager.GetTranslation("file/importing_dives"); } }
            static public string info_import_uddf_generic_error { get { return LocalizationManager.GetTranslation("file/info_import_uddf_generic_error"); } }
            /// <summary>
            /// Separate from check_for_db and desktop_database_detection.
            /// </summary>
            static public string info_not_compatible_database { get { return LocalizationManager.GetTranslation("file/info_not_compatible_database"); } }
            /// <summary>
            /// The label_ keys in this class each name a separate term.
            /// </summary>
            static public string label_custom_template_help { get { return LocalizationManager.GetTranslation("file/label_custom_template_help"); } }
            static public string label_custom_template_instructions { get { return LocalizationManager.GetTranslation("file/label_custom_template_instructions"); } }
            static public string label_export_custom_templates { get { return LocalizationManager.GetTranslation("file/label_export_custom_templates"); } }
            static public string label_export_format { get { return LocalizationManager.GetTranslation("file/label_export_format"); } }
            static public string label_import_dive { get { return LocalizationManager.GetTranslation("file/label_import_dive"); } }
            static public string label_import_uddf { get { return LocalizationManager.GetTranslation("file/label_import_uddf"); } }
            static public string label_save_to { get { return LocalizationManager.GetTranslation("file/label_save_to"); } }
            static public string label_select_custom_template { get { return LocalizationManager.GetTranslation("file/label_select_custom_template"); } }
            /// <summary>
            /// The bare load key is separate from the layout load_ keys.
            /// </summary>
            static public string load { get { return LocalizationManager.GetTranslation("file/load"); } }
            static public string loading_cloud_dives { get { return LocalizationManager.GetTranslation("file/loading_cloud_dives"); } }
            static public string loading_tordefen_desktop_dives { get { return LocalizationManager.GetTranslation("file/loading_tordefen_desktop_dives"); } }
            static public string no_dives_selected { get { return LocalizationManager.GetTranslation("file/no_dives_selected"); } }
            /// <summary>
            /// The five open_ keys each stand alone.
            /// </summary>
            static public string open_database { get { return LocalizationManager.GetTranslation("file/open_database"); } }
            static public string open_dive_log_directory { get { return LocalizationManager.GetTranslation("file/open_dive_log_directory"); } }
            static public string open_file { get { return LocalizationManager.GetTranslation("file/open_file"); } }
            static public string open_file_location { get { return LocalizationManager.GetTranslation("file/open_file_location"); } }
            static public string open_files { get { return LocalizationManager.GetTranslation("file/open_files"); } }
            /// <summary>
            /// data_overwrite is a separate key with the words in the other order.
            /// </summary>
            static public string overwrite_dives { get { return LocalizationManager.GetTranslation("file/overwrite_dives"); } }
            static public string pdf_button_export_to { get { return LocalizationManager.GetTranslation("file/pdf_button_export_to"); } }
            static public string pick_file_location { get { return LocalizationManager.GetTranslation("file/pick_file_location"); } }
            /// <summary>
            /// please_select_a_dive, please_select_a_dive_for_export and
            /// please_select_before_delete are three keys.
            /// </summary>
            static public string please_select_a_dive { get { return LocalizationManager.GetTranslation("file/please_select_a_dive"); } }
            static public string please_select_a_dive_for_export { get { return LocalizationManager.GetTranslation("file/please_select_a_dive_for_export"); } }
            static public string please_select_before_delete { get { return LocalizationManager.GetTranslation("file/please_select_before_delete"); } }
            /// <summary>
            /// print and print_to_pdf are here under file/, apart from the printing class keys.
            /// </summary>
            static public string print { get { return LocalizationManager.GetTranslation("file/print"); } }
            static public string print_to_pdf { get { return LocalizationManager.GetTranslation("file/print_to_pdf"); } }
            /// <summary>
            /// save and save_as_new are two keys.
            /// </summary>
            static public string save { get { return LocalizationManager.GetTranslation("file/save"); } }
            static public string save_as_new { get { return LocalizationManager.GetTranslation("file/save_as_new"); } }
            /// <summary>
            /// The three selected_dives_as_ keys each name one output choice.
            /// </summary>
            static public string selected_dives_as_import_type_files { get { return LocalizationManager.GetTranslation("file/selected_dives_as_import_type_files"); } }
            static public string selected_dives_as_json { get { return LocalizationManager.GetTranslation("file/selected_dives_as_json"); } }
            static public string selected_dives_as_summary_csv { get { return LocalizationManager.GetTranslation("file/selected_dives_as_summary_csv"); } }
            /// <summary>
            /// The property name and its key are the same short token. It must be kept exactly as
            /// written.
            /// </summary>
            static public string swlogzp { get { return LocalizationManager.GetTranslation("file/swlogzp"); } }
            /// <summary>
            /// The full phrase is the key.
            /// </summary>
            static public string wait_while_export_database { get { return LocalizationManager.GetTranslation("file/wait_while_export_database"); } }
        }
        /// <summary>
        /// Every key in this class starts with "gps/".
        /// </summary>
        public static class gps
        {
            /// <summary>
            /// dive_details/site is a separate, shorter key.
            /// </summary>
            static public string dive_site { get { return LocalizationManager.GetTranslation("gps/dive_site"); } }
            /// <summary>
            /// gps_entry and gps_exit are separate from gps_place_entry and gps_place_exit.
            /// </summary>
            static public string gps_entry { get { return LocalizationManager.GetTranslation("gps/gps_entry"); } }
            static public string gps_exit { get { return LocalizationManager.GetTranslation("gps/gps_exit"); } }
            /// <summary>
            /// gps_latitude and gps_longitude are a pair of keys.
            /// </summary>
            static public string gps_latitude { get { return LocalizationManager.GetTranslation("gps/gps_latitude"); } }
            static public string gps_longitude { get { return LocalizationManager.GetTranslation("gps/gps_longitude"); } }
            /// <summary>
            /// gps_marker and marker_info are two different keys.
            /// </summary>
            static public string gps_marker { get { return LocalizationManager.GetTranslation("gps/gps_marker"); } }
            static public string gps_place_entry { get { return LocalizationManager.GetTranslation("gps/gps_place_entry"); } }
            static public string gps_place_exit { get { return LocalizationManager.GetTranslation("gps/gps_place_exit"); } }
            static public string locations { get { return LocalizationManager.GetTranslation("gps/locations"); } }
            static public string marker_info { get { return LocalizationManager.GetTranslation("gps/marker_info"); } }
            /// <summary>
            /// Separate from dive_stats/all_sites.
            /// </summary>
            static public string my_dive_sites { get { return LocalizationManager.GetTranslation("gps/my_dive_sites"); } }
            static public string search_options { get { return LocalizationManager.GetTranslation("gps/search_options"); } }
            static public string set_location { get { return LocalizationManager.GetTranslation("gps/set_location"); } }
        }
        /// <summary>
        /// Every key in this class starts with "graph/". The menu.graph property looks up
        /// "menu/graph", which is a different key.
        /// </summary>
        public static class graph
        {
            /// <summary>
            /// This key comes before the next one, which breaks alphabetical order here. The order
            /// of entries has no effect on lookup.
            /// </summary>
            static public string animations { get { return LocalizationManager.GetTranslation("graph/animations"); } }
            static public string albevia_pump_event { get { return LocalizationManager.GetTranslation("graph/albevia_pump_event"); } }
            static public string buoyancy_reset { get { return LocalizationManager.GetTranslation("graph/buoyancy_reset"); } }
            static public string graph_analysis { get { return LocalizationManager.GetTranslation("graph/graph_analysis"); } }
            /// <summary>
            /// The full name is the key text.
            /// </summary>
            static public string graph_clamp_duration { get { return LocalizationManager.GetTranslation("graph/graph_clamp_duration"); } }
            static public string graph_comparison { get { return LocalizationManager.GetTranslation("graph/graph_comparison"); } }
            static public string graph_controls_position { get { return LocalizationManager.GetTranslation("graph/graph_controls_position"); } }
            static public string graph_data { get { return LocalizationManager.GetTranslation("graph/graph_data"); } }
            static public string graph_display { get { return LocalizationManager.GetTranslation("graph/graph_display"); } }
            /// <summary>
            /// The three graph_displaytype_ keys end in range, sequential and standard.
            /// </summary>
            static public string graph_displaytype_range { get { return LocalizationManager.GetTranslation("graph/graph_displaytype_range"); } }
            static public string graph_displaytype_sequential { get { return LocalizationManager.GetTranslation("graph/graph_displaytype_sequential"); } }
            static public string graph_displaytype_standard { get { return LocalizationManager.GetTranslation("graph/graph_displaytype_standard"); } }
            /// <summary>
            /// graph_drag and graph_free are two separate keys.
            /// </summary>
            static public string graph_drag { get { return LocalizationManager.GetTranslation("graph/graph_drag"); } }
            static public string graph_events { get { return LocalizationManager.GetTranslation("graph/graph_events"); } }
            static public string graph_free { get { return LocalizationManager.GetTranslation("graph/graph_free"); } }
            static public string graph_grid { get { return LocalizationManager.GetTranslation("graph/graph_grid"); } }
            static public string graph_interaction { get { return LocalizationManager.GetTranslation("graph/graph_interaction"); } }
            /// <summary>
            /// graph_left and graph_right are a pair of keys.
            /// </summary>
            static public string graph_left { get { return LocalizationManager.GetTranslation("graph/graph_left"); } }
            static public string graph_milestones { get { return LocalizationManager.GetTranslation("graph/graph_milestones"); } }
            /// <summary>
            /// The four graph_panel_ keys here sit under graph/, apart from
            /// common/graph_panel_none.
            /// </summary>
            static public string graph_panel_all_info { get { return LocalizationManager.GetTranslation("graph/graph_panel_all_info"); } }
            static public string graph_panel_hover { get { return LocalizationManager.GetTranslation("graph/graph_panel_hover"); } }
            static public string graph_panel_info_panel { get { return LocalizationManager.GetTranslation("graph/graph_panel_info_panel"); } }
            static public string graph_panel_position { get { return LocalizationManager.GetTranslation("graph/graph_panel_position"); } }
            /// <summary>
            /// The three graph_pressure_ keys spell their fractions as words, and those words are
            /// the key text.
            /// </summary>
            static public string graph_pressure_onehalf { get { return LocalizationManager.GetTranslation("graph/graph_pressure_onehalf"); } }
            static public string graph_pressure_onethird { get { return LocalizationManager.GetTranslation("graph/graph_pressure_onethird"); } }
            static public string graph_pressure_twothirds { get { return LocalizationManager.GetTranslation("graph/graph_pressure_twothirds"); } }
            static public string graph_right { get { return LocalizationManager.GetTranslation("graph/graph_right"); } }
            /// <summary>
            /// pumping and purging are two keys.
            /// </summary>
            static public string pumping { get { return LocalizationManager.GetTranslation("graph/pumping"); } }
            static public string purging { get { return LocalizationManager.GetTranslation("graph/purging"); } }
        }
        /// <summary>
        /// Every key in this class starts with "layout/". This class name matches the menu.layout
        /// property, which reads "menu/layout" instead.
        /// </summary>
        public static class layout
        {
            /// <summary>
            /// The six _label keys here each name one layout area.
            /// </summary>
            static public string computer_label { get { return LocalizationManager.GetTranslation("layout/computer_label"); } }
            static public string dive_list_label { get { return LocalizationManager.GetTranslation("layout/dive_list_label"); } }
            static public string environment_label { get { return LocalizationManager.GetTranslation("layout/environment_label"); } }
            static public string gases_label { get { return LocalizationManager.GetTranslation("layout/gases_label"); } }
            static public string gear_label { get { return LocalizationManager.GetTranslation("layout/gear_label"); } }
            static public string graph_label { get { return LocalizationManager.GetTranslation("layout/graph_label"); } }
            /// <summary>
            /// The four load_*_layout keys are separate terms.
            /// </summary>
            static public string load_cloud_layout { get { return LocalizationManager.GetTranslation("layout/load_cloud_layout"); } }
            static public string load_custom_layout { get { return LocalizationManager.GetTranslation("layout/load_custom_layout"); } }
            static public string load_desktop_layout { get { return LocalizationManager.GetTranslation("layout/load_desktop_layout"); } }
            static public string load_full_screen_layout { get { return LocalizationManager.GetTranslation("layout/load_full_screen_layout"); } }
            static public string problems_label { get { return LocalizationManager.GetTranslation("layout/problems_label"); } }
            /// <summary>
            /// Only custom has a save_ key in this class.
            /// </summary>
            static public string save_custom_layout { get { return LocalizationManager.GetTranslation("layout/save_custom_layout"); } }
            static public string stats_label { get { return LocalizationManager.GetTranslation("layout/stats_label"); } }
            static public string summary_label { get { return LocalizationManager.GetTranslation("layout/summary_label"); } }
        }
        /// <summary>
        /// Every key in this class starts with "menu/". Several names here match nested class names
        /// (file, graph, layout, profile, settings, sync), but each property reads its own "menu/"
        /// key.
        /// </summary>
        public static class menu
        {
            /// <summary>
            /// dc_bt/auto_connect is a different key.
            /// </summary>
            static public string connect { get { return LocalizationManager.GetTranslation("menu/connect"); } }
            static public string file { get { return LocalizationManager.GetTranslation("menu/file"); } }
            static public string graph { get { return LocalizationManager.GetTranslation("menu/graph"); } }
            /// <summary>
            /// The abbreviation key is separate from the sync entry below.
            /// </summary>
            static public string label_sync_abbreviation { get { return LocalizationManager.GetTranslation("menu/label_sync_abbreviation"); } }
            static public string layout { get { return LocalizationManager.GetTranslation("menu/layout"); } }
            static public string profile { get { return LocalizationManager.GetTranslation("menu/profile"); } }
            static public string settings { get { return LocalizationManager.GetTranslation("menu/settings"); } }
            static public string sync { get { return LocalizationManager.GetTranslation("menu/sync"); } }
        }
        /// <summary>
        /// Every key in this class starts with "os/".
        /// </summary>
        public static class os
        {
            /// <summary>
            /// settings/portrait and the landscape_ keys are separate from this one.
            /// </summary>
            static public string mobile_device_orientation { get { return LocalizationManager.GetTranslation("os/mobile_device_orientation"); } }
            /// <summary>
            /// dc_bt/requires_permission_bluetooth is a different key.
            /// </summary>
            static public string please_accept_permission { get { return LocalizationManager.GetTranslation("os/please_accept_permission"); } }
        }
        /// <summary>
        /// Every key in this class starts with "printing/".
        /// </summary>
        public static class printing
        {
            /// <summary>
            /// The five f_pdf_ keys each carry digit suffixes that belong to their key.
            /// </summary>
            static public string f_pdf_error_message_sharing_violation_0 { get { return LocalizationManager.GetTranslation("printing/f_pdf_error_message_sharing_violation_0"); } }
            static public string f_pdf_error_message_template_not_found_0 { get { return LocalizationManager.GetTranslation("printing/f_pdf_error_message_template_not_found_0"); } }
            static public string f_pdf_message_progress_bar_0_1 { get { return LocalizationManager.GetTranslation("printing/f_pdf_message_progress_bar_0_1"); } }
            static public string f_pdf_message_result_problems_0 { get { return LocalizationManager.GetTranslation("printing/f_pdf_message_result_problems_0"); } }
            static public string f_pdf_message_result_success_0 { get { return LocalizationManager.GetTranslation("printing/f_pdf_message_result_success_0"); } }
            /// <summary>
            /// title_font_picker is a separate key.
            /// </summary>
            static public string font_sample_character { get { return LocalizationManager.GetTranslation("printing/font_sample_character"); } }
            static public string label_custom_template { get { return LocalizationManager.GetTranslation("printing/label_custom_template"); } }
            static public string label_dive_per_file { get { return LocalizationManager.GetTranslation("printing/label_dive_per_file"); } }
            /// <summary>
            /// support/label_include_export_result is a different key under another prefix.
            /// </summary>
            static public string label_include_error_report { get { return LocalizationManager.GetTranslation("printing/label_include_error_report"); } }
            /// <summary>
            /// pdf_error_message_generic_error and pdf_error_message_no_dive_logs_added are
            /// separate keys.
            /// </summary>
            static public string pdf_error_message_generic_error { get { return LocalizationManager.GetTranslation("printing/pdf_error_message_generic_error"); } }
            static public string pdf_error_message_no_dive_logs_added { get { return LocalizationManager.GetTranslation("printing/pdf_error_message_no_dive_logs_added"); } }
            /// <summary>
            /// The pdf_title_ keys below are separate from this pdf_error_title key.
            /// </summary>
            static public string pdf_error_title { get { return LocalizationManager.GetTranslation("printing/pdf_error_title"); } }
            static public string pdf_message_loading_file_select { get { return LocalizationManager.GetTranslation("printing/pdf_message_loading_file_select"); } }
            static public string pdf_message_printing { get { return LocalizationManager.GetTranslation("printing/pdf_message_printing"); } }
            /// <summary>
            /// The three pdf_message_result_ keys each stand alone.
            /// </summary>
            static public string pdf_message_result_please_try_again { get { return LocalizationManager.GetTranslation("printing/pdf_message_result_please_try_again"); } }
            static public string pdf_message_result_problem_missing_divelogs { get { return LocalizationManager.GetTranslation("printing/pdf_message_result_problem_missing_divelogs"); } }
            static public string pdf_message_result_problem_no_fields { get { return LocalizationManager.GetTranslation("printing/pdf_message_result_problem_no_fields"); } }
            static public string pdf_message_save_location { get { return LocalizationManager.GetTranslation("printing/pdf_message_save_location"); } }
            static public string pdf_title_load_template { get { return LocalizationManager.GetTranslation("printing/pdf_title_load_template"); } }
            static public string pdf_title_loading { get { return LocalizationManager.GetTranslation("printing/pdf_title_loading"); } }
            static public string pdf_title_result { get { return LocalizationManager.GetTranslation("printing/pdf_title_result"); } }
            static public string pdf_title_save_location { get { return LocalizationManager.GetTranslation("printing/pdf_title_save_location"); } }
            static public string pdf_title_sharing_error { get { return LocalizationManager.GetTranslation("printing/pdf_title_sharing_error"); } }
            /// <summary>
            /// file/delete_selected_dive_logs is a different key.
            /// </summary>
            static public string selected_dive_logs { get { return LocalizationManager.GetTranslation("printing/selected_dive_logs"); } }
            static public string title_font_picker { get { return LocalizationManager.GetTranslation("printing/title_font_picker"); } }
        }
        /// <summary>
        /// Every key in this class starts with "profile/".
        /// </summary>
        public static class profile
        {
            /// <summary>
            /// Separate from profile/recover and recover_password.
            /// </summary>
            static public string account_recovery_complete { get { return LocalizationManager.GetTranslation("profile/account_recovery_complete"); } }
            static public string albevia_permissions_agreement { get { return LocalizationManager.GetTranslation("profile/albevia_permissions_agreement"); } }
            static public string albevia_token_missing { get { return LocalizationManager.GetTranslation("profile/albevia_token_missing"); } }
            /// <summary>
            /// The b_ and bf_ prefixes are part of these key names, and the code gives them no
            /// meaning.
            /// </summary>
            static public string b_cloud_account_offline_blurb { get { return LocalizationManager.GetTranslation("profile/b_cloud_account_offline_blurb"); } }
            static public string b_cloud_account_online_blurb { get { return LocalizationManager.GetTranslation("profile/b_cloud_account_online_blurb"); } }
            static public string b_cloud_autosync_disabled_blurb { get { return LocalizationManager.GetTranslation("profile/b_cloud_autosync_disabled_blurb"); } }
            static public string b_corruptdb_tryrepair { get { return LocalizationManager.GetTranslation("profile/b_corruptdb_tryrepair"); } }
            /// <summary>
            /// b_creating_cloud_account and b_creating_local_account are a pair of keys.
            /// </summary>
            static public string b_creating_cloud_account { get { return LocalizationManager.GetTranslation("profile/b_creating_cloud_account"); } }
            static public string b_creating_local_account { get { return LocalizationManager.GetTranslation("profile/b_creating_local_account"); } }
            static public string b_delete_local_account { get { return LocalizationManager.GetTranslation("profile/b_delete_local_account"); } }
            static public string b_local_account_blurb { get { return LocalizationManager.GetTranslation("profile/b_local_account_blurb"); } }
            static public string bf_corrupt_account { get { return LocalizationManager.GetTranslation("profile/bf_corrupt_account"); } }
            /// <summary>
            /// Separate from common/cloud.
            /// </summary>
            static public string cloud_dive_logs { get { return LocalizationManager.GetTranslation("profile/cloud_dive_logs"); } }
            static public string cloud_quick_start_guide { get { return LocalizationManager.GetTranslation("profile/cloud_quick_start_guide"); } }
            static public string community { get { return LocalizationManager.GetTranslation("profile/community"); } }
            /// <summary>
            /// password and confirm_password are separate keys.
            /// </summary>
            static public string confirm_password { get { return LocalizationManager.GetTranslation("profile/confirm_password"); } }
            static public string connecting_to_server { get { return LocalizationManager.GetTranslation("profile/connecting_to_server"); } }
            static public string consent_agreement_shearwater_experience { get { return LocalizationManager.GetTranslation("profile/consent_agreement_shearwater_experience"); } }
            static public string contact_us { get { return LocalizationManager.GetTranslation("profile/contact_us"); } }
            /// <summary>
            /// create_cloud_account and create_local_account are two keys.
            /// </summary>
            static public string create_cloud_account { get { return LocalizationManager.GetTranslation("profile/create_cloud_account"); } }
            static public string create_local_account { get { return LocalizationManager.GetTranslation("profile/create_local_account"); } }
            static public string decline_terms_of_service { get { return LocalizationManager.GetTranslation("profile/decline_terms_of_service"); } }
            static public string delete_known_account { get { return LocalizationManager.GetTranslation("profile/delete_known_account"); } }
            static public string delete_local_data { get { return LocalizationManager.GetTranslation("profile/delete_local_data"); } }
            static public string display_name { get { return LocalizationManager.GetTranslation("profile/display_name"); } }
            /// <summary>
            /// Separate from profile/sign_in and login.
            /// </summary>
            static public string error_on_sign_in { get { return LocalizationManager.GetTranslation("profile/error_on_sign_in"); } }
            /// <summary>
            /// The _you_need_0 ending is part of the key.
            /// </summary>
            static public string f_about_window_open_url_you_need_0 { get { return LocalizationManager.GetTranslation("profile/f_about_window_open_url_you_need_0"); } }
            static public string f_agree_to_tordefens_0_1 { get { return LocalizationManager.GetTranslation("profile/f_agree_to_tordefens_0_1"); } }
            static public string f_allow_sharing_with_0 { get { return LocalizationManager.GetTranslation("profile/f_allow_sharing_with_0"); } }
            /// <summary>
            /// Each f_ key in this class has one or two digit suffixes that belong to its key.
            /// </summary>
            static public string f_forgot_password_success_0 { get { return LocalizationManager.GetTranslation("profile/f_forgot_password_success_0"); } }
            static public string f_login_error_default_error_0 { get { return LocalizationManager.GetTranslation("profile/f_login_error_default_error_0"); } }
            static public string f_recover_password_generic_error_0 { get { return LocalizationManager.GetTranslation("profile/f_recover_password_generic_error_0"); } }
            static public string f_registration_success_0 { get { return LocalizationManager.GetTranslation("profile/f_registration_success_0"); } }
            static public string f_repair_metadata_connection_error_0 { get { return LocalizationManager.GetTranslation("profile/f_repair_metadata_connection_error_0"); } }
            static public string f_repair_metadata_error_0 { get { return LocalizationManager.GetTranslation("profile/f_repair_metadata_error_0"); } }
            /// <summary>
            /// f_send_verification_throttled_error_0 and f_send_verification_unable_to_send_error_0
            /// are separate keys.
            /// </summary>
            static public string f_send_verification_throttled_error_0 { get { return LocalizationManager.GetTranslation("profile/f_send_verification_throttled_error_0"); } }
            static public string f_send_verification_unable_to_send_error_0 { get { return LocalizationManager.GetTranslation("profile/f_send_verification_unable_to_send_error_0"); } }
            /// <summary>
            /// session_expired, session_expired_reenter_password and login_panel_session_expired
            /// are other keys. Only this one has the suffix.
            /// </summary>
            static public string f_session_expired_0 { get { return LocalizationManager.GetTranslation("profile/f_session_expired_0"); } }
            static public string f_transfer_dives_complete_description_0 { get { return LocalizationManager.GetTranslation("profile/f_transfer_dives_complete_description_0"); } }
            static public string f_user_already_exists_0 { get { return LocalizationManager.GetTranslation("profile/f_user_already_exists_0"); } }
            /// <summary>
            /// The _string part comes before the _0 suffix.
            /// </summary>
            static public string f_user_does_not_exist_string_0 { get { return LocalizationManager.GetTranslation("profile/f_user_does_not_exist_string_0"); } }
            static public string faq { get { return LocalizationManager.GetTranslation("profile/faq"); } }
            static public string feature_not_available_offline { get { return LocalizationManager.GetTranslation("profile/feature_not_available_offline"); } }
            /// <summary>
            /// validation/click_forgot_password is a different key.
            /// </summary>
            static public string forgotten_my_password { get { return LocalizationManager.GetTranslation("profile/forgotten_my_password"); } }
            static public string generic_verify_error { get { return LocalizationManager.GetTranslation("profile/generic_verify_error"); } }
            /// <summary>
            /// go_online, go_online_error and go_online_success are three keys.
            /// </summary>
            static public string go_online { get { return LocalizationManager.GetTranslation("profile/go_online"); } }
            static public string go_online_error { get { return LocalizationManager.GetTranslation("profile/go_online_error"); } }
            static public string go_online_success { get { return LocalizationManager.GetTranslation("profile/go_online_success"); } }
            static public string import_known_account { get { return LocalizationManager.GetTranslation("profile/import_known_account"); } }
            /// <summary>
            /// This key and ncorrect_password_error below are two separate keys. Each reads its own
            /// stored text.
            /// </summary>
            static public string incorrect_password_error { get { return LocalizationManager.GetTranslation("profile/incorrect_password_error"); } }
            /// <summary>
            /// internet_not_available, internet_not_on_string and no_network_detected are separate
            /// keys.
            /// </summary>
            static public string internet_not_available { get { return LocalizationManager.GetTranslation("profile/internet_not_available"); } }
            static public string internet_not_on_string { get { return LocalizationManager.GetTranslation("profile/internet_not_on_string"); } }
            static public string known_user_accounts { get { return LocalizationManager.GetTranslation("profile/known_user_accounts"); } }
            /// <summary>
            /// label_accounts, label_guest and label_new_account stand alone.
            /// </summary>
            static public string label_accounts { get { return LocalizationManager.GetTranslation("profile/label_accounts"); } }
            static public string label_guest { get { return LocalizationManager.GetTranslation("profile/label_guest"); } }
            static public string label_new_account { get { return LocalizationManager.GetTranslation("profile/label_new_account"); } }
            static public string last_synced { get { return LocalizationManager.GetTranslation("profile/last_synced"); } }
            static public string local_account { get { return LocalizationManager.GetTranslation("profile/local_account"); } }
            /// <summary>
            /// log_out and sign_out are two different keys.
            /// </summary>
            static public string log_out { get { return LocalizationManager.GetTranslation("profile/log_out"); } }
            /// <summary>
            /// logged_in_successfully and login_success are two keys.
            /// </summary>
            static public string logged_in_successfully { get { return LocalizationManager.GetTranslation("profile/logged_in_successfully"); } }
            /// <summary>
            /// login and sign_in are separate keys.
            /// </summary>
            static public string login { get { return LocalizationManager.GetTranslation("profile/login"); } }
            static public string login_panel_session_expired { get { return LocalizationManager.GetTranslation("profile/login_panel_session_expired"); } }
            static public string login_success { get { return LocalizationManager.GetTranslation("profile/login_success"); } }
            /// <summary>
            /// login_timeout_description and login_timeout_title are a pair.
            /// </summary>
            static public string login_timeout_description { get { return LocalizationManager.GetTranslation("profile/login_timeout_description"); } }
            static public string login_timeout_title { get { return LocalizationManager.GetTranslation("profile/login_timeout_title"); } }
            static public string manage_accounts { get { return LocalizationManager.GetTranslation("profile/manage_accounts"); } }
            static public string must_be_valid_email { get { return LocalizationManager.GetTranslation("profile/must_be_valid_email"); } }
            /// <summary>
            /// This name differs from incorrect_password_error above by its first letter. It looks
            /// up a distinct key, so edits to one do not affect the other.
            /// </summary>
            static public string ncorrect_password_error { get { return LocalizationManager.GetTranslation("profile/ncorrect_password_error"); } }
            static public string no_communication_with_server_response { get { return LocalizationManager.GetTranslation("profile/no_communication_with_server_response"); } }
            static public string no_network_detected { get { return LocalizationManager.GetTranslation("profile/no_network_detected"); } }
            static public string not_connected { get { return LocalizationManager.GetTranslation("profile/not_connected"); } }
            /// <summary>
            /// profile_not_verified is a different key.
            /// </summary>
            static public string not_yet_verified { get { return LocalizationManager.GetTranslation("profile/not_yet_verified"); } }
            static public string online { get { return LocalizationManager.GetTranslation("profile/online"); } }
            static public string password { get { return LocalizationManager.GetTranslation("profile/password"); } }
            /// <summary>
            /// Separate from validation/password_requirement.
            /// </summary>
            static public string password_cannot_be_empty { get { return LocalizationManager.GetTranslation("profile/password_cannot_be_empty"); } }
            /// <summary>
            /// The plural passwords_ here is part of the key.
            /// </summary>
            static public string passwords_different { get { return LocalizationManager.GetTranslation("profile/passwords_different"); } }
            static public string permissions { get { return LocalizationManager.GetTranslation("profile/permissions"); } }
            static public string please_sign_in_again { get { return LocalizationManager.GetTranslation("profile/please_sign_in_again"); } }
            static public string press_profile_to_log_in { get { return LocalizationManager.GetTranslation("profile/press_profile_to_log_in"); } }
            static public string privacy_policy { get { return LocalizationManager.GetTranslation("profile/privacy_policy"); } }
            static public string profile_does_not_exist_locally { get { return LocalizationManager.GetTranslation("profile/profile_does_not_exist_locally"); } }
            static public string profile_not_verified { get { return LocalizationManager.GetTranslation("profile/profile_not_verified"); } }
            /// <summary>
            /// recover and recover_password are separate keys.
            /// </summary>
            static public string recover { get { return LocalizationManager.GetTranslation("profile/recover"); } }
            static public string recover_password { get { return LocalizationManager.GetTranslation("profile/recover_password"); } }
            static public string recovery_email { get { return LocalizationManager.GetTranslation("profile/recovery_email"); } }
            /// <summary>
            /// register and register_new_account are two keys.
            /// </summary>
            static public string register { get { return LocalizationManager.GetTranslation("profile/register"); } }
            static public string register_new_account { get { return LocalizationManager.GetTranslation("profile/register_new_account"); } }
            /// <summary>
            /// The five repair keys here each read their own text.
            /// </summary>
            static public string repair_metadata_body { get { return LocalizationManager.GetTranslation("profile/repair_metadata_body"); } }
            static public string repair_metadata_complete { get { return LocalizationManager.GetTranslation("profile/repair_metadata_complete"); } }
            static public string repair_metadata_result_title { get { return LocalizationManager.GetTranslation("profile/repair_metadata_result_title"); } }
            static public string repair_sync_metadata { get { return LocalizationManager.GetTranslation("profile/repair_sync_metadata"); } }
            static public string repairing_sync_metadata { get { return LocalizationManager.GetTranslation("profile/repairing_sync_metadata"); } }
            /// <summary>
            /// The five resend_verification_ keys stand alone.
            /// </summary>
            static public string resend_verification_body { get { return LocalizationManager.GetTranslation("profile/resend_verification_body"); } }
            static public string resend_verification_cancel { get { return LocalizationManager.GetTranslation("profile/resend_verification_cancel"); } }
            static public string resend_verification_loading { get { return LocalizationManager.GetTranslation("profile/resend_verification_loading"); } }
            static public string resend_verification_response_body { get { return LocalizationManager.GetTranslation("profile/resend_verification_response_body"); } }
            static public string resend_verification_title { get { return LocalizationManager.GetTranslation("profile/resend_verification_title"); } }
            static public string send_verification_response_title { get { return LocalizationManager.GetTranslation("profile/send_verification_response_title"); } }
            /// <summary>
            /// no_communication_with_server_response is a separate key.
            /// </summary>
            static public string server_could_not_be_reached { get { return LocalizationManager.GetTranslation("profile/server_could_not_be_reached"); } }
            static public string session_expired { get { return LocalizationManager.GetTranslation("profile/session_expired"); } }
            static public string session_expired_reenter_password { get { return LocalizationManager.GetTranslation("profile/session_expired_reenter_password"); } }
            static public string sign_in { get { return LocalizationManager.GetTranslation("profile/sign_in"); } }
            static public string sign_out { get { return LocalizationManager.GetTranslation("profile/sign_out"); } }
            /// <summary>
            /// b_cloud_autosync_disabled_blurb is a different key.
            /// </summary>
            static public string state_online_auto_sync_disabled { get { return LocalizationManager.GetTranslation("profile/state_online_auto_sync_disabled"); } }
            static public string switch_accounts { get { return LocalizationManager.GetTranslation("profile/switch_accounts"); } }
            static public string terms_of_service { get { return LocalizationManager.GetTranslation("profile/terms_of_service"); } }
            static public string total_local_dives { get { return LocalizationManager.GetTranslation("profile/total_local_dives"); } }
            static public string transfer_dives_complete_title { get { return LocalizationManager.GetTranslation("profile/transfer_dives_complete_title"); } }
            static public string user_already_verified_error { get { return LocalizationManager.GetTranslation("profile/user_already_verified_error"); } }
            static public string work_offline { get { return LocalizationManager.GetTranslation("profile/work_offline"); } }
            static public string would_you_like_to_go_online { get { return LocalizationManager.GetTranslation("profile/would_you_like_to_go_online"); } }
            /// <summary>
            /// sync/status_update_to_date is a different key under another prefix.
            /// </summary>
            static public string you_re_up_to_date { get { return LocalizationManager.GetTranslation("profile/you_re_up_to_date"); } }
            /// <summary>
            /// These keys mix in capital letters, such as "minLength" and "specialChar". The lookup
            /// key must keep that exact casing.
            /// </summary>
            static public string password_req_lowercase { get { return LocalizationManager.GetTranslation("profile/password_req_lowercase"); } }
            static public string password_req_minLength { get { return LocalizationManager.GetTranslation("profile/password_req_minLength"); } }
            static public string password_req_number { get { return LocalizationManager.GetTranslation("profile/password_req_number"); } }
            static public string password_req_specialChar { get { return LocalizationManager.GetTranslation("profile/password_req_specialChar"); } }
            static public string password_req_uppercase { get { return LocalizationManager.GetTranslation("profile/password_req_uppercase"); } }
            /// <summary>
            /// This key starts with plural passwords_, unlike the password_req_ keys above.
            /// </summary>
            static public string passwords_req_not_met { get { return LocalizationManager.GetTranslation("profile/passwords_req_not_met"); } }
            /// <summary>
            /// new_app_title and new_app_body come after the password keys rather than in
            /// alphabetical order. Lookup does not depend on order.
            /// </summary>
            static public string new_app_title { get { return LocalizationManager.GetTranslation("profile/new_app_title"); } }
            static public string new_app_body { get { return LocalizationManager.GetTranslation("profile/new_app_body"); } }
        }
        /// <summary>
        /// Every key in this class starts with "settings/".
        /// </summary>
        public static class settings
        {
            /// <summary>
            /// The bare auto key is separate from auto_rotation and the auto_sync_ keys.
            /// </summary>
            static public string auto { get { return LocalizationManager.GetTranslation("settings/auto"); } }
            static public string auto_rotation { get { return LocalizationManager.GetTranslation("settings/auto_rotation"); } }
            /// <summary>
            /// The full name is the key.
            /// </summary>
            static public string auto_save_note_time { get { return LocalizationManager.GetTranslation("settings/auto_save_note_time"); } }
            /// <summary>
            /// auto_sync_delay and auto_sync_enable are two keys.
            /// </summary>
            static public string auto_sync_delay { get { return LocalizationManager.GetTranslation("settings/auto_sync_delay"); } }
            static public string auto_sync_enable { get { return LocalizationManager.GetTranslation("settings/auto_sync_enable"); } }
            /// <summary>
            /// "las" is spelled this way in both the name and the key, and the key is matched as
            /// written.
            /// </summary>
            static public string auto_sync_las_update_time { get { return LocalizationManager.GetTranslation("settings/auto_sync_las_update_time"); } }
            /// <summary>
            /// The full name is the key text.
            /// </summary>
            static public string auto_sync_mini_status_visible { get { return LocalizationManager.GetTranslation("settings/auto_sync_mini_status_visible"); } }
            /// <summary>
            /// dc_bt/update_time is a separate key.
            /// </summary>
            static public string auto_update_dc_time { get { return LocalizationManager.GetTranslation("settings/auto_update_dc_time"); } }
            /// <summary>
            /// sync/autosync_description is a different key.
            /// </summary>
            static public string autosync_info_text { get { return LocalizationManager.GetTranslation("settings/autosync_info_text"); } }
            /// <summary>
            /// dive_details/psi is the matching key under another prefix.
            /// </summary>
            static public string bar { get { return LocalizationManager.GetTranslation("settings/bar"); } }
            /// <summary>
            /// bluetooth_mode_dive_computer and bluetooth_mode_legacy are a pair.
            /// </summary>
            static public string bluetooth_mode_dive_computer { get { return LocalizationManager.GetTranslation("settings/bluetooth_mode_dive_computer"); } }
            static public string bluetooth_mode_legacy { get { return LocalizationManager.GetTranslation("settings/bluetooth_mode_legacy"); } }
            /// <summary>
            /// celsius and fahrenheit are separate keys, as are dive_stats/temp_name_ ones.
            /// </summary>
            static public string celsius { get { return LocalizationManager.GetTranslation("settings/celsius"); } }
            static public string check_for_updates { get { return LocalizationManager.GetTranslation("settings/check_for_updates"); } }
            static public string choose_file { get { return LocalizationManager.GetTranslation("settings/choose_file"); } }
            /// <summary>
            /// dive_list_type is a separate key.
            /// </summary>
            static public string classic_list { get { return LocalizationManager.GetTranslation("settings/classic_list"); } }
            /// <summary>
            /// Separate from dc_bt/scan_priority_classic.
            /// </summary>
            static public string classic_protocol_name { get { return LocalizationManager.GetTranslation("settings/classic_protocol_name"); } }
            /// <summary>
            /// Each language name in this class is its own key.
            /// </summary>
            static public string czech { get { return LocalizationManager.GetTranslation("settings/czech"); } }
            /// <summary>
            /// dd_mm_yyyy, mm_dd_yyyy and yyyy_mm_dd are three key texts. The code parses no date
            /// from them.
            /// </summary>
            static public string date_format { get { return LocalizationManager.GetTranslation("settings/date_format"); } }
            static public string dc_download_default { get { return LocalizationManager.GetTranslation("settings/dc_download_default"); } }
            static public string dd_mm_yyyy { get { return LocalizationManager.GetTranslation("settings/dd_mm_yyyy"); } }
            static public string depth_units { get { return LocalizationManager.GetTranslation("settings/depth_units"); } }
            static public string display { get { return LocalizationManager.GetTranslation("settings/display"); } }
            /// <summary>
            /// The key contains a space ("dive feed"), while the property name uses an underscore.
            /// The key string is the one that must match the term.
            /// </summary>
            static public string dive_feed { get { return LocalizationManager.GetTranslation("settings/dive feed"); } }
            /// <summary>
            /// This key follows dive_feed, whose key has a space. Lookup does not depend on entry
            /// order.
            /// </summary>
            static public string dive_computers { get { return LocalizationManager.GetTranslation("settings/dive_computers"); } }
            static public string dive_list_type { get { return LocalizationManager.GetTranslation("settings/dive_list_type"); } }
            static public string enabled { get { return LocalizationManager.GetTranslation("settings/enabled"); } }
            static public string english { get { return LocalizationManager.GetTranslation("settings/english"); } }
            /// <summary>
            /// The five every_ keys spell their times as words. The code reads no interval from
            /// them.
            /// </summary>
            static public string every_five_minutes { get { return LocalizationManager.GetTranslation("settings/every_five_minutes"); } }
            static public string every_one_minute { get { return LocalizationManager.GetTranslation("settings/every_one_minute"); } }
            static public string every_ten_minutes { get { return LocalizationManager.GetTranslation("settings/every_ten_minutes"); } }
            static public string every_thirty_seconds { get { return LocalizationManager.GetTranslation("settings/every_thirty_seconds"); } }
            static public string every_two_minutes { get { return LocalizationManager.GetTranslation("settings/every_two_minutes"); } }
            static public string fahrenheit { get { return LocalizationManager.GetTranslation("settings/fahrenheit"); } }
            static public string feet { get { return LocalizationManager.GetTranslation("settings/feet"); } }
            /// <summary>
            /// fifteen_seconds, five_seconds, ten_seconds, thirty_seconds, one_minute and
            /// five_minutes are key texts, not durations read by this code.
            /// </summary>
            static public string fifteen_seconds { get { return LocalizationManager.GetTranslation("settings/fifteen_seconds"); } }
            static public string five_minutes { get { return LocalizationManager.GetTranslation("settings/five_minutes"); } }
            static public string five_seconds { get { return LocalizationManager.GetTranslation("settings/five_seconds"); } }
            static public string french { get { return LocalizationManager.GetTranslation("settings/french"); } }
            /// <summary>
            /// The full name is the key.
            /// </summary>
            static public string frequency_time { get { return LocalizationManager.GetTranslation("settings/frequency_time"); } }
            static public string german { get { return LocalizationManager.GetTranslation("settings/german"); } }
            /// <summary>
            /// graph_advanced_toggle and graph_grid_style are separate from the graph class keys.
            /// </summary>
            static public string graph_advanced_toggle { get { return LocalizationManager.GetTranslation("settings/graph_advanced_toggle"); } }
            static public string graph_grid_style { get { return LocalizationManager.GetTranslation("settings/graph_grid_style"); } }
            /// <summary>
            /// hidden and visible are a pair of keys.
            /// </summary>
            static public string hidden { get { return LocalizationManager.GetTranslation("settings/hidden"); } }
            /// <summary>
            /// imperial and metric are two keys.
            /// </summary>
            static public string imperial { get { return LocalizationManager.GetTranslation("settings/imperial"); } }
            static public string italian { get { return LocalizationManager.GetTranslation("settings/italian"); } }
            static public string japanese { get { return LocalizationManager.GetTranslation("settings/japanese"); } }
            static public string korean { get { return LocalizationManager.GetTranslation("settings/korean"); } }
            /// <summary>
            /// landscape_left, landscape_right, portrait and portrait_upside_down are four keys.
            /// </summary>
            static public string landscape_left { get { return LocalizationManager.GetTranslation("settings/landscape_left"); } }
            static public string landscape_right { get { return LocalizationManager.GetTranslation("settings/landscape_right"); } }
            /// <summary>
            /// large, medium and small are separate keys, apart from text_size.
            /// </summary>
            static public string large { get { return LocalizationManager.GetTranslation("settings/large"); } }
            static public string medium { get { return LocalizationManager.GetTranslation("settings/medium"); } }
            static public string meters { get { return LocalizationManager.GetTranslation("settings/meters"); } }
            static public string metric { get { return LocalizationManager.GetTranslation("settings/metric"); } }
            static public string mm_dd_yyyy { get { return LocalizationManager.GetTranslation("settings/mm_dd_yyyy"); } }
            static public string more { get { return LocalizationManager.GetTranslation("settings/more"); } }
            /// <summary>
            /// profile/contact_us is a different key.
            /// </summary>
            static public string more_window_contact_us_you_need { get { return LocalizationManager.GetTranslation("settings/more_window_contact_us_you_need"); } }
            /// <summary>
            /// The bare never key is separate from sync/never_synced_text.
            /// </summary>
            static public string never { get { return LocalizationManager.GetTranslation("settings/never"); } }
            static public string one_minute { get { return LocalizationManager.GetTranslation("settings/one_minute"); } }
            static public string polish { get { return LocalizationManager.GetTranslation("settings/polish"); } }
            static public string portrait { get { return LocalizationManager.GetTranslation("settings/portrait"); } }
            static public string portrait_upside_down { get { return LocalizationManager.GetTranslation("settings/portrait_upside_down"); } }
            static public string portuguese { get { return LocalizationManager.GetTranslation("settings/portuguese"); } }
            static public string russian { get { return LocalizationManager.GetTranslation("settings/russian"); } }
            /// <summary>
            /// The _string ending is part of the key.
            /// </summary>
            static public string select_language_string { get { return LocalizationManager.GetTranslation("settings/select_language_string"); } }
            /// <summary>
            /// shortcut_uisize_mac and shortcut_uisize_win are a pair.
            /// </summary>
            static public string shortcut_uisize_mac { get { return LocalizationManager.GetTranslation("settings/shortcut_uisize_mac"); } }
            static public string shortcut_uisize_win { get { return LocalizationManager.GetTranslation("settings/shortcut_uisize_win"); } }
            /// <summary>
            /// Separate from dive_list/message_card_factory_no_dives.
            /// </summary>
            static public string show_factory_dives { get { return LocalizationManager.GetTranslation("settings/show_factory_dives"); } }
            static public string show_toast { get { return LocalizationManager.GetTranslation("settings/show_toast"); } }
            static public string simplified_chinese { get { return LocalizationManager.GetTranslation("settings/simplified_chinese"); } }
            static public string small { get { return LocalizationManager.GetTranslation("settings/small"); } }
            static public string spanish { get { return LocalizationManager.GetTranslation("settings/spanish"); } }
            static public string ten_seconds { get { return LocalizationManager.GetTranslation("settings/ten_seconds"); } }
            static public string text_size { get { return LocalizationManager.GetTranslation("settings/text_size"); } }
            static public string thirty_seconds { get { return LocalizationManager.GetTranslation("settings/thirty_seconds"); } }
            /// <summary>
            /// twelve_hour and twenty_four_hour are separate keys.
            /// </summary>
            static public string time_format { get { return LocalizationManager.GetTranslation("settings/time_format"); } }
            static public string traditional_chinese { get { return LocalizationManager.GetTranslation("settings/traditional_chinese"); } }
            static public string twelve_hour { get { return LocalizationManager.GetTranslation("settings/twelve_hour"); } }
            static public string twenty_four_hour { get { return LocalizationManager.GetTranslation("settings/twenty_four_hour"); } }
            /// <summary>
            /// Shares its name with the sibling class updates, but reads settings/updates.
            /// </summary>
            static public string updates { get { return LocalizationManager.GetTranslation("settings/updates"); } }
            static public string visible { get { return LocalizationManager.GetTranslation("settings/visible"); } }
            static public string yyyy_mm_dd { get { return LocalizationManager.GetTranslation("settings/yyyy_mm_dd"); } }
        }
        /// <summary>
        /// Every key in this class starts with "support/".
        /// </summary>
        public static class support
        {
            /// <summary>
            /// The android and macios keys are separate terms.
            /// </summary>
            static public string bluetooth_android_permission_location { get { return LocalizationManager.GetTranslation("support/bluetooth_android_permission_location"); } }
            static public string bluetooth_macios_permission_location { get { return LocalizationManager.GetTranslation("support/bluetooth_macios_permission_location"); } }
            /// <summary>
            /// file/body_file_invalid_corrupt is a different key.
            /// </summary>
            static public string body_database_recovery_problem { get { return LocalizationManager.GetTranslation("support/body_database_recovery_problem"); } }
            /// <summary>
            /// clear_app_settings and clear_app_settings_desc are a pair.
            /// </summary>
            static public string clear_app_settings { get { return LocalizationManager.GetTranslation("support/clear_app_settings"); } }
            static public string clear_app_settings_desc { get { return LocalizationManager.GetTranslation("support/clear_app_settings_desc"); } }
            static public string connect_to_albevia { get { return LocalizationManager.GetTranslation("support/connect_to_albevia"); } }
            /// <summary>
            /// critical_alert_body and critical_startup_alert_body are separate keys.
            /// </summary>
            static public string critical_alert_body { get { return LocalizationManager.GetTranslation("support/critical_alert_body"); } }
            static public string critical_startup_alert_body { get { return LocalizationManager.GetTranslation("support/critical_startup_alert_body"); } }
            /// <summary>
            /// Separate from email_support_footer.
            /// </summary>
            static public string critical_startup_email_header { get { return LocalizationManager.GetTranslation("support/critical_startup_email_header"); } }
            static public string desktop_email_support_questionnaire { get { return LocalizationManager.GetTranslation("support/desktop_email_support_questionnaire"); } }
            static public string downloading_diagnostics { get { return LocalizationManager.GetTranslation("support/downloading_diagnostics"); } }
            static public string email_support_footer { get { return LocalizationManager.GetTranslation("support/email_support_footer"); } }
            /// <summary>
            /// Each f_ key in this class has one _0 suffix.
            /// </summary>
            static public string f_please_contact_support_0 { get { return LocalizationManager.GetTranslation("support/f_please_contact_support_0"); } }
            static public string f_profile_login_troubleshooting_0 { get { return LocalizationManager.GetTranslation("support/f_profile_login_troubleshooting_0"); } }
            static public string f_profile_syncing_troubleshooting_0 { get { return LocalizationManager.GetTranslation("support/f_profile_syncing_troubleshooting_0"); } }
            /// <summary>
            /// The four label_ keys here each stand alone.
            /// </summary>
            static public string label_export_account { get { return LocalizationManager.GetTranslation("support/label_export_account"); } }
            static public string label_include_export_result { get { return LocalizationManager.GetTranslation("support/label_include_export_result"); } }
            static public string label_report { get { return LocalizationManager.GetTranslation("support/label_report"); } }
            static public string label_support { get { return LocalizationManager.GetTranslation("support/label_support"); } }
            /// <summary>
            /// The key is spelled "questionaire", unlike desktop_email_support_questionnaire above.
            /// Each spelling is matched exactly.
            /// </summary>
            static public string profile_email_support_questionaire { get { return LocalizationManager.GetTranslation("support/profile_email_support_questionaire"); } }
            /// <summary>
            /// settings/hidden is a different key.
            /// </summary>
            static public string show_hidden { get { return LocalizationManager.GetTranslation("support/show_hidden"); } }
            /// <summary>
            /// dc_bt/startup_image_help_title is the matching title key under another prefix.
            /// </summary>
            static public string startup_image_help { get { return LocalizationManager.GetTranslation("support/startup_image_help"); } }
        }
        /// <summary>
        /// Every key in this class starts with "sync/".
        /// </summary>
        public static class sync
        {
            /// <summary>
            /// The full phrase is the key.
            /// </summary>
            static public string almost_done { get { return LocalizationManager.GetTranslation("sync/almost_done"); } }
            /// <summary>
            /// app_instruction_info and app_instruction_info_title are a pair.
            /// </summary>
            static public string app_instruction_info { get { return LocalizationManager.GetTranslation("sync/app_instruction_info"); } }
            static public string app_instruction_info_title { get { return LocalizationManager.GetTranslation("sync/app_instruction_info_title"); } }
            /// <summary>
            /// prompt_quit_body is a separate key for the body.
            /// </summary>
            static public string application_quit_has_pending_local_change_title { get { return LocalizationManager.GetTranslation("sync/application_quit_has_pending_local_change_title"); } }
            /// <summary>
            /// settings/autosync_info_text is a different key.
            /// </summary>
            static public string autosync_description { get { return LocalizationManager.GetTranslation("sync/autosync_description"); } }
            static public string checking_journal { get { return LocalizationManager.GetTranslation("sync/checking_journal"); } }
            /// <summary>
            /// dive_list/cannot_sync_dive is a separate key.
            /// </summary>
            static public string could_not_sync { get { return LocalizationManager.GetTranslation("sync/could_not_sync"); } }
            /// <summary>
            /// common/f_downloading_0_1 is a different key.
            /// </summary>
            static public string downloading { get { return LocalizationManager.GetTranslation("sync/downloading"); } }
            static public string error_sync_token_mismatch { get { return LocalizationManager.GetTranslation("sync/error_sync_token_mismatch"); } }
            static public string failed_text { get { return LocalizationManager.GetTranslation("sync/failed_text"); } }
            /// <summary>
            /// inserting, sending, updating, upgrading and writing are separate keys.
            /// </summary>
            static public string inserting { get { return LocalizationManager.GetTranslation("sync/inserting"); } }
            static public string known_modified_server_time { get { return LocalizationManager.GetTranslation("sync/known_modified_server_time"); } }
            /// <summary>
            /// label_syncing, syncing and syncing_in_progress_text are three keys.
            /// </summary>
            static public string label_syncing { get { return LocalizationManager.GetTranslation("sync/label_syncing"); } }
            /// <summary>
            /// last_time_synced_text and never_synced_text are a pair. profile/last_synced is
            /// separate.
            /// </summary>
            static public string last_time_synced_text { get { return LocalizationManager.GetTranslation("sync/last_time_synced_text"); } }
            static public string never_synced_text { get { return LocalizationManager.GetTranslation("sync/never_synced_text"); } }
            static public string please_wait_while_syncing { get { return LocalizationManager.GetTranslation("sync/please_wait_while_syncing"); } }
            /// <summary>
            /// prompt_logout_body and prompt_quit_body are two keys.
            /// </summary>
            static public string prompt_logout_body { get { return LocalizationManager.GetTranslation("sync/prompt_logout_body"); } }
            static public string prompt_quit_body { get { return LocalizationManager.GetTranslation("sync/prompt_quit_body"); } }
            /// <summary>
            /// resync and resync_body are a pair.
            /// </summary>
            static public string resync { get { return LocalizationManager.GetTranslation("sync/resync"); } }
            static public string resync_body { get { return LocalizationManager.GetTranslation("sync/resync_body"); } }
            static public string sending { get { return LocalizationManager.GetTranslation("sync/sending"); } }
            static public string server_error { get { return LocalizationManager.GetTranslation("sync/server_error"); } }
            /// <summary>
            /// The four status_ keys here each read their own text.
            /// </summary>
            static public string status_guest { get { return LocalizationManager.GetTranslation("sync/status_guest"); } }
            static public string status_local_pending { get { return LocalizationManager.GetTranslation("sync/status_local_pending"); } }
            static public string status_offline { get { return LocalizationManager.GetTranslation("sync/status_offline"); } }
            static public string status_remote_pending { get { return LocalizationManager.GetTranslation("sync/status_remote_pending"); } }
            /// <summary>
            /// The name reads "update_to_date", and the key uses that same spelling.
            /// </summary>
            static public string status_update_to_date { get { return LocalizationManager.GetTranslation("sync/status_update_to_date"); } }
            static public string syncing { get { return LocalizationManager.GetTranslation("sync/syncing"); } }
            /// <summary>
            /// syncing_in_progress_error_body and _title are a pair.
            /// </summary>
            static public string syncing_in_progress_error_body { get { return LocalizationManager.GetTranslation("sync/syncing_in_progress_error_body"); } }
            static public string syncing_in_progress_error_title { get { return LocalizationManager.GetTranslation("sync/syncing_in_progress_error_title"); } }
            static public string syncing_in_progress_text { get { return LocalizationManager.GetTranslation("sync/syncing_in_progress_text"); } }
            static public string updating { get { return LocalizationManager.GetTranslation("sync/updating"); } }
            static public string upgrading { get { return LocalizationManager.GetTranslation("sync/upgrading"); } }
            static public string writing { get { return LocalizationManager.GetTranslation("sync/writing"); } }
        }
        /// <summary>
        /// Every key in this class starts with "updates/".
        /// </summary>
        public static class updates
        {
            /// <summary>
            /// The b_ prefix is part of the key name.
            /// </summary>
            static public string b_swc_has_updated { get { return LocalizationManager.GetTranslation("updates/b_swc_has_updated"); } }
            /// <summary>
            /// Separate from please_update_cloud.
            /// </summary>
            static public string cloud_update { get { return LocalizationManager.GetTranslation("updates/cloud_update"); } }
            /// <summary>
            /// The trailing underscore belongs to the key.
            /// </summary>
            static public string cloud_update_manager_display_application_update_ { get { return LocalizationManager.GetTranslation("updates/cloud_update_manager_display_application_update_"); } }
            static public string downloading_update { get { return LocalizationManager.GetTranslation("updates/downloading_update"); } }
            /// <summary>
            /// The _0 suffix belongs to the key.
            /// </summary>
            static public string f_desktop_is_up_to_date_0 { get { return LocalizationManager.GetTranslation("updates/f_desktop_is_up_to_date_0"); } }
            static public string label_update { get { return LocalizationManager.GetTranslation("updates/label_update"); } }
            static public string launching_update { get { return LocalizationManager.GetTranslation("updates/launching_update"); } }
            static public string please_update_cloud { get { return LocalizationManager.GetTranslation("updates/please_update_cloud"); } }
            /// <summary>
            /// update_app_to_latest and update_to_latest are two keys.
            /// </summary>
            static public string update_app_to_latest { get { return LocalizationManager.GetTranslation("updates/update_app_to_latest"); } }
            static public string update_database_prompt { get { return LocalizationManager.GetTranslation("updates/update_database_prompt"); } }
            static public string update_process_generic { get { return LocalizationManager.GetTranslation("updates/update_process_generic"); } }
            static public string update_to_latest { get { return LocalizationManager.GetTranslation("updates/update_to_latest"); } }
            /// <summary>
            /// The v2 and v3 are part of the key text. Nothing here reads a version.
            /// </summary>
            static public string upgrade_from_v2_to_v3_affirmative { get { return LocalizationManager.GetTranslation("updates/upgrade_from_v2_to_v3_affirmative"); } }
            static public string upgrade_from_v2_to_v3_sync_update { get { return LocalizationManager.GetTranslation("updates/upgrade_from_v2_to_v3_sync_update"); } }
            /// <summary>
            /// dc_bt/manual_release_notes is a different key.
            /// </summary>
            static public string view_release_notes { get { return LocalizationManager.GetTranslation("updates/view_release_notes"); } }
        }
        /// <summary>
        /// Every key in this class starts with "validation/".
        /// </summary>
        public static class validation
        {
            /// <summary>
            /// The full phrase is the key.
            /// </summary>
            static public string emojis_not_allowed { get { return LocalizationManager.GetTranslation("validation/emojis_not_allowed"); } }
            /// <summary>
            /// This f_ key has no digit suffix, unlike the other f_ entries. It looks up exactly
            /// this name.
            /// </summary>
            static public string f_char_count_range { get { return LocalizationManager.GetTranslation("validation/f_char_count_range"); } }
            /// <summary>
            /// Like f_char_count_range, this f_ key has no digit suffix.
            /// </summary>
            static public string f_minimum_number_of_chars { get { return LocalizationManager.GetTranslation("validation/f_minimum_number_of_chars"); } }
            static public string invalid_hex_characters { get { return LocalizationManager.GetTranslation("validation/invalid_hex_characters"); } }
            /// <summary>
            /// The profile/password_req_ keys are separate from this one.
            /// </summary>
            static public string password_requirement { get { return LocalizationManager.GetTranslation("validation/password_requirement"); } }
            /// <summary>
            /// The four requirement_ keys here have no minLength entry, unlike profile's
            /// password_req_ set.
            /// </summary>
            static public string requirement_lowercase { get { return LocalizationManager.GetTranslation("validation/requirement_lowercase"); } }
            static public string requirement_number { get { return LocalizationManager.GetTranslation("validation/requirement_number"); } }
            static public string requirement_special { get { return LocalizationManager.GetTranslation("validation/requirement_special"); } }
            static public string requirement_uppercase { get { return LocalizationManager.GetTranslation("validation/requirement_uppercase"); } }
            /// <summary>
            /// enhanced_password and the two keys below come after the requirement_ entries,
            /// outside alphabetical order. Lookup does not depend on order.
            /// </summary>
            static public string enhanced_password { get { return LocalizationManager.GetTranslation("validation/enhanced_password"); } }
            static public string contains_invalid_characters { get { return LocalizationManager.GetTranslation("validation/contains_invalid_characters"); } }
            /// <summary>
            /// profile/forgotten_my_password is a separate key.
            /// </summary>
            static public string click_forgot_password { get { return LocalizationManager.GetTranslation("validation/click_forgot_password"); } }
        }
    }
}
