/*
 * Saves and loads a device's manifest as a flat binary file named "<model>[<hex serial>].swman" in
 * the active profile's data directory. Writing joins each record's RawBytes; reading gives the
 * bytes back to ManifestParser.Parse. File errors are logged with Trace and swallowed: reads then
 * return an empty array or zero, and a failed write leaves the caller unaware.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using RalbeVia;
using CalraTo;

namespace QuabeRix.Modules.DiveComputer.Controllers.ManifestLib
{
    public static class ManifestSaver
    {
        public static void WriteManifestFileToActiveUserFolder(string modelName, string serialNumberHex, ManifestRecordParsers.ManifestRecord[] manifestRecords)
        {
            string swDataDirectory = ProfileDirectory.GetDataServicePathDirectory(UserAccounts.ActiveProfileName);
            // This path must match the one built in ReadManifestFile and GetManifestRecordCount.
            // The three places repeat the same concatenation, so changing one breaks the others.
            string filename = modelName + "[" + serialNumberHex + "]" + ".swman";
            string activeUserManifestFileNamePath = Path.Combine(swDataDirectory, filename);
            WriteManifestFile(activeUserManifestFileNamePath, manifestRecords);
        }
        
        public static void WriteManifestFile(string fileNamePath, ManifestRecordParsers.ManifestRecord[] manifestRecords)
        {
            LogManager.Trace("ManifestParser.WriteManfestFile: Path [" + fileNamePath + "]");
            var manifestBytes = new List<byte>();
            // Records are written in list order with no header or separator, so the file contains
            // only the concatenated RawBytes.
            manifestRecords.ToList().ForEach(record =>
            {
                manifestBytes.AddRange(record.RawBytes);
            });

            try
            {
                System.IO.File.WriteAllBytes(fileNamePath, manifestBytes.ToArray());
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so a failed write looks like success
                // to the caller.
                LogManager.Trace(ex.Message);
            }
        }
        
        public static ManifestRecordParsers.ManifestRecord[] ReadManifestFile(string modelName, string serialNumberHex)
        {
            string swDataDirectory = ProfileDirectory.GetDataServicePathDirectory(UserAccounts.ActiveProfileName);
            string filename = modelName + "[" + serialNumberHex + "]" + ".swman";
            string activeUserManifestFileNamePath = Path.Combine(swDataDirectory, filename);
            return ReadManifestFile(activeUserManifestFileNamePath);
        }

        public static ManifestRecordParsers.ManifestRecord[] ReadManifestFile(string fileNamePath)
        {
            // A missing file is an expected case, for example a device never saved before, and
            // gives an empty array rather than an error.
            if (!File.Exists(fileNamePath))
            {
                return new ManifestRecordParsers.ManifestRecord[] { };
            }

            try
            {
                var fileBytes = File.ReadAllBytes(fileNamePath);
                // The second argument is 32, the same divisor GetManifestRecordCount uses on the
                // file length.
                var parser = ManifestParser.Parse(fileBytes, 32u);
                return parser.ManifestRecords;
            }
            catch (Exception ex)
            {
                LogManager.Trace(ex.Message);
                return new ManifestRecordParsers.ManifestRecord[] { };
            }
        }
        
        public static Int32 GetManifestRecordCount(string modelName, string serialNumberHex)
        {
            string swDataDirectory = ProfileDirectory.GetDataServicePathDirectory(UserAccounts.ActiveProfileName);
            string filename = modelName + "[" + serialNumberHex + "]" + ".swman";
            string activeUserManifestFileNamePath = Path.Combine(swDataDirectory, filename);
            return GetManifestRecordCount(activeUserManifestFileNamePath);
        }

        public static Int32 GetManifestRecordCount(string fileNamePath)
        {
            if (!File.Exists(fileNamePath))
            {
                return 0;
            }
            try
            {
                var fileBytes = File.ReadAllBytes(fileNamePath);
                // Integer division drops trailing bytes; for example, a 100-byte file gives 3. The
                // file is not parsed, so a corrupt file can still give a nonzero count.
                return fileBytes.Length / 32;
            }
            catch (Exception ex)
            {
                LogManager.Trace(ex.Message);
                return 0;
            }
        }
    }
}
