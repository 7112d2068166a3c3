namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour
{
    /// <summary>
    /// Dive computer events the analytics trackers report; the stored-computer controller casts
    /// Added/Connected to and from int.
    /// </summary>
    public enum BluetoothEvents
    {
        Added,
        Connected,
        BT_Connected,
        BT_ConnectedSuccess,
        BT_ConnectFirstTime,
        BT_ConnectReconnect,
        BT_ConnectionFail,
        BT_DiveDownload
    }

    /// <summary>
    /// User actions the analytics trackers report.
    /// </summary>
    public enum UserActions
    {
        UA_Login,
        UA_LoginWithPassword,
        UA_SwitchedAccount,
        UA_CorruptAccount,
        UA_Import,
        UA_Export,
        UA_EditedLegacyLocation,
        UA_CreatedWaypoint,
        UA_DiveSiteEdited
    }

    /// <summary>
    /// Windows and panels whose showing the analytics trackers record.
    /// </summary>
    public enum TrackableWindows
    {
        None,
        DiveList,
        Stats,
        ConnectPanel,
        Profile,
        More,
        SignIn,
        CreateAccount,
        KnownAccounts,
        ManageAccounts,
        DiveDetailsTop,
        SummaryPanel,
        LocationPanel,
        EnvironmentPanel,
        GearPanel,
        ProblemsPanel,
        ComputerPanel,
        GasPanel,
        GraphPanel
    }
}
