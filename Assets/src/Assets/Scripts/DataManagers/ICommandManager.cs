/*
 * Declares high-level dive computer operations: set up Bluetooth, start the dive log flow,
 * download logs for given manifest records, update startup text, upload diagnostics, download
 * firmware from a path, and disconnect.
 */
using Assets.Scripts.DataModels.Variable_Classes;
using DiveComputer = QuabeRix.Modules.DiveComputer.Legacy.DivingComputer.DiveComputer;
using ManifestRecordParsers;

namespace Assets.Scripts.DataManagers {
    public interface ICommandManager {
        void DownloadFirmware(string path);
        void UploadDiagnosticsManifest();
        void StartDiveLogFlow();
        void StartUpdateStartUpTextFlow(string line1, string line2);
        void InitializeBluetooth(DiveComputer dc = null);
        void DownloadAllDiveLogs(ManifestRecord[] manifestRecords);
        void Disconnect();
    }
}
