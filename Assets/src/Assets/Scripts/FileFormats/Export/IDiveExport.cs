using System.Threading.Tasks;

namespace Assets.Scripts.FileFormats.Export
{
    /// <summary>
    /// The stored data an exporter asks for, handed to ExportDive in the same order.
    /// </summary>
    public enum ExportDataType
    {
        LogData,
        /// <summary>The dive as the app holds it, with the details it stores.</summary>
        DiveLog
    }

    /// <summary>
    /// Writes dives to files: one session per export, one ExportDive call per dive with the data
    /// named by ExportDataTypes. ExportDive gives an empty string on success, else an error code.
    /// </summary>
    public interface IDiveExport
    {
        ExportDataType[] ExportDataTypes { get; }
        void StartExportSession(string[] diveIds, string path);
        void EndExportSession();
        Task<string> ExportDive(object[] exportData, string fileNameWithPath);
    }
}
