/*
 * Stages of a legacy transfer: the default state, manifest building and manifest transfers, then
 * the kinds of log transfer.
 */
namespace Assets.Scripts.Communication.Legacy.DeviceConnector {
    public enum ConnectorTransferState
    {
        Default,
        BuildManifest,
        ManifestTransfer,
        DiagnosticsManifestTransfer,
        DiveLogTransfer,
        LegacyLogTransfer,
        DiagnosticLogTransfer,
    }

}
