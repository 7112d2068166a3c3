using System;
using CalraTo;
using Assets.Scripts.Persistence.LocalCache.LogData;
using Assets.Scripts.Persistence.LocalCache.Schema;

namespace Assets.Scripts.Persistence.LocalCache
{
    /// <summary>
    /// Brings a user's database to DataService.CURRENT_DB_VERSION: creates the tables that are
    /// missing, adds the columns newer versions have, and records the version reached.
    /// </summary>
    public class DataServicePatcher
    {
        public enum ReportActions
        {
            None,
            Created,
            Patched,
            /// <summary>
            /// Dives stand in dive_logs that have no log_data row yet.
            /// </summary>
            Migrate
        }

        public class PatchReport
        {
            public int Code;
            public ReportActions ReportAction;
            public Exception Exception;
            /// <summary>
            /// The version the database was patched from; 0 when it was already current.
            /// </summary>
            public int LastPatched;
            public string FolderPath;
            public string Message;
        }

        public PatchReport UpdateDbToMinVersion(SQLiteConnection connection, DataService dataService)
        {
            var report = new PatchReport { FolderPath = System.IO.Path.GetDirectoryName(connection.DatabasePath) };
            try
            {
                int version = dataService.GetDBVersion();
                bool isNew = !SQLLiteUtil.DoesTableExist<dive_logs>(connection);

                connection.RunInTransaction(() =>
                {
                    // CreateTable adds the columns a table lacks, so older tables are brought up
                    // to the current schema as well.
                    connection.CreateTable<dive_logs>();
                    connection.CreateTable<dive_log_records>();
                    connection.CreateTable<dive_details>();
                    connection.CreateTable<DeletedLogs>();
                    connection.CreateTable<SWC_TableVersion>();
                    connection.CreateTable<SyncV3MetadataDiveLog>();
                    connection.CreateTable<SyncV3MetadataDiveDetail>();
                    connection.CreateTable<SyncV3MetadataDelete>();
                    connection.CreateTable<StoredDiveComputer>();
                    connection.CreateTable<CustomDiveComputer>();
                    connection.CreateTable<IdToDiveComputer>();
                    LogDataTablePatcher.PatchTable(connection);

                    if (version != DataService.CURRENT_DB_VERSION)
                    {
                        connection.Insert(new SWC_TableVersion { DbVersion = (int)DataService.CURRENT_DB_VERSION, Updated = (int)DateTime.UtcNow.ToUnixTimeStamp() });
                    }
                });

                report.LastPatched = isNew || version == DataService.CURRENT_DB_VERSION ? 0 : version;
                report.ReportAction = isNew ? ReportActions.Created
                    : connection.ExecuteScalar<int>("SELECT count(*) FROM dive_logs WHERE diveId NOT IN (SELECT log_id FROM log_data)") > 0 ? ReportActions.Migrate
                    : report.LastPatched > 0 ? ReportActions.Patched
                    : ReportActions.None;
            }
            catch (Exception e)
            {
                report.Code = 1;
                report.Exception = e;
                report.Message = e.Message;
            }
            return report;
        }
    }
}
