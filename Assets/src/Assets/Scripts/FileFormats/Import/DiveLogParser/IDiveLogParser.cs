using System.Collections.Generic;
using Assets.Scripts.DiveLog.DataModel;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser {
    /**
     * This defines the API for a dive log parser. Intent is to remove the static initializer
     * properties for parsers that the DiveLogParserFactory hosts and provide the ability with
     * only this method signature be mock able to do tests in the unity unit test environment.
     * 
     * Static initializers can not be mocked as such it is causing issues for purity and consistency
     * with testing the mobile application. This allows us to potentially implement a memory cache
     * as this becomes the primary interface for the Factory on invoking a parser.
     */
    public interface IDiveLogParser {
        /// <summary>
        /// One raw log can hold several dives, hence a list; GetDiveLog builds one dive from a
        /// single log's bytes.
        /// </summary>
        List<DiveLog.DataModel.DiveLog> GetDiveLogs(RawDiveLog rawDiveLog);
        DiveLog.DataModel.DiveLog GetDiveLog(byte[] logData);
    }
}
