using System.Collections.Generic;

namespace Assets.Scripts.FileFormats.Import
{
    using DiveLog = DiveLog.DataModel.DiveLog;

    /// <summary>
    /// Reads the dives of one file; null when the file is not of the importer's format.
    /// </summary>
    public interface IDiveImport
    {
        List<DiveLog> ImportDives(string filename);
    }
}
