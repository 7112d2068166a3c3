using I2.Loc;
using MaterialUI;
using UnityEngine;

/// <summary>
/// The maker's newer app: whether the "export to the new app" buttons show, and a notice that
/// tells the user about the new app once.
/// </summary>
public static class NewAppSupport
{
    private const string NoticeShownKey = "NewAppNoticeShown";

    /// <summary>
    /// Shows the export buttons; off unless the app turns it on.
    /// </summary>
    public static bool EnableExport { get; set; }

    /// <summary>
    /// Shows the new-app notice the first time only; PlayerPrefs remembers that it was shown.
    /// </summary>
    public static void CheckForNewApp()
    {
        if (PlayerPrefs.GetInt(NoticeShownKey, 0) == 1) return;
        PlayerPrefs.SetInt(NoticeShownKey, 1);
        PlayerPrefs.Save();
        DialogManager.ShowAlert(ScriptLocalization.profile.new_app_body, null, ScriptLocalization.common.ok,
            ScriptLocalization.profile.new_app_title, null);
    }
}
