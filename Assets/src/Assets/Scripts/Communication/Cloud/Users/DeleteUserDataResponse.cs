namespace Assets.Scripts.Communication.Cloud.Users
{
    /// <summary>
    /// ResponseDto status codes of the user-data services.
    /// </summary>
    public static class StatusCode
    {
        public const int OperationComplete = 200;
        public const int OperationFailed = 500;
    }

    /// <summary>
    /// What one pass of the online data wipe removed; the wipe is repeated until a pass removes
    /// at most one item of each kind.
    /// </summary>
    public class DeleteUserDataResponse
    {
        public DeleteLogDataCount DeleteSWUserLogData;
        public WipeUserDataCount WipeUserData;

        public class DeleteLogDataCount
        {
            public int Runs;
        }

        public class WipeUserDataCount
        {
            public int TotalLogsDeleted;
            public int TotalDetailsDeleted;
            public int TotalSyncV3DivesDeleted;
            public int TotalSyncV3DetailsDeleted;
        }
    }
}
