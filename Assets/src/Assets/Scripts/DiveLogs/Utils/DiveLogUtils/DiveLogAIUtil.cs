using ExtendedCoreParserUtilities;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareData;
using System;

namespace Assets.Scripts.DiveLogs.Utils.DiveLogUtils
{
    /// <summary>
    /// Works out from the header, the final log and firmware data whether a log carries
    /// air-integration data.
    /// </summary>
    public static class DiveLogAIUtil
    {
        /// <summary>
        /// Indicates whether AI is enabled in this dive log.
        /// </summary>
        /// <returns>True if AI is enabled in the dive log.</returns>
        public static bool IsAIEnabled(DiveLog.DataModel.DiveLog diveLog)
        {
            // A log without a header or final log is never treated as AI enabled.
            if (diveLog.DiveLogHeader == null || diveLog.FinalLog == null)
                return false;

            // Logs of version 6 or lower are treated as AI enabled when the firmware supports it,
            // even if no AI tanks are in use.
            if (DiveLogMetaDataResolver.GetLogVersion(diveLog) <= 6 && SupportsAI(diveLog.FinalLog))
                return true;

            // Newer logs, and older logs that fail the firmware check, fall back to the header AI
            // mode.
            return AITanksInUse(diveLog.DiveLogHeader);
        }

        /// <summary>
        /// Retrieves a firmware data info object for a specific product, typically a dive log's product.
        /// </summary>
        public static Func<int, FirmwareDataInfo> RetrieveFirwmareDataByProductId = (int productId) => new();

        /// <summary>
        /// The default RetrieveFirwmareDataByProductId returns a new FirmwareDataInfo, so the
        /// result depends on that object's FWVerSupportsAI value unless the delegate is replaced.
        /// </summary>
        private static bool SupportsAI(DiveLog.DataModel.FinalLog finalLog)
        {
            var firmwareInfo = RetrieveFirwmareDataByProductId.Invoke(finalLog.Product);
            // A null firmwareInfo makes the lifted comparison false, so the log counts as not
            // supporting AI.
            return finalLog.SoftwareVersion >= firmwareInfo?.FWVerSupportsAI;
        }

        private static bool AITanksInUse(DiveLog.DataModel.DiveLogHeader header)
        {
            // AI mode 0 and mode 4 both count as no AI tanks in use.
            return header.AI_Mode > 0 && header.AI_Mode != 4;
        }
    }
}
