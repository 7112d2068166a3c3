/*
 * Holds string constants whose values are slash-separated term keys, so that other code can name a
 * key through a checked identifier instead of retyping the string. Each nested static class
 * gathers the keys that share one category prefix, and every value inside such a class begins with
 * that class's name and a slash; for example, ScriptTerms.menu.sync holds "menu/sync". The few
 * constants declared directly on ScriptTerms hold bare keys with no slash. There is no method, no
 * mutable state and no call order: each member is an independent compile-time constant that code
 * reads wherever it needs that exact key.
 */
namespace I2.Loc
{
    /// <summary>
    /// Static container that cannot be instantiated; members are reached as
    /// ScriptTerms.category.name, or ScriptTerms.name for the root-level keys just below. Every
    /// member is a const field, so each value can appear in a switch case label, an attribute
    /// argument or another constant expression. Code in another assembly that references one of
    /// these constants keeps the value it was built with until it is rebuilt, so editing a value
    /// here is not seen there until then.
    /// </summary>
    public static class ScriptTerms
    {
        /// <summary>
        /// Root-level keys have no category segment: the value is the bare key, such as
        /// "clmn_name_site", with no slash. A term placed under a category must go in the matching
        /// nested class with a "category/" prefix instead. Moving a key between the root and a
        /// category changes its text, and any lookup by the old text stops matching it.
        /// </summary>
        public const string clmn_name_computer_model = "clmn_name_computer_model";
        public const string clmn_name_date_time = "clmn_name_date_time";
        public const string clmn_name_depth = "clmn_name_depth";
        /// <summary>
        /// The eight clmn_name_ keys form a family only by their shared prefix. Nothing in this
        /// class enumerates them, so code that needs all of them, for example to label a set of
        /// columns, has to list each constant itself. Adding a ninth key here adds it to no such
        /// list.
        /// </summary>
        public const string clmn_name_dive_number = "clmn_name_dive_number";
        public const string clmn_name_dive_type = "clmn_name_dive_type";
        public const string clmn_name_location = "clmn_name_location";
        public const string clmn_name_serial = "clmn_name_serial";
        public const string clmn_name_site = "clmn_name_site";
        /// <summary>
        /// The identifier and the value are the same text for every root-level key, so these keys
        /// can be searched for in code and in other data by the same word.
        /// </summary>
        public const string missing_devices = "missing_devices";
        /// <summary>
        /// The digits in other_1, other_2 and other_3 are literal parts of three separate keys;
        /// nothing here builds a key from a number. Code that picks one of them from an integer
        /// must map each value explicitly, and an input of 4 has no matching constant in this
        /// class.
        /// </summary>
        public const string other_1 = "other_1";
        public const string other_2 = "other_2";
        public const string other_3 = "other_3";
        /// <summary>
        /// The root key "rotation" is distinct from "settings/auto_rotation" and from the
        /// orientation keys under settings; the strings differ in full, so a lookup by one never
        /// finds the others.
        /// </summary>
        public const string rotation = "rotation";
        public const string scale = "scale";
        /// <summary>
        /// "select_all" at the root and "dc_bt/toggle_all" are separate keys; the root key has no
        /// category prefix, which keeps it apart from any same-named key placed under a category
        /// later.
        /// </summary>
        public const string select_all = "select_all";
        public const string standard = "standard";
        /// <summary>
        /// The root key "update_firmware" differs from the dc_bt firmware keys, such as
        /// "dc_bt/install_firmware_update", because the root key has no prefix; two keys with the
        /// same last segment stay distinct as long as their prefixes differ.
        /// </summary>
        public const string update_firmware = "update_firmware";
        public const string version_unrecognized = "version_unrecognized";
        /// <summary>
        /// Category for the "common/" keys. Each value is "common/" followed by the identifier, so
        /// ScriptTerms.common.cancel evaluates to "common/cancel". Renaming the identifier alone
        /// leaves the key untouched, while editing the text after the slash changes which term the
        /// constant names.
        /// </summary>
        public static class common
        {
            public const string about = "common/about";
            public const string accept = "common/accept";
            public const string advanced = "common/advanced";
            public const string advanced_options = "common/advanced_options";
            public const string alert = "common/alert";
            public const string apply = "common/apply";
            /// <summary>
            /// A multi-word phrase is stored as one key segment joined by underscores; the
            /// underscores are part of the key text and are not split or interpreted anywhere in
            /// this class.
            /// </summary>
            public const string are_you_sure = "common/are_you_sure";
            /// <summary>
            /// The three _abbreviation keys here (average, maximum, minimum) and
            /// number_abbreviation are separate strings from the longer "dive_details/average" and
            /// the dive_details max_ and min_ keys. Picking the short or the long form is up to the
            /// caller choosing the constant.
            /// </summary>
            public const string average_abbreviation = "common/average_abbreviation";
            public const string back = "common/back";
            public const string button = "common/button";
            public const string cancel = "common/cancel";
            public const string clear_cache = "common/clear_cache";
            public const string close = "common/close";
            public const string closed = "common/closed";
            public const string closing = "common/closing";
            public const string cloud = "common/cloud";
            public const string computer_language = "common/computer_language";
            public const string confirm = "common/confirm";
            public const string connection_issues = "common/connection_issues";
            public const string copyright_2021_tordefen_research = "common/copyright_2021_tordefen_research";
            public const string country = "common/country";
            public const string custom = "common/custom";
            public const string customize = "common/customize";
            public const string date = "common/date";
            public const string delete = "common/delete";
            public const string delete_selected = "common/delete_selected";
            public const string disabled = "common/disabled";
            public const string disconnected = "common/disconnected";
            public const string disconnecting = "common/disconnecting";
            public const string download = "common/download";
            public const string download_complete = "common/download_complete";
            public const string duration = "common/duration";
            public const string edit = "common/edit";
            public const string email = "common/email";
            public const string error = "common/error";
            /// <summary>
            /// error_code_string, f_error_0 and f_error_code_0_1 are three unrelated keys as far as
            /// this class shows; each holds its own full text and none is derived from another.
            /// </summary>
            public const string error_code_string = "common/error_code_string";
            public const string exit = "common/exit";
            /// <summary>
            /// For the f_ names, the prefix and the trailing digit runs are copied unchanged into
            /// the value: f_downloading_0_1 holds "common/f_downloading_0_1". The digits are plain
            /// characters of the key; nothing in this class supplies or counts any values for them.
            /// </summary>
            public const string f_downloading_0_1 = "common/f_downloading_0_1";
            public const string f_error_0 = "common/f_error_0";
            public const string f_error_code_0_1 = "common/f_error_code_0_1";
            /// <summary>
            /// The digit suffix does not have to start at 0: this key ends in _1_2. Because the
            /// suffix is literal key text, changing it produces a different key rather than a
            /// different argument layout.
            /// </summary>
            public const string f_progress_1_2 = "common/f_progress_1_2";
            public const string general = "common/general";
            public const string graph_panel_none = "common/graph_panel_none";
            public const string help = "common/help";
            public const string info_technical_information = "common/info_technical_information";
            /// <summary>
            /// The word continue is a reserved C# keyword, so it cannot be used on its own as a
            /// field name here. The identifier carries the l_ prefix, and the value repeats that
            /// prefix, giving the key "common/l_continue" rather than "common/continue".
            /// </summary>
            public const string l_continue = "common/l_continue";
            public const string label_complete = "common/label_complete";
            public const string label_exporting = "common/label_exporting";
            public const string label_importing = "common/label_importing";
            /// <summary>
            /// legacy here, "settings/bluetooth_mode_legacy" and the dc_bt switch_old_ keys are all
            /// distinct strings; sharing a word across categories does not link them.
            /// </summary>
            public const string legacy = "common/legacy";
            public const string loading = "common/loading";
            public const string maximum_abbreviation = "common/maximum_abbreviation";
            public const string minimum_abbreviation = "common/minimum_abbreviation";
            public const string model = "common/model";
            public const string more_info = "common/more_info";
            public const string name = "common/name";
            public const string next = "common/next";
            public const string no = "common/no";
            public const string none = "common/none";
            public const string number = "common/number";
            public const string number_abbreviation = "common/number_abbreviation";
            /// <summary>
            /// off and on are ordinary identifiers in C#, so unlike continue they need no prefix,
            /// and their keys are "common/off" and "common/on".
            /// </summary>
            public const string off = "common/off";
            public const string ok = "common/ok";
            public const string on = "common/on";
            public const string options = "common/options";
            public const string pending = "common/pending";
            public const string please_wait = "common/please_wait";
            public const string proceed = "common/proceed";
            public const string quit = "common/quit";
            public const string remaining = "common/remaining";
            public const string repair = "common/repair";
            public const string restart = "common/restart";
            /// <summary>
            /// restart, restart_app, restart_the_app_and_try_again and "dc_bt/dc_restart_the_app"
            /// are four separate keys. Code that shows one of them must pick the matching constant;
            /// none falls back to another.
            /// </summary>
            public const string restart_app = "common/restart_app";
            public const string restart_the_app_and_try_again = "common/restart_the_app_and_try_again";
            public const string search = "common/search";
            public const string selected = "common/selected";
            public const string stopped = "common/stopped";
            public const string success = "common/success";
            public const string time = "common/time";
            /// <summary>
            /// A trailing _string in a name, here and in error_code_string, is part of the key
            /// text, so "common/transfer_in_progress_string" must keep that suffix to match.
            /// </summary>
            public const string transfer_in_progress_string = "common/transfer_in_progress_string";
            public const string troubleshooting = "common/troubleshooting";
            public const string update_detected = "common/update_detected";
            public const string update_failed = "common/update_failed";
            public const string update_now = "common/update_now";
            public const string version = "common/version";
            public const string warning = "common/warning";
            public const string yes = "common/yes";
        }
        /// <summary>
        /// Category for "datetime_numbers/" keys. Seven ago_ keys (day, hour, minute, month,
        /// seconds, week, year) sit beside six f_ago_ keys (days, hours, minutes, months, weeks,
        /// years); ago_seconds is already plural and has no f_ partner in this class. Code that
        /// switches from an ago_ key to its f_ form by unit must therefore handle seconds
        /// separately.
        /// </summary>
        public static class datetime_numbers
        {
            public const string ago_day = "datetime_numbers/ago_day";
            public const string ago_hour = "datetime_numbers/ago_hour";
            public const string ago_minute = "datetime_numbers/ago_minute";
            public const string ago_month = "datetime_numbers/ago_month";
            public const string ago_seconds = "datetime_numbers/ago_seconds";
            public const string ago_week = "datetime_numbers/ago_week";
            public const string ago_year = "datetime_numbers/ago_year";
            /// <summary>
            /// The f_ago_ names carry no digit suffix, unlike most f_ keys in other categories; the
            /// f_ prefix alone is part of the key and does not imply any digit count.
            /// </summary>
            public const string f_ago_days = "datetime_numbers/f_ago_days";
            public const string f_ago_hours = "datetime_numbers/f_ago_hours";
            public const string f_ago_minutes = "datetime_numbers/f_ago_minutes";
            public const string f_ago_months = "datetime_numbers/f_ago_months";
            public const string f_ago_weeks = "datetime_numbers/f_ago_weeks";
            public const string f_ago_years = "datetime_numbers/f_ago_years";
        }
        /// <summary>
        /// Category for "dc_bt/" keys and the largest group in this class.
        /// ScriptTerms.dc_bt.connected evaluates to "dc_bt/connected", which differs from
        /// "dc_bt/dc_connected" a few lines below; similar names here are separate keys, so the
        /// exact constant has to be chosen.
        /// </summary>
        public static class dc_bt
        {
            public const string about_dc_panel = "dc_bt/about_dc_panel";
            public const string add_dc = "dc_bt/add_dc";
            public const string ai_enabled_successfully = "dc_bt/ai_enabled_successfully";
            public const string auto_connect = "dc_bt/auto_connect";
            public const string auto_connect_is_on = "dc_bt/auto_connect_is_on";
            public const string auto_log_download = "dc_bt/auto_log_download";
            public const string battery = "dc_bt/battery";
            public const string bluetooth = "dc_bt/bluetooth";
            public const string bluetooth_has_been_restarted = "dc_bt/bluetooth_has_been_restarted";
            public const string bluetooth_is_turned_off = "dc_bt/bluetooth_is_turned_off";
            public const string bluetooth_le = "dc_bt/bluetooth_le";
            public const string bluetooth_not_enabled_error = "dc_bt/bluetooth_not_enabled_error";
            public const string bluetooth_options = "dc_bt/bluetooth_options";
            public const string bluetooth_scan = "dc_bt/bluetooth_scan";
            public const string bluetooth_scan_priority = "dc_bt/bluetooth_scan_priority";
            public const string browse_for_image = "dc_bt/browse_for_image";
            public const string bt_dual_mode_dc_not_working = "dc_bt/bt_dual_mode_dc_not_working";
            public const string command_success = "dc_bt/command_success";
            public const string computer = "dc_bt/computer";
            public const string computer_info = "dc_bt/computer_info";
            public const string connect_info_prompt = "dc_bt/connect_info_prompt";
            /// <summary>
            /// connected, dc_connected, successfully_connected__ and the f_dc_connected_ keys are
            /// five different strings; none is built from another, and changing one leaves the
            /// others as they are.
            /// </summary>
            public const string connected = "dc_bt/connected";
            public const string connecting = "dc_bt/connecting";
            public const string connecting_to_dc_format = "dc_bt/connecting_to_dc_format";
            public const string could_not_fetch_updates = "dc_bt/could_not_fetch_updates";
            public const string custom_fw_click_warning = "dc_bt/custom_fw_click_warning";
            public const string customize_startup_text_on_computer = "dc_bt/customize_startup_text_on_computer";
            public const string dc_about_dc_panel_list = "dc_bt/dc_about_dc_panel_list";
            public const string dc_connected = "dc_bt/dc_connected";
            public const string dc_disconnected = "dc_bt/dc_disconnected";
            /// <summary>
            /// The suffix _dict_full is part of the key, which is separate from
            /// "dc_bt/error_dict_not_found"; both keep the dc_bt/ prefix.
            /// </summary>
            public const string dc_error_code_dict_full = "dc_bt/dc_error_code_dict_full";
            public const string dc_no_bluetooth_devices_detected = "dc_bt/dc_no_bluetooth_devices_detected";
            public const string dc_restart_the_app = "dc_bt/dc_restart_the_app";
            public const string dc_will_disconnect = "dc_bt/dc_will_disconnect";
            public const string diagnostic_download_failed = "dc_bt/diagnostic_download_failed";
            public const string diagnostics_click_warning = "dc_bt/diagnostics_click_warning";
            public const string diagnostics_downloaded_error = "dc_bt/diagnostics_downloaded_error";
            public const string disable_if_trouble_bluetooth = "dc_bt/disable_if_trouble_bluetooth";
            public const string disconnect = "dc_bt/disconnect";
            public const string display_manifest_no_new_dives = "dc_bt/display_manifest_no_new_dives";
            public const string dive_computer_added = "dc_bt/dive_computer_added";
            public const string download_diagnostics = "dc_bt/download_diagnostics";
            public const string download_dive_files = "dc_bt/download_dive_files";
            public const string download_dives = "dc_bt/download_dives";
            public const string enable_ai = "dc_bt/enable_ai";
            public const string error_dict_not_found = "dc_bt/error_dict_not_found";
            public const string error_reconnect = "dc_bt/error_reconnect";
            public const string error_trouble_downloading = "dc_bt/error_trouble_downloading";
            public const string error_trouble_updating = "dc_bt/error_trouble_updating";
            public const string f_ai_could_not_be_enabled_alert_0 = "dc_bt/f_ai_could_not_be_enabled_alert_0";
            /// <summary>
            /// Each f_ key below keeps its full digit suffix in the value, for example
            /// "dc_bt/f_bluetooth_id_0"; the suffix length varies from one digit to six.
            /// </summary>
            public const string f_bluetooth_id_0 = "dc_bt/f_bluetooth_id_0";
            public const string f_command_failed_0 = "dc_bt/f_command_failed_0";
            /// <summary>
            /// The longest digit suffix in this class: the six runs _0 through _5 are all literal
            /// characters of the key "dc_bt/f_connected_panel_computer_info_0_1_2_3_4_5".
            /// </summary>
            public const string f_connected_panel_computer_info_0_1_2_3_4_5 = "dc_bt/f_connected_panel_computer_info_0_1_2_3_4_5";
            public const string f_connecting_to_0 = "dc_bt/f_connecting_to_0";
            public const string f_dc_connected_body_0_1 = "dc_bt/f_dc_connected_body_0_1";
            public const string f_dc_connected_confirmation_title_0 = "dc_bt/f_dc_connected_confirmation_title_0";
            public const string f_dc_fw_0 = "dc_bt/f_dc_fw_0";
            public const string f_dc_fwid_0 = "dc_bt/f_dc_fwid_0";
            /// <summary>
            /// The digit 0 appears twice in this name and twice in its value, once after from and
            /// once after wait. The value reproduces the identifier character for character, so the
            /// repeat is part of the key, not a second slot.
            /// </summary>
            public const string f_disconnecting_from_0_please_wait_0 = "dc_bt/f_disconnecting_from_0_please_wait_0";
            public const string f_downloaded_dives_successfully_0 = "dc_bt/f_downloaded_dives_successfully_0";
            public const string f_enable_dc_bluetooth_0 = "dc_bt/f_enable_dc_bluetooth_0";
            public const string f_firmware_transfer_fail_0_1 = "dc_bt/f_firmware_transfer_fail_0_1";
            public const string f_firmware_trouble_shooting_0 = "dc_bt/f_firmware_trouble_shooting_0";
            public const string f_fwid_code_0 = "dc_bt/f_fwid_code_0";
            public const string f_install_language_firmware_update_0 = "dc_bt/f_install_language_firmware_update_0";
            public const string f_installing_latest_firmware_format_0 = "dc_bt/f_installing_latest_firmware_format_0";
            public const string f_language_already_installed_0 = "dc_bt/f_language_already_installed_0";
            /// <summary>
            /// Three digit runs, _0_1_2, end this key; f_on_update_firmware_button_click_0_1_2_3
            /// below has four. Each count is simply part of its key's spelling.
            /// </summary>
            public const string f_latest_already_clear_tissues_0_1_2 = "dc_bt/f_latest_already_clear_tissues_0_1_2";
            public const string f_on_update_firmware_button_click_0_1_2_3 = "dc_bt/f_on_update_firmware_button_click_0_1_2_3";
            public const string f_protocol_0 = "dc_bt/f_protocol_0";
            public const string f_selected_image_0 = "dc_bt/f_selected_image_0";
            public const string f_serial_0 = "dc_bt/f_serial_0";
            public const string f_support_tip_bluetoothpermission_0 = "dc_bt/f_support_tip_bluetoothpermission_0";
            public const string f_there_is_no_language_available_0 = "dc_bt/f_there_is_no_language_available_0";
            public const string f_update_firmware_with_new_version_0 = "dc_bt/f_update_firmware_with_new_version_0";
            public const string f_update_firmware_with_same_version_0 = "dc_bt/f_update_firmware_with_same_version_0";
            public const string failed_unlock_error = "dc_bt/failed_unlock_error";
            public const string failed_update_time = "dc_bt/failed_update_time";
            public const string filter_dive_computers = "dc_bt/filter_dive_computers";
            /// <summary>
            /// The firmware_ keys from here on share only a name prefix; nothing in this class
            /// groups them, and each value is the full "dc_bt/firmware_..." string.
            /// </summary>
            public const string firmware = "dc_bt/firmware";
            public const string firmware_detection = "dc_bt/firmware_detection";
            public const string firmware_error_title_string = "dc_bt/firmware_error_title_string";
            public const string firmware_issues = "dc_bt/firmware_issues";
            public const string firmware_notes = "dc_bt/firmware_notes";
            public const string firmware_retrieve_firmware_list = "dc_bt/firmware_retrieve_firmware_list";
            public const string firmware_success_check_title = "dc_bt/firmware_success_check_title";
            public const string firmware_transfer_fail_title = "dc_bt/firmware_transfer_fail_title";
            public const string firmware_transfer_success = "dc_bt/firmware_transfer_success";
            public const string firmware_transfer_success_title = "dc_bt/firmware_transfer_success_title";
            public const string firmware_trouble_shooting_desktop = "dc_bt/firmware_trouble_shooting_desktop";
            public const string firmware_update = "dc_bt/firmware_update";
            public const string firmware_update_could_not_be_downloaded = "dc_bt/firmware_update_could_not_be_downloaded";
            public const string force_update_time = "dc_bt/force_update_time";
            public const string forget_computer = "dc_bt/forget_computer";
            /// <summary>
            /// The number 103 is part of the key text "dc_bt/info_sync_error_103"; no code here
            /// builds keys from error numbers, so another error number has no key unless a constant
            /// is added for it.
            /// </summary>
            public const string info_sync_error_103 = "dc_bt/info_sync_error_103";
            public const string initializing_sync_string = "dc_bt/initializing_sync_string";
            public const string install = "dc_bt/install";
            public const string install_firmware_file = "dc_bt/install_firmware_file";
            public const string install_firmware_from_file = "dc_bt/install_firmware_from_file";
            public const string install_firmware_update = "dc_bt/install_firmware_update";
            /// <summary>
            /// line_1_text, line_2_text, line_one and line_two are four separate keys; the digit
            /// and spelled-out forms do not resolve to each other.
            /// </summary>
            public const string line_1_text = "dc_bt/line_1_text";
            public const string line_2_text = "dc_bt/line_2_text";
            public const string line_one = "dc_bt/line_one";
            public const string line_two = "dc_bt/line_two";
            public const string location_service_disabled = "dc_bt/location_service_disabled";
            public const string location_services_required = "dc_bt/location_services_required";
            public const string logs_downloaded = "dc_bt/logs_downloaded";
            public const string logs_not_downloaded = "dc_bt/logs_not_downloaded";
            public const string manual_release_notes = "dc_bt/manual_release_notes";
            public const string new_dc_title = "dc_bt/new_dc_title";
            public const string new_name_label = "dc_bt/new_name_label";
            public const string no_bluetooth_detected_permissions = "dc_bt/no_bluetooth_detected_permissions";
            public const string no_bluetooth_devices_were_detected = "dc_bt/no_bluetooth_devices_were_detected";
            public const string no_firmware_title_string = "dc_bt/no_firmware_title_string";
            public const string no_firmware_update_available = "dc_bt/no_firmware_update_available";
            public const string no_language_available = "dc_bt/no_language_available";
            public const string notice_use_mobile_bluetooth = "dc_bt/notice_use_mobile_bluetooth";
            public const string on_diagnostics_downloaded = "dc_bt/on_diagnostics_downloaded";
            public const string on_dive_downloaded_download_complete = "dc_bt/on_dive_downloaded_download_complete";
            public const string press_bluetooth_logo = "dc_bt/press_bluetooth_logo";
            public const string remove_dc = "dc_bt/remove_dc";
            public const string requested_pin = "dc_bt/requested_pin";
            public const string requesting_pin = "dc_bt/requesting_pin";
            public const string requires_permission_bluetooth = "dc_bt/requires_permission_bluetooth";
            public const string restart_bluetooth = "dc_bt/restart_bluetooth";
            public const string restart_dc_to_see_changes = "dc_bt/restart_dc_to_see_changes";
            public const string restart_phone_trouble_shoot = "dc_bt/restart_phone_trouble_shoot";
            public const string revert_image = "dc_bt/revert_image";
            public const string scan_for_dc = "dc_bt/scan_for_dc";
            public const string scan_priority = "dc_bt/scan_priority";
            /// <summary>
            /// The scan priority keys come in plain and _desc pairs for classic and le, plus the
            /// base scan_priority key and "dc_bt/bluetooth_scan_priority"; each is a separate
            /// string.
            /// </summary>
            public const string scan_priority_classic = "dc_bt/scan_priority_classic";
            public const string scan_priority_classic_desc = "dc_bt/scan_priority_classic_desc";
            public const string scan_priority_le = "dc_bt/scan_priority_le";
            public const string scan_priority_le_desc = "dc_bt/scan_priority_le_desc";
            public const string searching_for_dc = "dc_bt/searching_for_dc";
            public const string send_verification_response_error_title = "dc_bt/send_verification_response_error_title";
            public const string set_startup_image = "dc_bt/set_startup_image";
            public const string set_startup_text = "dc_bt/set_startup_text";
            public const string start_bluetooth_now = "dc_bt/start_bluetooth_now";
            public const string startup_image_help_title = "dc_bt/startup_image_help_title";
            /// <summary>
            /// The trailing underscore is kept in the value, so the key is "dc_bt/startup_text_"
            /// and differs from "dc_bt/set_startup_text". Dropping the underscore would name a key
            /// that no constant here holds.
            /// </summary>
            public const string startup_text_ = "dc_bt/startup_text_";
            public const string status_ui_on_remove_button = "dc_bt/status_ui_on_remove_button";
            public const string stop_scanning = "dc_bt/stop_scanning";
            /// <summary>
            /// The only dc_bt key whose value differs from its identifier: the key ends in "_!",
            /// and because an exclamation mark cannot appear in a C# identifier it becomes an
            /// underscore, giving successfully_connected__. Searching for the identifier text will
            /// not find the key text "successfully_connected_!" in other data.
            /// </summary>
            public const string successfully_connected__ = "dc_bt/successfully_connected_!";
            public const string successfully_updated_the_time = "dc_bt/successfully_updated_the_time";
            /// <summary>
            /// The short switch_old_bt_ keys and the longer switch_to_old_bluetooth_ keys below are
            /// four separate strings, each with a desktop and a mobile form; the caller picks both
            /// the wording and the platform by choosing the constant.
            /// </summary>
            public const string switch_old_bt_desktop = "dc_bt/switch_old_bt_desktop";
            public const string switch_old_bt_mobile = "dc_bt/switch_old_bt_mobile";
            public const string switch_to_old_bluetooth_desktop = "dc_bt/switch_to_old_bluetooth_desktop";
            public const string switch_to_old_bluetooth_mobile = "dc_bt/switch_to_old_bluetooth_mobile";
            public const string timeout_exceeded = "dc_bt/timeout_exceeded";
            public const string tissues_will_be_cleared = "dc_bt/tissues_will_be_cleared";
            public const string toggle_all = "dc_bt/toggle_all";
            public const string trouble_connecting = "dc_bt/trouble_connecting";
            public const string trouble_enable_bluetooth = "dc_bt/trouble_enable_bluetooth";
            public const string trouble_shooting_desktop = "dc_bt/trouble_shooting_desktop";
            public const string trouble_shooting_mobile = "dc_bt/trouble_shooting_mobile";
            /// <summary>
            /// The trailing underscore in this name is also in the value, like startup_text_ above,
            /// so the key is "dc_bt/trouble_try_bluetooth_settings_".
            /// </summary>
            public const string trouble_try_bluetooth_settings_ = "dc_bt/trouble_try_bluetooth_settings_";
            public const string turn_bluetooth_on_mobile = "dc_bt/turn_bluetooth_on_mobile";
            public const string type_in_the_pin = "dc_bt/type_in_the_pin";
            public const string unable_to_connect_error = "dc_bt/unable_to_connect_error";
            public const string unavailable_dc_feature = "dc_bt/unavailable_dc_feature";
            public const string update_firmware_customize_post_fix = "dc_bt/update_firmware_customize_post_fix";
            public const string update_time = "dc_bt/update_time";
            public const string view_dives_for_this_dc = "dc_bt/view_dives_for_this_dc";
        }
        /// <summary>
        /// A category with one key, "dive_common/dive". It is distinct from
        /// "dive_details/dive_computer" and from every dive_list key, because the category prefix
        /// is part of the full string.
        /// </summary>
        public static class dive_common
        {
            public const string dive = "dive_common/dive";
        }
        /// <summary>
        /// Category for "dive_computer/" keys. As a nested class, dive_computer is shadowed inside
        /// dive_details, whose own constant has the same name; there, an unqualified dive_computer
        /// means the string "dive_details/dive_computer", and this class must be written as
        /// ScriptTerms.dive_computer.
        /// </summary>
        public static class dive_computer
        {
            public const string ascent = "dive_computer/ascent";
            public const string cns = "dive_computer/cns";
            /// <summary>
            /// The concise_ keys here and the verbose_ keys below share no code link; each is a
            /// standalone string, and their word choices differ, as in concise_gta_sac_off against
            /// verbose_gtr_sac_off. Code that shows a short and a long message must name both
            /// constants itself.
            /// </summary>
            public const string concise_gta_sac_off = "dive_computer/concise_gta_sac_off";
            public const string concise_na_deco = "dive_computer/concise_na_deco";
            public const string concise_na_in_mode = "dive_computer/concise_na_in_mode";
            public const string concise_no_comms = "dive_computer/concise_no_comms";
            public const string concise_no_tank_size = "dive_computer/concise_no_tank_size";
            public const string concise_not_paired = "dive_computer/concise_not_paired";
            public const string concise_wait_for_init = "dive_computer/concise_wait_for_init";
            /// <summary>
            /// The unit abbreviation keys (days, hours, minutes, seconds, feet, meters) are
            /// separate from the "common/" abbreviation keys and from the settings unit keys such
            /// as "settings/feet"; each name resolves only within its own category.
            /// </summary>
            public const string days_abbreviation = "dive_computer/days_abbreviation";
            public const string dc_name = "dive_computer/dc_name";
            public const string deco = "dive_computer/deco";
            public const string depth = "dive_computer/depth";
            public const string dive_mode_no_mode_specified = "dive_computer/dive_mode_no_mode_specified";
            public const string downloadable_dives = "dive_computer/downloadable_dives";
            public const string enter_unlock_code = "dive_computer/enter_unlock_code";
            public const string feet_abbreviation = "dive_computer/feet_abbreviation";
            public const string hours_abbreviation = "dive_computer/hours_abbreviation";
            public const string label_data_format = "dive_computer/label_data_format";
            public const string meters_abbreviation = "dive_computer/meters_abbreviation";
            public const string minutes_abbreviation = "dive_computer/minutes_abbreviation";
            /// <summary>
            /// The mode_name_ keys are spelled exactly as their identifiers, so
            /// ScriptTerms.dive_computer.mode_name_guage holds "dive_computer/mode_name_guage";
            /// using the constant keeps a caller matched to this exact spelling.
            /// </summary>
            public const string mode_name_freedive = "dive_computer/mode_name_freedive";
            public const string mode_name_guage = "dive_computer/mode_name_guage";
            public const string mode_name_ppo2_display = "dive_computer/mode_name_ppo2_display";
            public const string ndl = "dive_computer/ndl";
            public const string not_applicable_abbreviation = "dive_computer/not_applicable_abbreviation";
            /// <summary>
            /// The three oc_rec_submode_name_ keys differ only in their last segment: air, gas_nx
            /// and nitrox.
            /// </summary>
            public const string oc_rec_submode_name_air = "dive_computer/oc_rec_submode_name_air";
            public const string oc_rec_submode_name_gas_nx = "dive_computer/oc_rec_submode_name_gas_nx";
            public const string oc_rec_submode_name_nitrox = "dive_computer/oc_rec_submode_name_nitrox";
            public const string on_gassing = "dive_computer/on_gassing";
            public const string pressure_units = "dive_computer/pressure_units";
            public const string recorded_units_label = "dive_computer/recorded_units_label";
            public const string sac = "dive_computer/sac";
            public const string salinity_setting_label = "dive_computer/salinity_setting_label";
            public const string salinity_value_fresh = "dive_computer/salinity_value_fresh";
            public const string salinity_value_salt = "dive_computer/salinity_value_salt";
            public const string seconds_abbreviation = "dive_computer/seconds_abbreviation";
            /// <summary>
            /// The six tag_info_event_ keys share a prefix only by name; no list of them exists
            /// here, so code that shows every tag kind has to enumerate all six constants.
            /// </summary>
            public const string tag_info_event_animal = "dive_computer/tag_info_event_animal";
            public const string tag_info_event_danger = "dive_computer/tag_info_event_danger";
            public const string tag_info_event_injury = "dive_computer/tag_info_event_injury";
            public const string tag_info_event_interest = "dive_computer/tag_info_event_interest";
            public const string tag_info_event_issue = "dive_computer/tag_info_event_issue";
            public const string tag_info_event_nav_point = "dive_computer/tag_info_event_nav_point";
            public const string temperature = "dive_computer/temperature";
            public const string unlock = "dive_computer/unlock";
            public const string verbose_ai_is_off = "dive_computer/verbose_ai_is_off";
            public const string verbose_bad_setup = "dive_computer/verbose_bad_setup";
            public const string verbose_gtr_sac_off = "dive_computer/verbose_gtr_sac_off";
            public const string verbose_na_because_of_deco = "dive_computer/verbose_na_because_of_deco";
            public const string verbose_na_in_current_mode = "dive_computer/verbose_na_in_current_mode";
            /// <summary>
            /// The numbers 30 and 90 are literal parts of two separate keys; they are not passed
            /// in, so a third duration would need its own constant. Both keys differ from
            /// "dive_computer/verbose_no_communication".
            /// </summary>
            public const string verbose_no_comms_seconds_30 = "dive_computer/verbose_no_comms_seconds_30";
            public const string verbose_no_comms_seconds_90 = "dive_computer/verbose_no_comms_seconds_90";
            public const string verbose_no_communication = "dive_computer/verbose_no_communication";
            public const string verbose_not_diving = "dive_computer/verbose_not_diving";
            public const string verbose_not_paired = "dive_computer/verbose_not_paired";
            public const string verbose_sac_too_low = "dive_computer/verbose_sac_too_low";
            public const string verbose_tank_size_not_set_up = "dive_computer/verbose_tank_size_not_set_up";
            public const string verbose_transmitter_not_paired = "dive_computer/verbose_transmitter_not_paired";
            public const string verbose_unavailable_sensor_data = "dive_computer/verbose_unavailable_sensor_data";
            public const string verbose_waiting_for_initial_data = "dive_computer/verbose_waiting_for_initial_data";
        }
        /// <summary>
        /// Category for "dive_details/" keys and the second-largest group. Every value is
        /// "dive_details/" plus the name, with three exceptions where the key holds a character
        /// that a C# identifier cannot: live-aboard, semi-dry_suit and tank_serial_#.
        /// </summary>
        public static class dive_details
        {
            public const string add_tank = "dive_details/add_tank";
            public const string additional_weight = "dive_details/additional_weight";
            public const string ai_enabled = "dive_details/ai_enabled";
            public const string air_integration = "dive_details/air_integration";
            public const string air_temperature = "dive_details/air_temperature";
            /// <summary>
            /// A key can encode a choice of units in its name, as in air_temperature_c_f and
            /// weight_lb_kg; the unit letters are only characters of the key and are not read by
            /// any code here.
            /// </summary>
            public const string air_temperature_c_f = "dive_details/air_temperature_c_f";
            public const string any_symptoms = "dive_details/any_symptoms";
            public const string apparatus = "dive_details/apparatus";
            public const string average = "dive_details/average";
            public const string average_depth = "dive_details/average_depth";
            public const string average_dive_time = "dive_details/average_dive_time";
            public const string average_max_depth = "dive_details/average_max_depth";
            public const string average_rmv = "dive_details/average_rmv";
            public const string average_temperature = "dive_details/average_temperature";
            public const string barge = "dive_details/barge";
            public const string bat_end = "dive_details/bat_end";
            public const string bat_start = "dive_details/bat_start";
            public const string battery_type = "dive_details/battery_type";
            public const string bc = "dive_details/bc";
            public const string beach_shore = "dive_details/beach_shore";
            public const string body_weight = "dive_details/body_weight";
            public const string breathing_apparatus = "dive_details/breathing_apparatus";
            public const string buddy = "dive_details/buddy";
            public const string buoyancy = "dive_details/buoyancy";
            public const string buoyancy_average = "dive_details/buoyancy_average";
            public const string buoyancy_range = "dive_details/buoyancy_range";
            public const string cave_cavern = "dive_details/cave_cavern";
            public const string cc_gases = "dive_details/cc_gases";
            public const string chamber = "dive_details/chamber";
            public const string change_date = "dive_details/change_date";
            public const string change_name = "dive_details/change_name";
            public const string change_time = "dive_details/change_time";
            public const string charter_boat = "dive_details/charter_boat";
            public const string circuit_mode = "dive_details/circuit_mode";
            public const string cloudy = "dive_details/cloudy";
            /// <summary>
            /// Start and end keys come in pairs, such as cns_start and cns_end or bat_start and
            /// bat_end; each half is its own string, and renaming one does not affect the other.
            /// </summary>
            public const string cns_end = "dive_details/cns_end";
            public const string cns_start = "dive_details/cns_start";
            public const string cold = "dive_details/cold";
            public const string commercial_aircraft = "dive_details/commercial_aircraft";
            public const string conditions = "dive_details/conditions";
            public const string conservatism = "dive_details/conservatism";
            public const string controller_oem = "dive_details/controller_oem";
            public const string cool = "dive_details/cool";
            public const string current = "dive_details/current";
            public const string daylight_savings = "dive_details/daylight_savings";
            public const string db_version = "dive_details/db_version";
            public const string deco_model = "dive_details/deco_model";
            public const string deco_reel = "dive_details/deco_reel";
            public const string depth_gauge = "dive_details/depth_gauge";
            /// <summary>
            /// This constant shares its name with the sibling class ScriptTerms.dive_computer.
            /// Inside dive_details the unqualified name means this string,
            /// "dive_details/dive_computer"; outside dive_details it means the nested class.
            /// </summary>
            public const string dive_computer = "dive_details/dive_computer";
            public const string dive_id = "dive_details/dive_id";
            public const string dive_length = "dive_details/dive_length";
            public const string dive_notes = "dive_details/dive_notes";
            /// <summary>
            /// dive_num_hash here, dive_number just below and "dive_list/dive_number_hash" are
            /// three separate keys with similar meanings; the caller picks one by choosing the
            /// constant.
            /// </summary>
            public const string dive_num_hash = "dive_details/dive_num_hash";
            public const string dive_number = "dive_details/dive_number";
            public const string dive_skin = "dive_details/dive_skin";
            public const string doubles = "dive_details/doubles";
            public const string dress = "dive_details/dress";
            public const string dry_suit = "dive_details/dry_suit";
            public const string early_dive = "dive_details/early_dive";
            public const string end_pressure = "dive_details/end_pressure";
            public const string end_surface_gf = "dive_details/end_surface_gf";
            public const string end_time = "dive_details/end_time";
            public const string environment = "dive_details/environment";
            public const string environment_notes = "dive_details/environment_notes";
            public const string equalization = "dive_details/equalization";
            public const string equipment_malfunction = "dive_details/equipment_malfunction";
            public const string exhausting = "dive_details/exhausting";
            public const string experimental = "dive_details/experimental";
            public const string exposure_to_altitude = "dive_details/exposure_to_altitude";
            /// <summary>
            /// The f_ keys in this category each end in a single _0, like "dive_details/f_tank_0";
            /// f_tank_0 and f_tank_index_0 are still two distinct keys.
            /// </summary>
            public const string f_average_sac_0 = "dive_details/f_average_sac_0";
            public const string f_pressure_end_0 = "dive_details/f_pressure_end_0";
            public const string f_tank_0 = "dive_details/f_tank_0";
            public const string f_tank_index_0 = "dive_details/f_tank_index_0";
            public const string face_mask = "dive_details/face_mask";
            public const string fins = "dive_details/fins";
            public const string firmware_version = "dive_details/firmware_version";
            public const string foggy = "dive_details/foggy";
            public const string free = "dive_details/free";
            public const string gas = "dive_details/gas";
            public const string gas_density = "dive_details/gas_density";
            public const string gas_notes = "dive_details/gas_notes";
            public const string gas_switch = "dive_details/gas_switch";
            public const string gas_switch_detected = "dive_details/gas_switch_detected";
            public const string gas_usage = "dive_details/gas_usage";
            public const string gear = "dive_details/gear";
            public const string gear_notes = "dive_details/gear_notes";
            public const string gf = "dive_details/gf";
            public const string gf99 = "dive_details/gf99";
            public const string ground_transportation = "dive_details/ground_transportation";
            public const string gtr_mode = "dive_details/gtr_mode";
            public const string helicopter = "dive_details/helicopter";
            public const string hot = "dive_details/hot";
            public const string hot_water_suit = "dive_details/hot_water_suit";
            public const string hyperbaric_facility = "dive_details/hyperbaric_facility";
            public const string lake_quarry = "dive_details/lake_quarry";
            public const string landside = "dive_details/landside";
            public const string last_stop_depth = "dive_details/last_stop_depth";
            public const string light = "dive_details/light";
            /// <summary>
            /// The key holds a hyphen, "dive_details/live-aboard". A hyphen cannot appear in a C#
            /// identifier, so the name uses an underscore, and code that builds the key text from
            /// the identifier would produce "live_aboard", which no constant here holds.
            /// </summary>
            public const string live_aboard = "dive_details/live-aboard";
            public const string location = "dive_details/location";
            public const string log_version = "dive_details/log_version";
            public const string malfunctions = "dive_details/malfunctions";
            public const string max_depth = "dive_details/max_depth";
            public const string max_pressure = "dive_details/max_pressure";
            public const string max_temperature = "dive_details/max_temperature";
            public const string medevac_aircraft = "dive_details/medevac_aircraft";
            public const string min_temperature = "dive_details/min_temperature";
            public const string mode = "dive_details/mode";
            public const string moderate = "dive_details/moderate";
            public const string night = "dive_details/night";
            public const string no_graph_available = "dive_details/no_graph_available";
            public const string no_problem = "dive_details/no_problem";
            public const string not_available = "dive_details/not_available";
            public const string notes = "dive_details/notes";
            public const string o2_he_n2 = "dive_details/o2_he_n2";
            /// <summary>
            /// o2_mv and the numbered o2_mv_1 through o2_mv_3 are four separate keys; only three
            /// numbered keys exist, so a fourth sensor index has no key here.
            /// </summary>
            public const string o2_mv = "dive_details/o2_mv";
            public const string o2_mv_1 = "dive_details/o2_mv_1";
            public const string o2_mv_2 = "dive_details/o2_mv_2";
            public const string o2_mv_3 = "dive_details/o2_mv_3";
            public const string o2_sensor = "dive_details/o2_sensor";
            public const string oc_gases = "dive_details/oc_gases";
            public const string ocean_sea = "dive_details/ocean_sea";
            public const string other = "dive_details/other";
            public const string out_of_air = "dive_details/out_of_air";
            public const string pier = "dive_details/pier";
            public const string platform = "dive_details/platform";
            public const string pool = "dive_details/pool";
            public const string pressure = "dive_details/pressure";
            public const string pressure_change = "dive_details/pressure_change";
            public const string pressure_gauge = "dive_details/pressure_gauge";
            public const string problems = "dive_details/problems";
            public const string problems_notes = "dive_details/problems_notes";
            public const string programmed = "dive_details/programmed";
            public const string programmed_cc_gases = "dive_details/programmed_cc_gases";
            public const string programmed_oc_gases = "dive_details/programmed_oc_gases";
            public const string psi = "dive_details/psi";
            public const string rainy = "dive_details/rainy";
            public const string range = "dive_details/range";
            public const string rapid_ascent = "dive_details/rapid_ascent";
            public const string rebreather = "dive_details/rebreather";
            public const string recorded = "dive_details/recorded";
            public const string resting = "dive_details/resting";
            public const string river_spring = "dive_details/river_spring";
            public const string rmv_range = "dive_details/rmv_range";
            public const string sac_calculated = "dive_details/sac_calculated";
            public const string sac_recorded = "dive_details/sac_recorded";
            public const string salinity_setting = "dive_details/salinity_setting";
            public const string sample_rate = "dive_details/sample_rate";
            public const string sea_sickness = "dive_details/sea_sickness";
            /// <summary>
            /// As with live-aboard, the hyphen in "dive_details/semi-dry_suit" becomes an
            /// underscore in the identifier; the value keeps the hyphen, so the identifier text and
            /// the key text differ.
            /// </summary>
            public const string semi_dry_suit = "dive_details/semi-dry_suit";
            public const string serial_number = "dive_details/serial_number";
            /// <summary>
            /// The name set_dive_info_labels_0_1_2 ends in three digit runs that are copied
            /// unchanged into the value, though it has no f_ prefix.
            /// </summary>
            public const string set_dive_info_labels_0_1_2 = "dive_details/set_dive_info_labels_0_1_2";
            public const string severe = "dive_details/severe";
            public const string shared_air = "dive_details/shared_air";
            public const string sidemount = "dive_details/sidemount";
            public const string single_tank = "dive_details/single_tank";
            public const string site = "dive_details/site";
            public const string small_boat = "dive_details/small_boat";
            public const string start_pressure = "dive_details/start_pressure";
            public const string start_time = "dive_details/start_time";
            public const string suit_buoyancy = "dive_details/suit_buoyancy";
            public const string summary = "dive_details/summary";
            public const string sunny = "dive_details/sunny";
            public const string surface_air_consumption = "dive_details/surface_air_consumption";
            public const string surface_interval = "dive_details/surface_interval";
            public const string surface_pressure = "dive_details/surface_pressure";
            public const string surface_supplied = "dive_details/surface_supplied";
            public const string surge = "dive_details/surge";
            public const string symptoms = "dive_details/symptoms";
            /// <summary>
            /// The numbered tank keys stop at tank_4: tanks 1 to 4 each have a key, and a fifth has
            /// none. tanks, tank_size and the f_tank_ keys are separate strings.
            /// </summary>
            public const string tank_1 = "dive_details/tank_1";
            public const string tank_2 = "dive_details/tank_2";
            public const string tank_3 = "dive_details/tank_3";
            public const string tank_4 = "dive_details/tank_4";
            /// <summary>
            /// The key ends in "_#", which cannot appear in an identifier, so the name ends in a
            /// double underscore. ScriptTerms.dive_details.tank_serial__ therefore holds
            /// "dive_details/tank_serial_#".
            /// </summary>
            public const string tank_serial__ = "dive_details/tank_serial_#";
            public const string tank_size = "dive_details/tank_size";
            public const string tanks = "dive_details/tanks";
            public const string thermal_comfort = "dive_details/thermal_comfort";
            public const string thermal_protection = "dive_details/thermal_protection";
            public const string timezone_offset = "dive_details/timezone_offset";
            public const string transmitter = "dive_details/transmitter";
            public const string transmitters = "dive_details/transmitters";
            public const string tts = "dive_details/tts";
            public const string under_ice = "dive_details/under_ice";
            public const string unpressurized_aircraft = "dive_details/unpressurized_aircraft";
            public const string used = "dive_details/used";
            public const string very_cold = "dive_details/very_cold";
            public const string very_hot = "dive_details/very_hot";
            public const string visibility = "dive_details/visibility";
            public const string warm_neutral = "dive_details/warm_neutral";
            public const string waves = "dive_details/waves";
            public const string weather = "dive_details/weather";
            public const string weight = "dive_details/weight";
            public const string weight_belt = "dive_details/weight_belt";
            public const string weight_lb_kg = "dive_details/weight_lb_kg";
            public const string wet_suit = "dive_details/wet_suit";
            public const string windy = "dive_details/windy";
            public const string workload = "dive_details/workload";
            public const string workload_average = "dive_details/workload_average";
            public const string workload_range = "dive_details/workload_range";
        }
        /// <summary>
        /// Category for "dive_list/" keys. Several names here look like ones in other categories
        /// (dive_type, dives, night_dive), but the dive_list/ prefix keeps each full key distinct
        /// from "dive_details/night" and the root "clmn_name_dive_type".
        /// </summary>
        public static class dive_list
        {
            public const string afternoon_dive = "dive_list/afternoon_dive";
            public const string all_dives_title_string = "dive_list/all_dives_title_string";
            public const string cannot_sync_dive = "dive_list/cannot_sync_dive";
            public const string co2 = "dive_list/co2";
            public const string deepest_dive = "dive_list/deepest_dive";
            public const string dive_number_hash = "dive_list/dive_number_hash";
            public const string dive_type = "dive_list/dive_type";
            public const string dives = "dive_list/dives";
            public const string evening_dive = "dive_list/evening_dive";
            /// <summary>
            /// The dive_list f_ keys mix one and two digit runs, such as f_dives_in_0 and
            /// f_filter_no_dives_0_1; the runs are kept unchanged in each value.
            /// </summary>
            public const string f_dives_in_0 = "dive_list/f_dives_in_0";
            public const string f_filter_no_dives_0_1 = "dive_list/f_filter_no_dives_0_1";
            public const string f_last_days_dives_0 = "dive_list/f_last_days_dives_0";
            public const string f_month_diving_0 = "dive_list/f_month_diving_0";
            public const string f_visible_of_0_1 = "dive_list/f_visible_of_0_1";
            public const string filter_dives = "dive_list/filter_dives";
            public const string last_month_dives = "dive_list/last_month_dives";
            public const string last_week_dives = "dive_list/last_week_dives";
            public const string last_year_in_depth = "dive_list/last_year_in_depth";
            public const string lifetime_dives = "dive_list/lifetime_dives";
            public const string longest_dive = "dive_list/longest_dive";
            /// <summary>
            /// The name gives no hint of its dive_list category beyond the prefix; the key is
            /// "dive_list/message_card_factory_no_dives" and is distinct from
            /// "dive_list/no_dives_to_show".
            /// </summary>
            public const string message_card_factory_no_dives = "dive_list/message_card_factory_no_dives";
            public const string most_visited_location = "dive_list/most_visited_location";
            public const string most_visited_site = "dive_list/most_visited_site";
            public const string night_dive = "dive_list/night_dive";
            public const string no_dives_to_show = "dive_list/no_dives_to_show";
            public const string sort_dives_string = "dive_list/sort_dives_string";
            public const string total_underwater_time = "dive_list/total_underwater_time";
            public const string unique_locations = "dive_list/unique_locations";
            public const string unique_sites = "dive_list/unique_sites";
            public const string weekly_summary = "dive_list/weekly_summary";
            public const string your_dives_this_week = "dive_list/your_dives_this_week";
        }
        /// <summary>
        /// Category for "dive_stats/" keys. The all_ keys (buddies, computers, modes, dives,
        /// environments, locations, sites) are seven separate strings, and dive_mode here differs
        /// from "dive_details/mode".
        /// </summary>
        public static class dive_stats
        {
            public const string all_buddies = "dive_stats/all_buddies";
            public const string all_dive_computers = "dive_stats/all_dive_computers";
            public const string all_dive_modes = "dive_stats/all_dive_modes";
            public const string all_dives = "dive_stats/all_dives";
            public const string all_environments = "dive_stats/all_environments";
            public const string all_locations = "dive_stats/all_locations";
            public const string all_sites = "dive_stats/all_sites";
            public const string category = "dive_stats/category";
            public const string date_time = "dive_stats/date_time";
            public const string dive_mode = "dive_stats/dive_mode";
            public const string f_included_of_0_1 = "dive_stats/f_included_of_0_1";
            public const string statistic = "dive_stats/statistic";
            public const string stats = "dive_stats/stats";
            public const string status = "dive_stats/status";
            /// <summary>
            /// The temperature name keys here differ from "settings/celsius" and
            /// "settings/fahrenheit"; the category prefix makes them separate keys even though the
            /// unit is the same.
            /// </summary>
            public const string temp_name_celsius = "dive_stats/temp_name_celsius";
            public const string temp_name_fahrenheit = "dive_stats/temp_name_fahrenheit";
            public const string temperature_units = "dive_stats/temperature_units";
            public const string total_dives = "dive_stats/total_dives";
            public const string volume_units = "dive_stats/volume_units";
            public const string weight_units = "dive_stats/weight_units";
            public const string year = "dive_stats/year";
            public const string year_month = "dive_stats/year_month";
        }
        /// <summary>
        /// The @ prefix makes file usable as a plain identifier, because file is a contextual
        /// keyword in recent C# versions. The key prefix has no @: members hold "file/...", such as
        /// "file/export". Inside menu, an unqualified file means the constant "menu/file", not this
        /// class.
        /// </summary>
        public static class @file
        {
            /// <summary>
            /// The four as_ export format keys are separate strings; the format names within them
            /// are only key text.
            /// </summary>
            public const string as_csv_excel = "file/as_csv_excel";
            public const string as_dl7_dan = "file/as_dl7_dan";
            public const string as_uddf_universal_dive_data_format = "file/as_uddf_universal_dive_data_format";
            public const string as_xml_tordefen_xml = "file/as_xml_tordefen_xml";
            public const string body_file_invalid_corrupt = "file/body_file_invalid_corrupt";
            public const string check_for_db = "file/check_for_db";
            public const string contact_server_error = "file/contact_server_error";
            public const string data_overwrite = "file/data_overwrite";
            public const string delete_selected_dive_logs = "file/delete_selected_dive_logs";
            public const string desktop_database_detection = "file/desktop_database_detection";
            public const string detected_tordefen_desktop_dives = "file/detected_tordefen_desktop_dives";
            public const string error_importing_file = "file/error_importing_file";
            public const string export = "file/export";
            public const string export_complete = "file/export_complete";
            public const string export_database_db = "file/export_database_db";
            public const string export_individual_dive_please_wait = "file/export_individual_dive_please_wait";
            public const string export_selected_dives = "file/export_selected_dives";
            public const string export_unsuccessful = "file/export_unsuccessful";
            /// <summary>
            /// f_delete_dive_0 and f_delete_dives_0 differ by a single letter and are two keys; the
            /// caller selects singular or plural by choosing the constant.
            /// </summary>
            public const string f_delete_dive_0 = "file/f_delete_dive_0";
            public const string f_delete_dives_0 = "file/f_delete_dives_0";
            public const string f_export_dives_to_0 = "file/f_export_dives_to_0";
            public const string f_export_to_0 = "file/f_export_to_0";
            public const string f_imported_dives_count_label_0_1 = "file/f_imported_dives_count_label_0_1";
            public const string f_importing_0 = "file/f_importing_0";
            public const string f_info_import_uddf_error_unsupported_version_0 = "file/f_info_import_uddf_error_unsupported_version_0";
            public const string f_loading_dive_of_0_1 = "file/f_loading_dive_of_0_1";
            public const string f_show_export_complete_alert_0 = "file/f_show_export_complete_alert_0";
            public const string f_show_export_error_alert_0 = "file/f_show_export_error_alert_0";
            /// <summary>
            /// The f_ names in this category carry from one to three digit runs, for example
            /// f_show_import_complete_alert_0_1_2, and each value reproduces its name in full after
            /// "file/".
            /// </summary>
            public const string f_show_import_complete_alert_0_1_2 = "file/f_show_import_complete_alert_0_1_2";
            public const string failed_to_parse_dive = "file/failed_to_parse_dive";
            public const string file_selected = "file/file_selected";
            public const string file_share_subject = "file/file_share_subject";
            public const string file_share_title = "file/file_share_title";
            public const string import = "file/import";
            public const string import_complete = "file/import_complete";
            public const string import_database_db = "file/import_database_db";
            public const string import_tordefen_dive = "file/import_tordefen_dive";
            public const string importing_dives = "file/importing_dives";
            public const string info_import_uddf_generic_error = "file/info_import_uddf_generic_error";
            public const string info_not_compatible_database = "file/info_not_compatible_database";
            public const string label_custom_template_help = "file/label_custom_template_help";
            public const string label_custom_template_instructions = "file/label_custom_template_instructions";
            public const string label_export_custom_templates = "file/label_export_custom_templates";
            public const string label_export_format = "file/label_export_format";
            public const string label_import_dive = "file/label_import_dive";
            public const string label_import_uddf = "file/label_import_uddf";
            public const string label_save_to = "file/label_save_to";
            public const string label_select_custom_template = "file/label_select_custom_template";
            public const string load = "file/load";
            public const string loading_cloud_dives = "file/loading_cloud_dives";
            public const string loading_tordefen_desktop_dives = "file/loading_tordefen_desktop_dives";
            public const string no_dives_selected = "file/no_dives_selected";
            public const string open_database = "file/open_database";
            public const string open_dive_log_directory = "file/open_dive_log_directory";
            public const string open_file = "file/open_file";
            public const string open_file_location = "file/open_file_location";
            public const string open_files = "file/open_files";
            public const string overwrite_dives = "file/overwrite_dives";
            public const string pdf_button_export_to = "file/pdf_button_export_to";
            public const string pick_file_location = "file/pick_file_location";
            public const string please_select_a_dive = "file/please_select_a_dive";
            public const string please_select_a_dive_for_export = "file/please_select_a_dive_for_export";
            public const string please_select_before_delete = "file/please_select_before_delete";
            public const string print = "file/print";
            public const string print_to_pdf = "file/print_to_pdf";
            public const string save = "file/save";
            public const string save_as_new = "file/save_as_new";
            public const string selected_dives_as_import_type_files = "file/selected_dives_as_import_type_files";
            public const string selected_dives_as_json = "file/selected_dives_as_json";
            public const string selected_dives_as_summary_csv = "file/selected_dives_as_summary_csv";
            /// <summary>
            /// Kept as a plain key, "file/swlogzp"; like every member here, its value is the
            /// category prefix followed by the identifier.
            /// </summary>
            public const string swlogzp = "file/swlogzp";
            public const string wait_while_export_database = "file/wait_while_export_database";
        }
        /// <summary>
        /// Category for "gps/" keys. gps_entry and gps_exit are separate from gps_place_entry and
        /// gps_place_exit; dive_site here differs from the root "clmn_name_site" and
        /// "dive_details/site".
        /// </summary>
        public static class gps
        {
            public const string dive_site = "gps/dive_site";
            public const string gps_entry = "gps/gps_entry";
            public const string gps_exit = "gps/gps_exit";
            public const string gps_latitude = "gps/gps_latitude";
            public const string gps_longitude = "gps/gps_longitude";
            public const string gps_marker = "gps/gps_marker";
            public const string gps_place_entry = "gps/gps_place_entry";
            public const string gps_place_exit = "gps/gps_place_exit";
            public const string locations = "gps/locations";
            public const string marker_info = "gps/marker_info";
            public const string my_dive_sites = "gps/my_dive_sites";
            public const string search_options = "gps/search_options";
            public const string set_location = "gps/set_location";
        }
        /// <summary>
        /// Category for "graph/" keys. Members are not all in alphabetical order here (animations
        /// comes before albevia_pump_event), which has no effect, because each constant is found by
        /// name and its position carries no meaning. As a nested class, graph is shadowed inside
        /// menu by the constant menu.graph.
        /// </summary>
        public static class graph
        {
            public const string animations = "graph/animations";
            public const string albevia_pump_event = "graph/albevia_pump_event";
            public const string buoyancy_reset = "graph/buoyancy_reset";
            public const string graph_analysis = "graph/graph_analysis";
            public const string graph_clamp_duration = "graph/graph_clamp_duration";
            public const string graph_comparison = "graph/graph_comparison";
            public const string graph_controls_position = "graph/graph_controls_position";
            public const string graph_data = "graph/graph_data";
            public const string graph_display = "graph/graph_display";
            /// <summary>
            /// The three graph_displaytype_ keys (range, sequential, standard) are separate from
            /// the root key "standard"; the prefix and the category keep them apart.
            /// </summary>
            public const string graph_displaytype_range = "graph/graph_displaytype_range";
            public const string graph_displaytype_sequential = "graph/graph_displaytype_sequential";
            public const string graph_displaytype_standard = "graph/graph_displaytype_standard";
            public const string graph_drag = "graph/graph_drag";
            public const string graph_events = "graph/graph_events";
            public const string graph_free = "graph/graph_free";
            public const string graph_grid = "graph/graph_grid";
            public const string graph_interaction = "graph/graph_interaction";
            public const string graph_left = "graph/graph_left";
            public const string graph_milestones = "graph/graph_milestones";
            public const string graph_panel_all_info = "graph/graph_panel_all_info";
            public const string graph_panel_hover = "graph/graph_panel_hover";
            public const string graph_panel_info_panel = "graph/graph_panel_info_panel";
            public const string graph_panel_position = "graph/graph_panel_position";
            /// <summary>
            /// The pressure fraction keys spell the fraction in words (onehalf, onethird,
            /// twothirds); these are literal key text and no number is derived from them.
            /// </summary>
            public const string graph_pressure_onehalf = "graph/graph_pressure_onehalf";
            public const string graph_pressure_onethird = "graph/graph_pressure_onethird";
            public const string graph_pressure_twothirds = "graph/graph_pressure_twothirds";
            public const string graph_right = "graph/graph_right";
            public const string pumping = "graph/pumping";
            public const string purging = "graph/purging";
        }
        /// <summary>
        /// Category for "layout/" keys. Each _label key names one panel, and the four load_ keys
        /// plus save_custom_layout are separate strings; "common/graph_panel_none" and the graph
        /// panel keys live in other categories.
        /// </summary>
        public static class layout
        {
            public const string computer_label = "layout/computer_label";
            public const string dive_list_label = "layout/dive_list_label";
            public const string environment_label = "layout/environment_label";
            public const string gases_label = "layout/gases_label";
            public const string gear_label = "layout/gear_label";
            public const string graph_label = "layout/graph_label";
            public const string load_cloud_layout = "layout/load_cloud_layout";
            public const string load_custom_layout = "layout/load_custom_layout";
            public const string load_desktop_layout = "layout/load_desktop_layout";
            public const string load_full_screen_layout = "layout/load_full_screen_layout";
            public const string problems_label = "layout/problems_label";
            public const string save_custom_layout = "layout/save_custom_layout";
            public const string stats_label = "layout/stats_label";
            public const string summary_label = "layout/summary_label";
        }
        /// <summary>
        /// Category for "menu/" keys. Several constants here share names with sibling classes
        /// (file, graph, layout, profile, settings, sync). Inside menu those names mean these
        /// strings, so ScriptTerms.menu.sync is "menu/sync", and the sync class must be written as
        /// ScriptTerms.sync from within menu.
        /// </summary>
        public static class menu
        {
            public const string connect = "menu/connect";
            public const string file = "menu/file";
            public const string graph = "menu/graph";
            /// <summary>
            /// label_sync_abbreviation and sync are two separate keys in this category, and both
            /// differ from every "sync/" key.
            /// </summary>
            public const string label_sync_abbreviation = "menu/label_sync_abbreviation";
            public const string layout = "menu/layout";
            public const string profile = "menu/profile";
            public const string settings = "menu/settings";
            public const string sync = "menu/sync";
        }
        /// <summary>
        /// Category for "os/" keys with two members; its keys differ from the orientation keys
        /// under settings such as "settings/portrait".
        /// </summary>
        public static class os
        {
            public const string mobile_device_orientation = "os/mobile_device_orientation";
            public const string please_accept_permission = "os/please_accept_permission";
        }
        /// <summary>
        /// Category for "printing/" keys. The pdf_title_ and pdf_message_ keys are separate
        /// strings; f_pdf_message_progress_bar_0_1 keeps its two digit runs in the value, while the
        /// other printing f_ keys end in a single _0.
        /// </summary>
        public static class printing
        {
            public const string f_pdf_error_message_sharing_violation_0 = "printing/f_pdf_error_message_sharing_violation_0";
            public const string f_pdf_error_message_template_not_found_0 = "printing/f_pdf_error_message_template_not_found_0";
            public const string f_pdf_message_progress_bar_0_1 = "printing/f_pdf_message_progress_bar_0_1";
            public const string f_pdf_message_result_problems_0 = "printing/f_pdf_message_result_problems_0";
            public const string f_pdf_message_result_success_0 = "printing/f_pdf_message_result_success_0";
            public const string font_sample_character = "printing/font_sample_character";
            public const string label_custom_template = "printing/label_custom_template";
            public const string label_dive_per_file = "printing/label_dive_per_file";
            public const string label_include_error_report = "printing/label_include_error_report";
            public const string pdf_error_message_generic_error = "printing/pdf_error_message_generic_error";
            public const string pdf_error_message_no_dive_logs_added = "printing/pdf_error_message_no_dive_logs_added";
            public const string pdf_error_title = "printing/pdf_error_title";
            public const string pdf_message_loading_file_select = "printing/pdf_message_loading_file_select";
            public const string pdf_message_printing = "printing/pdf_message_printing";
            public const string pdf_message_result_please_try_again = "printing/pdf_message_result_please_try_again";
            public const string pdf_message_result_problem_missing_divelogs = "printing/pdf_message_result_problem_missing_divelogs";
            public const string pdf_message_result_problem_no_fields = "printing/pdf_message_result_problem_no_fields";
            public const string pdf_message_save_location = "printing/pdf_message_save_location";
            public const string pdf_title_load_template = "printing/pdf_title_load_template";
            public const string pdf_title_loading = "printing/pdf_title_loading";
            public const string pdf_title_result = "printing/pdf_title_result";
            public const string pdf_title_save_location = "printing/pdf_title_save_location";
            public const string pdf_title_sharing_error = "printing/pdf_title_sharing_error";
            public const string selected_dive_logs = "printing/selected_dive_logs";
            public const string title_font_picker = "printing/title_font_picker";
        }
        /// <summary>
        /// Category for "profile/" keys. Most members are alphabetical, but the password_req_ keys
        /// and the new_app_ keys sit at the end; order has no effect on lookup. The b_ and bf_
        /// prefixes are copied into their values unchanged.
        /// </summary>
        public static class profile
        {
            public const string account_recovery_complete = "profile/account_recovery_complete";
            public const string albevia_permissions_agreement = "profile/albevia_permissions_agreement";
            public const string albevia_token_missing = "profile/albevia_token_missing";
            public const string b_cloud_account_offline_blurb = "profile/b_cloud_account_offline_blurb";
            public const string b_cloud_account_online_blurb = "profile/b_cloud_account_online_blurb";
            public const string b_cloud_autosync_disabled_blurb = "profile/b_cloud_autosync_disabled_blurb";
            public const string b_corruptdb_tryrepair = "profile/b_corruptdb_tryrepair";
            public const string b_creating_cloud_account = "profile/b_creating_cloud_account";
            public const string b_creating_local_account = "profile/b_creating_local_account";
            public const string b_delete_local_account = "profile/b_delete_local_account";
            public const string b_local_account_blurb = "profile/b_local_account_blurb";
            public const string bf_corrupt_account = "profile/bf_corrupt_account";
            public const string cloud_dive_logs = "profile/cloud_dive_logs";
            public const string cloud_quick_start_guide = "profile/cloud_quick_start_guide";
            public const string community = "profile/community";
            public const string confirm_password = "profile/confirm_password";
            public const string connecting_to_server = "profile/connecting_to_server";
            public const string consent_agreement_tordefen_experience = "profile/consent_agreement_tordefen_experience";
            public const string contact_us = "profile/contact_us";
            public const string create_cloud_account = "profile/create_cloud_account";
            public const string create_local_account = "profile/create_local_account";
            public const string decline_terms_of_service = "profile/decline_terms_of_service";
            public const string delete_known_account = "profile/delete_known_account";
            public const string delete_local_data = "profile/delete_local_data";
            public const string display_name = "profile/display_name";
            public const string error_on_sign_in = "profile/error_on_sign_in";
            public const string f_about_window_open_url_you_need_0 = "profile/f_about_window_open_url_you_need_0";
            public const string f_agree_to_tordefens_0_1 = "profile/f_agree_to_tordefens_0_1";
            public const string f_allow_sharing_with_0 = "profile/f_allow_sharing_with_0";
            public const string f_forgot_password_success_0 = "profile/f_forgot_password_success_0";
            public const string f_login_error_default_error_0 = "profile/f_login_error_default_error_0";
            public const string f_recover_password_generic_error_0 = "profile/f_recover_password_generic_error_0";
            public const string f_registration_success_0 = "profile/f_registration_success_0";
            public const string f_repair_metadata_connection_error_0 = "profile/f_repair_metadata_connection_error_0";
            public const string f_repair_metadata_error_0 = "profile/f_repair_metadata_error_0";
            /// <summary>
            /// Both f_send_verification_ keys end in _0 and differ from
            /// "dc_bt/send_verification_response_error_title" and
            /// "profile/send_verification_response_title", which carry no digits.
            /// </summary>
            public const string f_send_verification_throttled_error_0 = "profile/f_send_verification_throttled_error_0";
            public const string f_send_verification_unable_to_send_error_0 = "profile/f_send_verification_unable_to_send_error_0";
            public const string f_session_expired_0 = "profile/f_session_expired_0";
            public const string f_transfer_dives_complete_description_0 = "profile/f_transfer_dives_complete_description_0";
            public const string f_user_already_exists_0 = "profile/f_user_already_exists_0";
            public const string f_user_does_not_exist_string_0 = "profile/f_user_does_not_exist_string_0";
            public const string faq = "profile/faq";
            public const string feature_not_available_offline = "profile/feature_not_available_offline";
            public const string forgotten_my_password = "profile/forgotten_my_password";
            public const string generic_verify_error = "profile/generic_verify_error";
            public const string go_online = "profile/go_online";
            public const string go_online_error = "profile/go_online_error";
            public const string go_online_success = "profile/go_online_success";
            public const string import_known_account = "profile/import_known_account";
            /// <summary>
            /// This key and ncorrect_password_error further down are two distinct strings; a lookup
            /// by "profile/incorrect_password_error" does not find the other, so code must
            /// reference the constant it needs.
            /// </summary>
            public const string incorrect_password_error = "profile/incorrect_password_error";
            public const string internet_not_available = "profile/internet_not_available";
            public const string internet_not_on_string = "profile/internet_not_on_string";
            public const string known_user_accounts = "profile/known_user_accounts";
            public const string label_accounts = "profile/label_accounts";
            public const string label_guest = "profile/label_guest";
            public const string label_new_account = "profile/label_new_account";
            public const string last_synced = "profile/last_synced";
            public const string local_account = "profile/local_account";
            public const string log_out = "profile/log_out";
            public const string logged_in_successfully = "profile/logged_in_successfully";
            public const string login = "profile/login";
            /// <summary>
            /// session_expired, session_expired_reenter_password, login_panel_session_expired and
            /// f_session_expired_0 are four separate keys.
            /// </summary>
            public const string login_panel_session_expired = "profile/login_panel_session_expired";
            public const string login_success = "profile/login_success";
            public const string login_timeout_description = "profile/login_timeout_description";
            public const string login_timeout_title = "profile/login_timeout_title";
            public const string manage_accounts = "profile/manage_accounts";
            public const string must_be_valid_email = "profile/must_be_valid_email";
            /// <summary>
            /// Spelled as it stands in both the identifier and the value,
            /// "profile/ncorrect_password_error"; it is a different key from
            /// incorrect_password_error above.
            /// </summary>
            public const string ncorrect_password_error = "profile/ncorrect_password_error";
            public const string no_communication_with_server_response = "profile/no_communication_with_server_response";
            public const string no_network_detected = "profile/no_network_detected";
            public const string not_connected = "profile/not_connected";
            public const string not_yet_verified = "profile/not_yet_verified";
            public const string online = "profile/online";
            public const string password = "profile/password";
            public const string password_cannot_be_empty = "profile/password_cannot_be_empty";
            public const string passwords_different = "profile/passwords_different";
            public const string permissions = "profile/permissions";
            public const string please_sign_in_again = "profile/please_sign_in_again";
            public const string press_profile_to_log_in = "profile/press_profile_to_log_in";
            public const string privacy_policy = "profile/privacy_policy";
            public const string profile_does_not_exist_locally = "profile/profile_does_not_exist_locally";
            public const string profile_not_verified = "profile/profile_not_verified";
            public const string recover = "profile/recover";
            public const string recover_password = "profile/recover_password";
            public const string recovery_email = "profile/recovery_email";
            public const string register = "profile/register";
            public const string register_new_account = "profile/register_new_account";
            public const string repair_metadata_body = "profile/repair_metadata_body";
            public const string repair_metadata_complete = "profile/repair_metadata_complete";
            public const string repair_metadata_result_title = "profile/repair_metadata_result_title";
            public const string repair_sync_metadata = "profile/repair_sync_metadata";
            public const string repairing_sync_metadata = "profile/repairing_sync_metadata";
            public const string resend_verification_body = "profile/resend_verification_body";
            public const string resend_verification_cancel = "profile/resend_verification_cancel";
            public const string resend_verification_loading = "profile/resend_verification_loading";
            public const string resend_verification_response_body = "profile/resend_verification_response_body";
            public const string resend_verification_title = "profile/resend_verification_title";
            public const string send_verification_response_title = "profile/send_verification_response_title";
            public const string server_could_not_be_reached = "profile/server_could_not_be_reached";
            public const string session_expired = "profile/session_expired";
            public const string session_expired_reenter_password = "profile/session_expired_reenter_password";
            public const string sign_in = "profile/sign_in";
            public const string sign_out = "profile/sign_out";
            public const string state_online_auto_sync_disabled = "profile/state_online_auto_sync_disabled";
            public const string switch_accounts = "profile/switch_accounts";
            public const string terms_of_service = "profile/terms_of_service";
            public const string total_local_dives = "profile/total_local_dives";
            public const string transfer_dives_complete_title = "profile/transfer_dives_complete_title";
            public const string user_already_verified_error = "profile/user_already_verified_error";
            public const string work_offline = "profile/work_offline";
            public const string would_you_like_to_go_online = "profile/would_you_like_to_go_online";
            public const string you_re_up_to_date = "profile/you_re_up_to_date";
            /// <summary>
            /// The password_req_ keys are distinct from the validation requirement_ keys, for
            /// example "validation/requirement_lowercase", and from
            /// "profile/passwords_req_not_met"; the same rule can be named by keys in two
            /// categories.
            /// </summary>
            public const string password_req_lowercase = "profile/password_req_lowercase";
            /// <summary>
            /// The value keeps the camel case of the identifier, "profile/password_req_minLength",
            /// as does password_req_specialChar; every other name in this category is lower case.
            /// </summary>
            public const string password_req_minLength = "profile/password_req_minLength";
            public const string password_req_number = "profile/password_req_number";
            public const string password_req_specialChar = "profile/password_req_specialChar";
            public const string password_req_uppercase = "profile/password_req_uppercase";
            public const string passwords_req_not_met = "profile/passwords_req_not_met";
            /// <summary>
            /// new_app_title and new_app_body follow the title and body naming used by other keys,
            /// but nothing here ties the pair together beyond the shared prefix.
            /// </summary>
            public const string new_app_title = "profile/new_app_title";
            public const string new_app_body = "profile/new_app_body";
        }
        /// <summary>
        /// Category for "settings/" keys. The constant updates here shadows the sibling class
        /// ScriptTerms.updates inside settings, so an unqualified updates in this class means
        /// "settings/updates".
        /// </summary>
        public static class settings
        {
            public const string auto = "settings/auto";
            public const string auto_rotation = "settings/auto_rotation";
            public const string auto_save_note_time = "settings/auto_save_note_time";
            public const string auto_sync_delay = "settings/auto_sync_delay";
            public const string auto_sync_enable = "settings/auto_sync_enable";
            public const string auto_sync_las_update_time = "settings/auto_sync_las_update_time";
            public const string auto_sync_mini_status_visible = "settings/auto_sync_mini_status_visible";
            public const string auto_update_dc_time = "settings/auto_update_dc_time";
            public const string autosync_info_text = "settings/autosync_info_text";
            /// <summary>
            /// Unit and format choices (bar, celsius, fahrenheit, feet, meters, metric, imperial,
            /// date and time formats) are separate keys; nothing here maps a setting value to its
            /// key, so that mapping lives in the code that reads these constants.
            /// </summary>
            public const string bar = "settings/bar";
            public const string bluetooth_mode_dive_computer = "settings/bluetooth_mode_dive_computer";
            public const string bluetooth_mode_legacy = "settings/bluetooth_mode_legacy";
            public const string celsius = "settings/celsius";
            public const string check_for_updates = "settings/check_for_updates";
            public const string choose_file = "settings/choose_file";
            public const string classic_list = "settings/classic_list";
            public const string classic_protocol_name = "settings/classic_protocol_name";
            /// <summary>
            /// The language name keys are one per language; adding a language needs a new constant,
            /// and nothing in this class lists them as a set.
            /// </summary>
            public const string czech = "settings/czech";
            public const string date_format = "settings/date_format";
            public const string dc_download_default = "settings/dc_download_default";
            public const string dd_mm_yyyy = "settings/dd_mm_yyyy";
            public const string depth_units = "settings/depth_units";
            public const string display = "settings/display";
            /// <summary>
            /// The key holds a space, "settings/dive feed", which an identifier cannot, so the name
            /// uses an underscore. This is the only key in the class with a space, and code that
            /// builds the key from the identifier text would produce "settings/dive_feed" instead.
            /// </summary>
            public const string dive_feed = "settings/dive feed";
            public const string dive_computers = "settings/dive_computers";
            public const string dive_list_type = "settings/dive_list_type";
            public const string enabled = "settings/enabled";
            public const string english = "settings/english";
            /// <summary>
            /// The every_ interval keys and the plain duration keys such as thirty_seconds or
            /// one_minute are separate strings; every_thirty_seconds and thirty_seconds are two
            /// distinct keys.
            /// </summary>
            public const string every_five_minutes = "settings/every_five_minutes";
            public const string every_one_minute = "settings/every_one_minute";
            public const string every_ten_minutes = "settings/every_ten_minutes";
            public const string every_thirty_seconds = "settings/every_thirty_seconds";
            public const string every_two_minutes = "settings/every_two_minutes";
            public const string fahrenheit = "settings/fahrenheit";
            public const string feet = "settings/feet";
            public const string fifteen_seconds = "settings/fifteen_seconds";
            public const string five_minutes = "settings/five_minutes";
            public const string five_seconds = "settings/five_seconds";
            public const string french = "settings/french";
            public const string frequency_time = "settings/frequency_time";
            public const string german = "settings/german";
            public const string graph_advanced_toggle = "settings/graph_advanced_toggle";
            public const string graph_grid_style = "settings/graph_grid_style";
            public const string hidden = "settings/hidden";
            public const string imperial = "settings/imperial";
            public const string italian = "settings/italian";
            public const string japanese = "settings/japanese";
            public const string korean = "settings/korean";
            public const string landscape_left = "settings/landscape_left";
            public const string landscape_right = "settings/landscape_right";
            public const string large = "settings/large";
            public const string medium = "settings/medium";
            public const string meters = "settings/meters";
            public const string metric = "settings/metric";
            public const string mm_dd_yyyy = "settings/mm_dd_yyyy";
            public const string more = "settings/more";
            public const string more_window_contact_us_you_need = "settings/more_window_contact_us_you_need";
            public const string never = "settings/never";
            public const string one_minute = "settings/one_minute";
            public const string polish = "settings/polish";
            public const string portrait = "settings/portrait";
            public const string portrait_upside_down = "settings/portrait_upside_down";
            public const string portuguese = "settings/portuguese";
            public const string russian = "settings/russian";
            public const string select_language_string = "settings/select_language_string";
            /// <summary>
            /// shortcut_uisize_mac and shortcut_uisize_win are two keys for two platforms; the
            /// caller picks by choosing the constant.
            /// </summary>
            public const string shortcut_uisize_mac = "settings/shortcut_uisize_mac";
            public const string shortcut_uisize_win = "settings/shortcut_uisize_win";
            public const string show_factory_dives = "settings/show_factory_dives";
            public const string show_toast = "settings/show_toast";
            public const string simplified_chinese = "settings/simplified_chinese";
            public const string small = "settings/small";
            public const string spanish = "settings/spanish";
            public const string ten_seconds = "settings/ten_seconds";
            public const string text_size = "settings/text_size";
            public const string thirty_seconds = "settings/thirty_seconds";
            public const string time_format = "settings/time_format";
            public const string traditional_chinese = "settings/traditional_chinese";
            public const string twelve_hour = "settings/twelve_hour";
            public const string twenty_four_hour = "settings/twenty_four_hour";
            public const string updates = "settings/updates";
            public const string visible = "settings/visible";
            public const string yyyy_mm_dd = "settings/yyyy_mm_dd";
        }
        /// <summary>
        /// Category for "support/" keys. The label_ keys here differ from the label_ keys under
        /// file and printing because of the support/ prefix.
        /// </summary>
        public static class support
        {
            /// <summary>
            /// The two bluetooth permission location keys are split by platform in their names
            /// (android and macios), and each is its own string.
            /// </summary>
            public const string bluetooth_android_permission_location = "support/bluetooth_android_permission_location";
            public const string bluetooth_macios_permission_location = "support/bluetooth_macios_permission_location";
            public const string body_database_recovery_problem = "support/body_database_recovery_problem";
            public const string clear_app_settings = "support/clear_app_settings";
            public const string clear_app_settings_desc = "support/clear_app_settings_desc";
            public const string connect_to_albevia = "support/connect_to_albevia";
            public const string critical_alert_body = "support/critical_alert_body";
            public const string critical_startup_alert_body = "support/critical_startup_alert_body";
            public const string critical_startup_email_header = "support/critical_startup_email_header";
            public const string desktop_email_support_questionnaire = "support/desktop_email_support_questionnaire";
            public const string downloading_diagnostics = "support/downloading_diagnostics";
            public const string email_support_footer = "support/email_support_footer";
            /// <summary>
            /// The support f_ keys each end in a single _0; f_profile_login_troubleshooting_0 and
            /// f_profile_syncing_troubleshooting_0 are separate keys.
            /// </summary>
            public const string f_please_contact_support_0 = "support/f_please_contact_support_0";
            public const string f_profile_login_troubleshooting_0 = "support/f_profile_login_troubleshooting_0";
            public const string f_profile_syncing_troubleshooting_0 = "support/f_profile_syncing_troubleshooting_0";
            public const string label_export_account = "support/label_export_account";
            public const string label_include_export_result = "support/label_include_export_result";
            public const string label_report = "support/label_report";
            public const string label_support = "support/label_support";
            /// <summary>
            /// Spelled as it stands, "support/profile_email_support_questionaire", which is
            /// separate from "support/desktop_email_support_questionnaire"; the two keys differ in
            /// more than their first word, so each must be referenced exactly.
            /// </summary>
            public const string profile_email_support_questionaire = "support/profile_email_support_questionaire";
            public const string show_hidden = "support/show_hidden";
            public const string startup_image_help = "support/startup_image_help";
        }
        /// <summary>
        /// Category for "sync/" keys. Status keys share the status_ prefix, and each is a separate
        /// string; "sync/syncing" differs from "menu/sync" and from label_syncing here.
        /// </summary>
        public static class sync
        {
            public const string almost_done = "sync/almost_done";
            public const string app_instruction_info = "sync/app_instruction_info";
            public const string app_instruction_info_title = "sync/app_instruction_info_title";
            /// <summary>
            /// application_quit_has_pending_local_change_title and prompt_quit_body are separate
            /// keys; a title and its body text are chosen independently by whichever constants a
            /// caller uses.
            /// </summary>
            public const string application_quit_has_pending_local_change_title = "sync/application_quit_has_pending_local_change_title";
            public const string autosync_description = "sync/autosync_description";
            public const string checking_journal = "sync/checking_journal";
            public const string could_not_sync = "sync/could_not_sync";
            public const string downloading = "sync/downloading";
            public const string error_sync_token_mismatch = "sync/error_sync_token_mismatch";
            public const string failed_text = "sync/failed_text";
            public const string inserting = "sync/inserting";
            public const string known_modified_server_time = "sync/known_modified_server_time";
            public const string label_syncing = "sync/label_syncing";
            /// <summary>
            /// last_time_synced_text, never_synced_text and "profile/last_synced" are three
            /// separate keys in two categories.
            /// </summary>
            public const string last_time_synced_text = "sync/last_time_synced_text";
            public const string never_synced_text = "sync/never_synced_text";
            public const string please_wait_while_syncing = "sync/please_wait_while_syncing";
            public const string prompt_logout_body = "sync/prompt_logout_body";
            public const string prompt_quit_body = "sync/prompt_quit_body";
            public const string resync = "sync/resync";
            public const string resync_body = "sync/resync_body";
            public const string sending = "sync/sending";
            public const string server_error = "sync/server_error";
            public const string status_guest = "sync/status_guest";
            public const string status_local_pending = "sync/status_local_pending";
            public const string status_offline = "sync/status_offline";
            public const string status_remote_pending = "sync/status_remote_pending";
            public const string status_update_to_date = "sync/status_update_to_date";
            public const string syncing = "sync/syncing";
            public const string syncing_in_progress_error_body = "sync/syncing_in_progress_error_body";
            public const string syncing_in_progress_error_title = "sync/syncing_in_progress_error_title";
            public const string syncing_in_progress_text = "sync/syncing_in_progress_text";
            public const string updating = "sync/updating";
            public const string upgrading = "sync/upgrading";
            public const string writing = "sync/writing";
        }
        /// <summary>
        /// Category for "updates/" keys, reached as ScriptTerms.updates except inside settings,
        /// where the constant of the same name hides this class.
        /// </summary>
        public static class updates
        {
            public const string b_swc_has_updated = "updates/b_swc_has_updated";
            public const string cloud_update = "updates/cloud_update";
            /// <summary>
            /// The trailing underscore is part of the value, so the key is
            /// "updates/cloud_update_manager_display_application_update_".
            /// </summary>
            public const string cloud_update_manager_display_application_update_ = "updates/cloud_update_manager_display_application_update_";
            public const string downloading_update = "updates/downloading_update";
            public const string f_desktop_is_up_to_date_0 = "updates/f_desktop_is_up_to_date_0";
            public const string label_update = "updates/label_update";
            public const string launching_update = "updates/launching_update";
            public const string please_update_cloud = "updates/please_update_cloud";
            public const string update_app_to_latest = "updates/update_app_to_latest";
            public const string update_database_prompt = "updates/update_database_prompt";
            public const string update_process_generic = "updates/update_process_generic";
            public const string update_to_latest = "updates/update_to_latest";
            /// <summary>
            /// The v2 and v3 in these names are literal key text, and the two
            /// upgrade_from_v2_to_v3_ keys are separate strings.
            /// </summary>
            public const string upgrade_from_v2_to_v3_affirmative = "updates/upgrade_from_v2_to_v3_affirmative";
            public const string upgrade_from_v2_to_v3_sync_update = "updates/upgrade_from_v2_to_v3_sync_update";
            public const string view_release_notes = "updates/view_release_notes";
        }
        /// <summary>
        /// Category for "validation/" keys. Like profile, its last members (enhanced_password,
        /// contains_invalid_characters, click_forgot_password) break alphabetical order, which does
        /// not affect lookup.
        /// </summary>
        public static class validation
        {
            public const string emojis_not_allowed = "validation/emojis_not_allowed";
            /// <summary>
            /// These f_ names carry no digit suffix, unlike most f_ keys; the f_ prefix is copied
            /// into the value, so the key is "validation/f_char_count_range".
            /// </summary>
            public const string f_char_count_range = "validation/f_char_count_range";
            public const string f_minimum_number_of_chars = "validation/f_minimum_number_of_chars";
            public const string invalid_hex_characters = "validation/invalid_hex_characters";
            public const string password_requirement = "validation/password_requirement";
            /// <summary>
            /// The four requirement_ keys here parallel the profile password_req_ keys but are
            /// separate strings in another category; changing the text of one set leaves the other
            /// untouched.
            /// </summary>
            public const string requirement_lowercase = "validation/requirement_lowercase";
            public const string requirement_number = "validation/requirement_number";
            public const string requirement_special = "validation/requirement_special";
            public const string requirement_uppercase = "validation/requirement_uppercase";
            public const string enhanced_password = "validation/enhanced_password";
            public const string contains_invalid_characters = "validation/contains_invalid_characters";
            /// <summary>
            /// Last key of the class; a new validation key goes into this nested class with a
            /// "validation/" prefix so that its value keeps the same category and name form as the
            /// rest.
            /// </summary>
            public const string click_forgot_password = "validation/click_forgot_password";
        }
	}
}
