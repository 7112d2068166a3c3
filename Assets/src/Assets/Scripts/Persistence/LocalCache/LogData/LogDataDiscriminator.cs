/*
 * Maps a format id to the handler that reads that format. Each handler instance is created once
 * and shared by all lookups.
 */
using System.Collections.Generic;
using CalraTo;

namespace Assets.Scripts.Persistence.LocalCache.LogData
{
    public static class LogDataDiscriminator
    {
        private static readonly Dictionary<string, ILogDataFormatHandler> DataFormatHandlers =
            new Dictionary<string, ILogDataFormatHandler>()
            {
                {"sw-pnf", new SWLogByteDataFormatHandler()},
                {"sw-predator", new SWLogDataPredatorStyleFormatHandler()},
                {"sw-clouddb", new SWLogCloudDBFormatHandler()},
                {"uddf", new LogDataUddfFormatHandler()}
            };

        public static ILogDataFormatHandler GetFormatHandler(string formatId)
        {
            // The id is lowercased before the lookup, so "UDDF" finds the uddf handler.
            if (DataFormatHandlers.TryGetValue(formatId.ToLower(), out var handler))
            {
                return handler;
            }

            // An unknown format is traced and yields null, so callers must check the result.
            LogManager.Trace($"LogDataDiscriminator.GetFormatHandler: Format {formatId} not supported");
            return null;
        }
    }
}
